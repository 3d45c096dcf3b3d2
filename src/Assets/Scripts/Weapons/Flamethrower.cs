/*
 * Sets the flamethrower's stats for ShootingWeapon: short range, wide spread and very frequent
 * shots that each use little ammo, and Start has 60 bullets created up front.
 */
using UnityEngine;

public class Flamethrower : ShootingWeapon {


    public Flamethrower() {
        ammoPerShoot = 0.06f;
        cooldownTime = 0.03f;
        effectiveRange = 4;
        reloadTime = 3;
        Accuracy = 0.4f;
        id = Weapon.Flamethrower;
        outPosition = new Vector3(-0.7f, 0.055f, 0);
        outPosition2 = new Vector3(-0.7f, 0.0f, 0);
        shootParticleOffsetScale = 5.5f;
    }
    public override void Start() {
        base.Start();

        createExpectedBullets(60);
    }
    public override void shoot() {
        base.shoot();
    }

    public override void Update() {
        base.Update();
    }
}
