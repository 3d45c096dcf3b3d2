using YAZP;

/// <summary>
/// Normal bullet for minigun
/// </summary>
internal class MinigunBullet : Bullet
{
    /// <summary>
    /// Constructor, adjust values
    /// </summary>
    public MinigunBullet()
        : base()
    {
        this.speed = 110f * Bullet.SpeedFactor;
        this.strikeForce = 0.40f;
        this.damage = 0.45000002f;
        this.RemoveOnHit = true;
    }
}
