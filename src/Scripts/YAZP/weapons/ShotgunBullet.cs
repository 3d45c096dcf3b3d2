using YAZP;

/// <summary>
/// Bullet for shotgun, every bullet behaves the same as normal bullet, description 
/// for constructor is Bullet.Bullet
/// </summary>
class ShotgunBullet : Bullet
{
    public ShotgunBullet()
        : base()
    {
        this.speed = 40f * Bullet.SpeedFactor;
        this.strikeForce = 8f;
        this.damage = 0.15f;
        this.RemoveOnHit = true;
		UseMovingPointCollision = true;

    }
}
