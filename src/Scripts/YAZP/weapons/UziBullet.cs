using YAZP;

/// <summary>
/// Uzi bullet, quite fast and behaves normally
/// </summary>
public class UziBullet : Bullet
{
    /// <summary>
    /// Constructor, properties
    /// </summary>
    public UziBullet()
        : base()
    {
        this.speed = 40f * Bullet.SpeedFactor;
        this.strikeForce = 1.3f;
        this.damage = 0.20f;
        this.RemoveOnHit = true;
    }
}
