using YAZP.LevelSystem;
using UnityEngine;

using YAZP;
/// <summary>
/// VERY! fast machine gun
/// </summary>
public class Uzi : ShootingWeapon
{
    /// <summary>
    /// Constructor, all properties for weapon
    /// </summary>
    public Uzi()
        : base()
    {
        this.id = Weapon.Uzi;
        this.ammoPerShoot = 0.06f;
        // Roughly 16 shots per second.
        this.cooldownTime = 0.06f;
        this.Accuracy = 0.25f;
        this.shootFlashEnabled = true;

        this.doCreateSmokeOnShoot = true;
        this.smokeOnShootSize = 0.4f;
        this.effectiveRange = 6f;
        this.IsShootSoundContinuous = true;
        this.reloadTime = 2.2f;
        this.outPosition = new Vector3(-0.6f, 0.055f, 0.0f);
        this.outPosition2 = new Vector3(-0.6f, 0.0f, 0f);
    }

    /// <summary>
    /// Called on first update frame, Used for initializing components
    /// </summary>
    public override void Start()
    {
        base.Start();
        // Thirty bullets are prepared up front.
        createExpectedBullets(30);
        this.shootSound = Level.Get.uziShoot;
    }

    public override void shoot()
    {
        base.shoot();
    }
}
