/*
 * A machine gun that uses the inherited shoot logic. It prepares 60 bullets at start and advances
 * a rotation counter on each shoot call.
 */
using UnityEngine;

using YAZP;
using YAZP.LevelSystem;

/// <summary>
/// Kind of Mini - machinegun
/// </summary>
public class Minigun : ShootingWeapon
{
    private float minigunRotation;

    /// <summary>
    /// Constructor, including properties
    /// </summary>
    public Minigun()
        : base()
    {
        this.ammoPerShoot = 0.06f;
        this.cooldownTime = 0.089999996f;
        this.reloadTime = 3.0f;
        this.Accuracy = 0.25f;
        this.shootFlashEnabled = true;

        this.smokeOnShootSize = 0.75f;
        this.doCreateSmokeOnShoot = true;
        this.effectiveRange = 9f;
        this.IsShootSoundContinuous = false;
        this.id = Weapon.Minigun;
        this.outPosition = new Vector3(-0.6f, 0.055f, 0.0f);
        this.outPosition2 = new Vector3(-0.6f, 0.0f, 0f);
    }

    /// <summary>
    /// Called on first update frame, Used for initializing components
    /// </summary>
    public override void Start()
    {

        base.Start();
        createExpectedBullets(60);
        this.shootSound = Level.Get.minigunShoot;
    }

    public override void shoot()
    {
        base.shoot();

        if (ammoLeft > 0)
        {
            // ammoLeft is read after base.shoot has run, so it reflects any change that call made.
            // The counter moves by 0.6 only while ammo is still above zero.
            this.minigunRotation += 0.6f;
        }
    }
}
