/*
 * Base for weapons that fire pooled bullets, track a fractional clip, reload from Store stock and
 * drive a muzzle particle effect. shoot spends ammoPerShoot from ammoLeft once the cooldown has
 * expired, reuses a bullet marked for removal or creates one, places it at the rotated muzzle
 * offset and flags isShooting. Update counts the cooldown down, shifts isShooting into
 * wasShooting, and reloads while the clip is empty and the Store still has ammo. LateUpdate uses
 * those flags to move and play the particle.
 */
using UnityEngine;

public abstract class ShootingWeapon : Weapon {
    protected System.Collections.Generic.List<Bullet> bulletsList = new System.Collections.Generic.List<Bullet>();
    protected Vector3 outPosition;
    protected Vector3 outPosition2;
    protected Vector3 outPosition3;

    protected float ammoPerShoot;
    /// <summary>
    /// Clip contents as a fraction from 0 to 1. A full clip is 1, so an ammoPerShoot of 0.1 gives
    /// ten shots.
    /// </summary>
    protected float ammoLeft;

    public float reloadTime;
    /// <summary>
    /// Grows from 0 toward reloadTime while reloading and returns to 0 when the clip is refilled.
    /// </summary>
    public float reloadProgress;

    /// <summary>
    /// Seconds left before the next shot; shoot sets it to cooldownTime and Update lowers it each
    /// frame.
    /// </summary>
    public float cooldown;
    protected float cooldownTime;

    public string shootParticleName;
    private ParticleSystem shootParticle;

    public float shootParticleOffsetScale = 1;
    protected bool shootFlashEnabled;
    protected bool isShooting;

    protected bool wasShooting = false;

    protected AudioClip shootSound;
    protected bool doCreateSmokeOnShoot;
    protected float smokeOnShootSize;
    protected bool didShoot;

    public ShootingWeapon() {
        ammoPerShoot = 1;
        ammoLeft = 1;

        reloadProgress = 0;
        reloadTime = 1f;

        cooldown = 0;
        cooldownTime = 1f;

        // Default spread of π/100 radians, about 0.031, which Player.getShootDirection uses as the
        // full width of the random offset.
        Accuracy = (float)System.Math.PI / 100f;

        smokeOnShootSize = 1;

        outPosition = new Vector3(-0.6f, 0.065f, 0f);
        outPosition2 = new Vector3(-0.6f, 0.000f, 0f);
        outPosition3 = new Vector3(-0.33f, 0.000f, 0f);

        shootParticleOffsetScale = 1;
    }

    public override void Start() {
        base.Start();
        // With no particle name the effect stays null, and every particle step below is skipped.
        if(!shootParticleName.Equals(string.Empty)) {
            shootParticle = (GameObject.Instantiate(Level.LoadResource("Particles/"+shootParticleName)) as GameObject).GetComponent<ParticleSystem>();
            shootParticle.Stop();
            shootParticle.gameObject.SetActiveRecursively(false);
        }
    }
    public Vector2 previousFramePosition = new Vector2();

    public Bullet createBullet() {
        // Bullet prefabs are found by appending "Bullet" to weaponName under Prefabs.
        Bullet bullet = (GameObject.Instantiate(Resources.Load("Prefabs/"+weaponName+"Bullet")) as GameObject).GetComponent<Bullet>();
        return bullet;
    }
    public override Vector3 getOutPosition() {
        float angle = Owner.Rotation;
        bool flipped = false;
        // Aim angles from 90° to 270° are mirrored to 180° minus the angle, and the resulting x is
        // negated. Example: at 180° the angle becomes 0°, so outPosition (-0.6, 0.065) is
        // unchanged by the rotation and then becomes (0.6, 0.065).
        if(angle >= Mathf.Deg2Rad*90f && angle <= Mathf.Deg2Rad*270f) {
            angle = (angle-Mathf.Deg2Rad*90f)*-1 + Mathf.Deg2Rad*90f;
            flipped = true;
        }
        // Mounted weapons use the short offset, vertical image sets use the centered one, and all
        // others use the default.
        Vector3 res = Quaternion.AngleAxis(angle*Mathf.Rad2Deg, new Vector3(0, 0, -1)) * (isMounted ? outPosition3 : (verticalImageSet ? outPosition2 : outPosition));
        if(flipped) res.x = -res.x;
        return res;
    }

public void playShootSound() {
        if(shootSound == null) return;
        if(!isShootSoundContinuous) {
			SoundManager.Get.playSingleSound(shootSound, 1.0f);
        } else {
			SoundManager.Get.playContinuousSound(shootSound, 1.0f);
        }
    }
    public override void setInactive() {
        base.setInactive();
        if(shootParticle != null) shootParticle.Stop();
    }
	protected bool IsShootSoundContinuous {
			get { return isShootSoundContinuous; }
		set { isShootSoundContinuous = value; }
	}
    private bool isShootSoundContinuous = false;

    public void createExpectedBullets(int numBullets) {
    }

    public override void shoot() {
        // A continuous sound is triggered on every call while ammo remains, even during cooldown.
        // A single-shot sound plays only when a bullet actually fires.
        if(ammoLeft > 0 && IsShootSoundContinuous) {
            playShootSound();
        }
        if(ammoLeft > 0 && cooldown <= 0) {
            ammoLeft -= ammoPerShoot;
            cooldown = cooldownTime;
            Bullet b = null;
            // Pooled bullets flagged for removal are revived first, so the pool grows only when no
            // bullet in it is flagged.
            foreach(Bullet bb in bulletsList) {
                if(bb.MarkedForRemove) {
                    b = bb;
                    b.MarkedForRemove = false;
                    b.Owner = Owner;
                    b.construct();
                    b.gameObject.active = true;
                    break;
                }
            }
            if(b == null) {
                b = createBullet();
                b.construct();
                b.Owner = Owner;
                bulletsList.Add(b);
            }
            setPositionOnShoot(b);
            b.shoot(Owner);

            if(!IsShootSoundContinuous) playShootSound();
            didShoot = true;
            if(doCreateSmokeOnShoot) createSmokeOnShoot();
            b.InitializeComponents ();

            // The bullet's position is set again after InitializeComponents. Its sprite is then
            // moved one frame ahead along its movement vector and turned to face that direction.
            b.Position = Position + getOutPosition().toVector2();
            b.sprite.position = b.transform.position + DrawableObject.GameToUnity(b.MovementVector * Time.deltaTime);
            b.sprite.rotation = (float)(2 * System.Math.PI - CommonTools.angleFrom(b.MovementVector))*Mathf.Rad2Deg;

            createShootFlash(DrawableObject.GameToUnity (position.toVector3()+getOutPosition()));
        }
    }

	protected void createShootFlash(Vector3 position) {
		isShooting = true;
	}

    protected void setPositionOnShoot(Bullet bullet) {
        Vector3 outOffset = getOutPosition();
        bullet.Position = outOffset.toVector2() + Position;
        bullet.ZPosition = outOffset.z + Owner.getCurrentWeapon().ZPosition;
    }
    public void createSmokeOnShoot () {
    }
    public override void LateUpdate() {
        base.LateUpdate();

        if(shootParticle != null) {
            // The particle follows the muzzle, shifted 5 units on z and by the distance the weapon
            // moved since the last frame.
            shootParticle.transform.position = this.transform.position + new Vector3(0, 0, -5) + DrawableObject.GameToUnity(getOutPosition() * shootParticleOffsetScale + position.toVector3() - previousFramePosition.toVector3());
            previousFramePosition = position;
            if(wasShooting || isShooting) {
                // Minigun, Pistol and Uzi restart the effect on each shooting frame, while other
                // weapons start it only when it is not already playing. In both cases the effect
                // plays only while this is the owner's current weapon.
                if (shootParticle && (!shootParticle.isPlaying || this is Minigun || this is Pistol || this is Uzi)) {
                    if(owner.getCurrentWeapon() == this) {
                        shootParticle.gameObject.SetActiveRecursively(true);
                        shootParticle.Play(true);
                    }
                }
            }
        }
    }
    public override void Update() {
        base.Update();
        didShoot = false;
        if(cooldown >= 0) cooldown -= Time.deltaTime;
        // The effect stops once a frame passes without shooting and the cooldown has run out.
        if(!wasShooting && cooldown < 0) {
            if(shootParticle != null && shootParticle.isPlaying) shootParticle.Stop();
        }
        // isShooting covers only the current frame, so it is copied into wasShooting before being
        // cleared for the next shoot call.
        wasShooting = isShooting;
        isShooting = false;

        if(ammoLeft <= 0 && Store.Get.findItem(getWeaponId(), Store.StoreItem.ItemType.Weapon).availableAmmo > 0) {
            // Reload speed scales with the owner's ReloadingSpeed, so a reloadTime of 1 at a speed
            // of 3 refills in about a third of a second.
            reloadProgress += Time.deltaTime * Owner.ReloadingSpeed;
        }
        if(reloadProgress >= reloadTime) {
            reloadProgress = 0;
            ammoLeft = 1;
			// Other weapons consume one Store item per refill. The pistol instead counts clips,
			// and its sixth refill rules out the perfect achievement.
			if (!(this is Pistol)) {
				Store.Get.removeItem (Store.Get.findItemIndex (getWeaponId (), Store.StoreItem.ItemType.Weapon), true);
			} else {
				pistolClipsUsed++;
				if (pistolClipsUsed > 5) TheGame.achievements[(int)TheGame.AchievementID.perfect].canReceive = false;
			}
        }
    }
    public void PlayShootParticle () {
    }
    public override float getAmmoBarValue() {
        // While loaded, the bar shows the clip fraction; when empty, it shows reload progress, so
        // 0.5 means half reloaded.
        if(ammoLeft > 0) return ammoLeft;
            return reloadProgress/reloadTime;
    }
	public override void ammoCollected () {
		// Setting progress to reloadTime makes the next Update finish a reload and refill the
		// clip.
		reloadProgress = reloadTime;
	}
	/// <summary>
	/// Static, so the count is shared by all instances.
	/// </summary>
	public static int pistolClipsUsed = 0;
}
