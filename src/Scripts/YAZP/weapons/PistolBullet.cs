using YAZP;

/// <summary>
/// Normal pistol bullet
/// </summary>
public class PistolBullet : Bullet
{
    /// <summary>
    /// Constructor
    /// </summary>
    public PistolBullet()
        : base()
    {
        this.speed = 60f*Bullet.SpeedFactor;
        this.strikeForce = 2f;
        this.damage = 0.15f;
        
        this.RemoveOnHit = true;
    }

    /// <summary>
    /// Called on first update frame, used for initializing
    /// </summary>
    public override void Start()
    {
        base.Start();
    }
}
