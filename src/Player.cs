/*
 * Player-controlled character that reads a Controller each frame to move, turn toward an aim or
 * movement direction, fire the current weapon and cycle weapons. Start instantiates nine weapon
 * prefabs and adds them in order. changeWeapon keeps the Store in step by returning the item of
 * the weapon being left and taking the item of the weapon chosen, skipping weapons the Store lists
 * as unavailable. Update keeps the player inside the level, fades the sprite after death and
 * centers the camera. It also switches away automatically when the current weapon and its stock
 * both run out. The weapons read the player's rotation, reloading speed and current weapon through
 * their Owner.
 */
using UnityEngine;

public class Player : Character, IWeaponHandler {
    public const float CameraDistance = 10;
    public const float CrosshairDistance = 2;
    public Controller controller;

    private bool weaponChangePressedInPreviousFrame = false;

    private bool isArmed = true;
    public bool IsArmed {
        get {
            return isArmed;
        }
        set {
            isArmed = value;
        }
    }

    private Vector3 currentWeaponHandlePosition;
    private bool inputDisabled = false;
    public bool wasShooting = false;

    public int currentWeapon;
    public System.Collections.Generic.List<Weapon> weapons = new System.Collections.Generic.List<Weapon>();

    private float weaponAngle;

    private float targetingSpeed = (float)(System.Math.PI/0.9);
    private float reloadingSpeed = 3;

    public Player() {
        currentWeapon = 0;
		lifePoints = 1;
    }
    public OTSprite Sprite { get {return sprite;} }
    public bool InputDisabled { get { return inputDisabled; } set { inputDisabled = value; } }
    public Vector3 CurrentWeaponHandlePosition { get { return currentWeaponHandlePosition; } set { currentWeaponHandlePosition = value; } }
    public float ReloadingSpeed { get { return reloadingSpeed; } set { reloadingSpeed = value; } }
    public override void construct() {
        base.construct();
		MaxLifePoints = 1;
    }
    public override void Start() {
        base.Start();

        // Each addWeapon call runs changeWeapon(0), so after every added prefab the current weapon
        // is checked against the Store again.
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Pistol")) as GameObject).GetComponent<Weapon>());
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Uzi")) as GameObject).GetComponent<Weapon>());
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Shotgun")) as GameObject).GetComponent<Weapon>());
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Flamethrower")) as GameObject).GetComponent<Weapon>());
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Machinegun")) as GameObject).GetComponent<Weapon>());
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Sniper")) as GameObject).GetComponent<Weapon>());
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Rocket")) as GameObject).GetComponent<Weapon>());
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Tesla")) as GameObject).GetComponent<Weapon>());
        addWeapon((GameObject.Instantiate(Resources.Load("Prefabs/Laser")) as GameObject).GetComponent<Weapon>());
    }
    public static void loadContent() {}
    public override Vector2 Position {
        set {
            base.Position = value;
        }
    }

    public float WeaponAngle { get { return weaponAngle; } set { weaponAngle = value; } }
    private void target(float time) {
        // Keeps weaponAngle within -π/2 to π/2 radians; the time argument plays no part.
        weaponAngle = System.Math.Min(weaponAngle, (float)(System.Math.PI/2));
        weaponAngle = System.Math.Max(weaponAngle, (float)(-System.Math.PI/2));
    }

    public Vector2 getShootDirection() {
        return getShootDirection(true);
    }

    public Vector2 getShootDirection(bool affectedByAccuracy) {
        // The base angle is Rotation plus π. When affectedByAccuracy is true, a random offset
        // within half the weapon's Accuracy either way is added, so an Accuracy of 0.1 spreads
        // shots over ±0.05 radians; passing false gives the exact aim.
        float angle = (float)(System.Math.PI + Rotation) + ((Random.value-0.5f) * (affectedByAccuracy ? getCurrentWeaponAccuracy() : 0));
        // Rotating the unit x vector by the angle about the negative z axis turns it into a
        // direction, so with Rotation 0 and no spread the result is (-1, 0).
        return (Quaternion.AngleAxis(angle*Mathf.Rad2Deg, new Vector3(0, 0, -1)) * new Vector3(1, 0, 0)).toVector2();
    }
    public float getShootAngle() {
        return Rotation;
    }
    public void SetCameraPosition() {
        Vector3 playerPos = this.transform.position;

        Vector2 ll = Level.Get.levelCamera.ScreenToWorldPoint(new Vector3(0, 0, Level.Get.levelCamera.transform.position.z));
        Vector2 ru = Level.Get.levelCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Level.Get.levelCamera.transform.position.z));
        // Half the visible world width plus a 20-unit margin. The camera center is kept at least
        // this far from each edge of a fixed 3000 by 3000 area.
        float w = (ru.x-ll.x)/2+20;
        float h = (ru.y-ll.y)/2+30;

        Vector3 map = new Vector3(3000, 3000, 0);
        playerPos.x = Mathf.Clamp(playerPos.x, w, map.x-w);
        playerPos.y = Mathf.Clamp(playerPos.y, h, map.y-h);

        OT.view.position = playerPos;
        OT.view.UpdateCameraPosition();
    }
    public override void animate() {
        base.animate();
        SetIdleOrMoveAnimations();
    }
    public virtual void Awake() {
		// Transform coordinates are divided by 100 to give the game-space position.
		Position = new Vector2 (this.transform.position.x/100f, this.transform.position.y/100f);
    }
    public override void Update() {
        if(Level.Get.isPaused) return;
        controller.UpdateTargetVector();
        base.Update();
		Vector2 pos = Position;
		// During tutorial steps 0 to 5 the walkable area shrinks by 7 units on every side;
		// otherwise only the small margins below apply. Example: with a level 30 wide and a border
		// of 0, x is capped at 29.65.
		float border = NightMode.Get.tutorialStep >= 0 && NightMode.Get.tutorialStep < 6 ? 7 : 0;
		if (Position.x < border + 0.35f) {
			pos.x = border + 0.35f;
			Position = pos;
            wasPositionClamped = true;
		}
		if (Position.y < border + 0.3f) {
			pos.y = border + 0.3f;
			Position = pos;
            wasPositionClamped = true;
		}
		if (Position.x > Level.Get.Size.x - border - 0.35f) {
			pos.x = Level.Get.Size.x - border - 0.35f;
			Position = pos;
            wasPositionClamped = true;
		}
		if (Position.y > Level.Get.Size.y - border - 1.05f) {
			pos.y = Level.Get.Size.y - border - 1.05f;
			Position = pos;
            wasPositionClamped = true;
		}

        float dt = Time.deltaTime;

        // Alpha and tint are reapplied every frame, overriding any change made to the animating
        // sprite elsewhere.
        animatingSprite.alpha = 0.2f;
        animatingSprite.tintColor = new Color(1f, 1f, 1f, 0.2f);

        if (TimeAfterDeath > 0) {
            // After death the player fades linearly: at a TimeAfterDeath of 0.25 the transparency
            // value is 0.75, and from 1 second onward it stays 0. The player is also disarmed so
            // no further shots fire.
            Transparency = Mathf.Max(0, (1-TimeAfterDeath)/1f);
            IsArmed = false;
        }

        SetCameraPosition();

        // Camera follow and clamping run even while dead, but movement, aiming and shooting below
        // do not.
        if(IsDead) return;
        float speedMultiplier = 2;
        // Stick input under 0.2 in magnitude counts as idle; otherwise speed is the input times
        // 2.8.
        if(controller.Move.magnitude > 0.2f)
            MovementVector = controller.Move*1.4f*speedMultiplier;
        else MovementVector = Vector2.zero;

        // Aim input takes priority. Without it, the player turns toward the reverse of the
        // movement direction, blending at a rate of nine times the frame time.
        if (controller.TargetVector.magnitude > 0.2f) {
            Rotation = CommonTools.blendToAngle(Rotation, CommonTools.angleFrom(controller.TargetVector), dt * 9);
        } else if (MovementVector != Vector2.zero) {
            Rotation = CommonTools.blendToAngle(Rotation, CommonTools.angleFrom(-MovementVector), dt * 9);
        }

        Weapon currWeapon = weapons[currentWeapon];
        // Ammo state is sampled before shooting so that the check after it can detect the frame in
        // which the weapon's last ammo, both loaded and in the Store, ran out.
        bool hadAmmoInPreviousFrame = currWeapon.getAmmoBarValue() > 0
            || Store.Get.findItem(currWeapon.getWeaponId(), Store.StoreItem.ItemType.Weapon).availableAmmo > 0;

        if (controller.Shoot && IsArmed) {
            // A press that starts over the weapon-change area does not fire, but once firing has
            // begun, moving over that area keeps firing.
            if (!wasShooting && Level.Get.levelUI.IsOverWeaponChangeArea()) {
                wasShooting = false;
            } else {
                currWeapon.shoot ();
                wasShooting = true;
            }
        } else wasShooting = false;
        if (hadAmmoInPreviousFrame && !(currWeapon.getAmmoBarValue() > 0) && Store.Get.findItem(currWeapon.getWeaponId(), Store.StoreItem.ItemType.Weapon).availableAmmo <= 0) {
            // Steps to the previous available weapon and shows an "x" above the player.
            changeWeapon(-1);
            Level.Get.levelUI.AddFloatingString("x", (Vector2)this.transform.position + new Vector2(0, 50));
        }

        for(int i=0;i<weapons.Count;i++) {
            // Only the current weapon's GameObject stays active, and all others are switched off
            // every frame.
            if(i!=currentWeapon) weapons[i].gameObject.active = false;
        }

        int weaponChangeDirection = controller.ChangeWeapon;
        // Weapon switching is edge-triggered: holding the input changes weapon once, and it must
        // be released before the next change.
        if(weaponChangeDirection != 0 && IsArmed && !weaponChangePressedInPreviousFrame) {
            changeWeapon(weaponChangeDirection);
        }
        weaponChangePressedInPreviousFrame = (weaponChangeDirection != 0);
    }

    public override void getHit(float damage, Vector3 hitDirection, Vector3 hitPosition) {
        base.getHit (damage, hitDirection, hitPosition);
        // Any hit, even one with zero damage, rules out the no-damage achievement.
        TheGame.achievements[(int)TheGame.AchievementID.no_damage].canReceive = false;
		// The hit sound plays only while alive and only when lastHitSoundTime exceeds 0.15
		// seconds.
		if(!IsDead && damage > 0 && lastHitSoundTime > 0.15f) {
			SoundManager.Get.playSingleSound(Level.Get.hitSound, 1.0f);
			lastHitSoundTime = 0;
		}
    }

    public void addWeapon(Weapon weapon) {
        weapon.Owner = this;
        weapons.Add(weapon);
        changeWeapon(0);
    }

    public void changeWeapon(int direction) {
        int previousWeapon = currentWeapon;
        Store store = Store.Get;
        // The Store item of the weapon being left is added back before the search, and the item of
        // the weapon found is removed afterward, so only the held weapon counts as taken.
        store.addItem(store.findItemIndex(weapons[currentWeapon].getWeaponId(), Store.StoreItem.ItemType.Weapon), false);
        int tries=0;
        // Steps in the given direction with wrap-around until the Store lists the weapon as
        // available. Example with nine weapons: from index 0 and direction -1 the next index is 8.
        // With direction 0 the same index is checked each time, so an unavailable current weapon
        // runs all ten tries.
        do {
            currentWeapon += direction;
            if (currentWeapon < 0) currentWeapon = weapons.Count - 1;
            if (currentWeapon >= weapons.Count) currentWeapon = 0;
            tries++;
        } while (store.findItem(weapons[currentWeapon].getWeaponId(), Store.StoreItem.ItemType.Weapon).available == 0 && tries<10);
        // When ten tries have been used, index 0 is taken, which is the first weapon added (the
        // pistol in Start).
        if(tries==10) currentWeapon = 0;
        store.removeItem(store.findItemIndex(weapons[currentWeapon].getWeaponId(), Store.StoreItem.ItemType.Weapon), false);

        // Activation hooks run only on a real switch; direction 0 just makes sure the current
        // weapon's object is active.
        if(direction != 0) {
            weapons[currentWeapon].setActive();
            weapons[currentWeapon].LateUpdate();
            weapons[previousWeapon].setInactive();
        }
        weapons[currentWeapon].gameObject.active = true;
    }
    public float AmmoBarValue { get { return weapons[currentWeapon].getAmmoBarValue(); } }
    public override void die() {
        base.die();
		SoundManager.Get.playSingleSound(Level.Get.dieSound, 1.0f);
    }
    public float getCurrentWeaponAccuracy() {
        return weapons[currentWeapon].Accuracy;
    }
    public Weapon getCurrentWeapon() {
        return weapons[currentWeapon];
    }
    public override void respawn() {
        base.respawn();
        // Clears the removal flag and death timer so Update treats the player as alive again, then
        // refills every weapon through ammoCollected.
        MarkedForRemove = false;
        TimeAfterDeath = 0;
        foreach(Weapon weapon in weapons) {
            weapon.ammoCollected();
        }
    }

    public bool isReloading() {
        ShootingWeapon w = weapons[currentWeapon] as ShootingWeapon;
        // The player counts as reloading while the weapon's reload progress is above zero.
        return w.reloadProgress > 0;
    }
    float IWeaponHandler.Rotation { get { return Rotation; } }
}
