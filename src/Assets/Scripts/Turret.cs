/*
 * A stationary obstacle that carries one weapon. mountWeapon swaps weapons and keeps the Store
 * inventory in step. On each unpaused frame, Update turns toward the nearest living enemy in range
 * and fires once it is aimed. Weapon reads Rotation and Sprite back through IWeaponHandler to draw
 * itself.
 */
using System;
using UnityEngine;

public class Turret : Obstacle, IWeaponHandler {
    private Weapon weapon;

    public Turret() {
        CollisionRadius = 0.1f;
        // Starts facing a random angle in [0, 2π).
        Rotation = UnityEngine.Random.value * (float)Math.PI * 2;
    }

    public new OTSprite Sprite {
        get { return sprite; }
    }

    public void mountWeapon(int weaponID, bool removeFromStore) {
        // A previous weapon goes back into the Store and its object is destroyed before the new
        // one is created.
        if (weapon != null) {
            weapon.setInactive();
            weapon.Owner = null;
            Store.Get.addItem(Store.Get.findItemIndex(weapon.getWeaponId(), Store.StoreItem.ItemType.Weapon), false);

            DestroyImmediate(weapon.gameObject);
        }

        weapon = Weapon.createWeaponById(weaponID);

        weapon.Owner = this;
        weapon.isMounted = true;
        weapon.Position = Position;

        if (removeFromStore)
            Store.Get.removeItem(Store.Get.findItemIndex(weaponID, Store.StoreItem.ItemType.Weapon), false);
    }

    public Weapon getWeapon() {
        return weapon;
    }

    public override void Update() {

        if( Level.Get.isPaused)
        { return ; }
        base.Update();

        float elapsedTime = Time.deltaTime;

        if (!IsDestroyed && weapon != null) {
            Enemy closest = null;
            float dist = float.PositiveInfinity;
            foreach (Enemy e in Level.Get.Enemies) {
                // Compares squared distances so no square root is needed per enemy; only the
                // winner's distance is rooted for the range check.
                if ((e.Position - Position).sqrMagnitude < dist && !e.IsDead) {
                    dist = (e.Position - Position).sqrMagnitude;
                    closest = e;
                }
            }

            if (closest != null && Math.Sqrt(dist) < weapon.EffectiveRange) {
                // Aims 0.3 above the enemy position; the vector is negated because
                // getShootDirection adds π to Rotation.
                float targetRot = CommonTools.angleFrom(-(closest.Position + new Vector2(0, 0.3f) - weapon.Position));
                CommonTools.normalizeAngle(ref targetRot);
                // Turns at a rate of 6 times the frame time, and fires only once blendToAngle
                // returns exactly the target angle.
                Rotation = CommonTools.blendToAngle(Rotation, targetRot, elapsedTime * 6);

                if (Rotation == targetRot)
                {
                    weapon.shoot();
                }
            }
        }
    }

    public float Rotation {
		get ;
		set ;
	}

    public Vector3 CurrentWeaponHandlePosition {
        get { return new Vector3(0,0, 0.91f);  }
    }

    public Weapon getCurrentWeapon() {
        return weapon;
    }

    public Vector2 getShootDirection() {
        return getShootDirection(true);
    }

    public Vector2 getShootDirection(bool affectedByAccuracy) {
        // The jitter spans ±Accuracy/2 radians, for example ±0.2 for 0.4; rotating (1,0,0) about
        // -Z turns it by -angle, giving (cos, -sin).
        float angle = (float)(Math.PI + Rotation) + (UnityEngine.Random.value - 0.5f) * (affectedByAccuracy ? weapon.Accuracy : 0);
        return
            (Quaternion.AngleAxis(angle * Mathf.Rad2Deg, new Vector3(0, 0, -1)) * (new Vector3(1, 0, 0))).toVector2();
    }

    public float ReloadingSpeed {
        get { return 1.0f; }
    }

    public float getShootAngle() {
        return Rotation;
    }

    protected override void onDestroyed() {
        base.onDestroyed();
        if (weapon != null) {
            // Destroying the turret returns its weapon to the Store.
            Store.Get.addItem(Store.Get.findItemIndex(weapon.getWeaponId(), Store.StoreItem.ItemType.Weapon), false);
            Destroy(weapon.gameObject);
            Level.Get.TriggerParticle(Level.Get.turretRemove, transform.position + new Vector3(0, 0, 1));
        }
    }
}
