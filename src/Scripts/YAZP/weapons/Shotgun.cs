/*
 * A scattergun. Each accepted shoot call spends 0.5 ammo and fires 10 pooled bullets with random
 * speed spread, then sets didShoot and may spawn smoke. The ammo and cooldown checks are done
 * here, not in the inherited shoot.
 */
using System;

using YAZP;
using YAZP.LevelSystem;

using UnityEngine;
/// <summary>
/// Creates a spreaded shotgun effect by shooting 10 bullets
/// </summary>
public class Shotgun : ShootingWeapon
{
    private const int numBullets = 10;

    /// <summary>
    /// Constructor, some properties to weapons
    /// </summary>
    public Shotgun()
        : base()
    {
        this.ammoPerShoot = 0.5f;
        this.cooldownTime = 0.5f;
        this.Accuracy = 0.35f;
        this.reloadTime = 2.4f;
        this.shootFlashEnabled = true;
        this.doCreateSmokeOnShoot = true;
        this.smokeOnShootSize = 4;
        this.effectiveRange = 6f;
        this.id = Weapon.Shotgun;
        this.outPosition = new Vector3(-0.66f, 0.065f, 0.0f);
        this.outPosition2 = new Vector3(-0.66f, 0.0f, 0f);
    }

    /// <summary>
    /// Called on first update frame, Used for initializing components
    /// </summary>
    public override void Start()
    {

        base.Start();
        createExpectedBullets(20);
        this.shootSound = Level.Get.shotgunShoot;
    }

    /// <summary>
    /// Called when weapon has to create 10 bullets
    /// </summary>
    public override void shoot()
    {
		
        // Any positive ammo allows a blast. For example, starting from 1.0 ammo gives two blasts,
        // ending at 0.
        if (ammoLeft > 0 && cooldown <= 0) 
        {
            createShootFlash(Vector3.zero);

            ammoLeft -= ammoPerShoot;
            cooldown = cooldownTime;

            playShootSound();
           
            for (int i = 0; i < numBullets; i++)
            {
                Bullet newBullet = null;

                // Reuses the first bullet marked for removal. The list grows only when no such
                // bullet is free.
                foreach (Bullet bullet in bulletsList)
                {
				    if (bullet.MarkedForRemove) {
					       newBullet = bullet;
					       newBullet.MarkedForRemove = false;
					       newBullet.Owner = Owner;
					       newBullet.construct();
					       newBullet.gameObject.active = true;
					       break;
				    }
                }

                if (newBullet == null)
                {
                    newBullet = createBullet();
					newBullet.construct();
                    newBullet.Owner = Owner;
                    bulletsList.Add(newBullet);
                }

                setPositionOnShoot(newBullet);

                newBullet.shoot(Owner);
				// Scales speed by a random factor from 0.88 to 1.0; a random value of 0.5 gives
				// 0.94.
				newBullet.MovementVector *= UnityEngine.Random.value * 0.12f + 0.88f;
				newBullet.InitializeComponents();
				// Places the sprite one frame of movement ahead of the transform. It is rotated to
				// 2π minus the movement angle, in degrees, so it faces the flight direction before
				// its first Update.
				newBullet.sprite.position = (Vector2)(newBullet.transform.position + DrawableObject.GameToUnity(newBullet.MovementVector * Time.deltaTime));
				newBullet.sprite.rotation = (float)(2 * Math.PI - CommonTools.angleFrom(newBullet.MovementVector)) * Mathf.Rad2Deg;

            }

            didShoot = true;

            if (doCreateSmokeOnShoot)
                createSmokeOnShoot();
        }	
    }
}
