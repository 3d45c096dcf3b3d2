using YAZP.LevelSystem;

using UnityEngine;
using YAZP;
/// <summary>
/// Rocket launcher, normal weapon you can get as last powerup,
/// its rocket explodes on target
/// </summary>
public class RocketLauncher : ShootingWeapon
{
    private AudioClip explosionSound;

    /// <summary>
    /// Constructor, some properties
    /// </summary>
    public RocketLauncher()
        : base()
    {
        // One whole unit of ammo per shot, while the automatic weapons use fractions.
        this.ammoPerShoot = 1f;
        this.cooldownTime = 0.2f;
        this.effectiveRange = 16f;
        this.reloadTime = 5.7f;
        this.id = Weapon.RocketLauncher;
        this.outPosition = new Vector3(-0.6f,0.055f,0.0f);
        this.outPosition2 = new Vector3(-0.6f, 0.0f, 0f);
    }

    /// <summary>
    /// Called on first update frame, used for initializing components
    /// </summary>
    public override void Start()
    {
        base.Start();
        // A single bullet is prepared, since only one rocket is in flight per shot.
        createExpectedBullets(1);
        this.shootSound = Level.Get.rocketShoot;
        this.explosionSound = Level.Get.rocketExplosionSound;
    }
}
