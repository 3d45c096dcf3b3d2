using UnityEngine;
using YAZP;
using YAZP.LevelSystem;

/// <summary>
/// Normal pistol, gives multiple bullets when using pistol power - up
/// </summary>
public class Pistol : ShootingWeapon
{
    #region Constructor

    /// <summary>
    /// Constuctor, including properties
    /// </summary>
    public Pistol()
        : base()
    {
        this.id = Weapon.Pistol;
        // Each shot costs 0.13 ammo; the 0.2 second cooldown allows 5 shots per second.
        this.ammoPerShoot = 0.13f;
        this.cooldownTime = 0.2f;
        this.shootFlashEnabled = true;
        
        this.doCreateSmokeOnShoot = true;
        this.smokeOnShootSize = 0.6f;
        this.effectiveRange = 10f;
        this.reloadTime = 1.0f;
        this.outPosition = new Vector3(-0.6f, 0.055f, 0.0f);
        this.outPosition2 = new Vector3(-0.6f, 0.0f, 0f);
    }

    /// <summary>
    /// Loads content for weapon
    /// </summary>
    public static void loadContent()
    {
    }

    /// <summary>
    /// Called on first update frame, Used for initializing components
    /// </summary>
    public override void Start()
    {
        base.Start();
        // Ten bullets are prepared up front.
        createExpectedBullets(10);
        this.shootSound = Level.Get.pistolShoot;
    }
    #endregion
}
