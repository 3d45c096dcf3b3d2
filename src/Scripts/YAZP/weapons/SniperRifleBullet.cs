using YAZP;

/// <summary>
/// Sniper rifle bullet, the same as normal 
/// </summary>
public class SniperRifleBullet : Bullet
{
    /// <summary>
    /// Constructor, some properties
    /// </summary>
    public SniperRifleBullet()
        : base()
    {
        this.speed = 150f * Bullet.SpeedFactor;
        this.strikeForce = 3f;
        this.damage = 3f;
        this.RemoveOnHit = true;
    }
}
