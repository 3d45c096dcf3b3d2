/*
 * A base for weapons held by an IWeaponHandler. createWeaponById instantiates the prefab for an id
 * constant. Every LateUpdate places, rotates and layers the sprite and picks its frame, using the
 * owner's Position, Rotation and Sprite. A static description list, filled by loadContent,
 * supplies names and cycling order; it must be loaded before Start, getDescriptionById, nextWeapon
 * or createWeaponById run. Subclasses supply shooting, ammo pickup and the ammo bar value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Weapon : DrawableObject {
    public const int Flamethrower = 3;
    public const int Laser = 4;
    public const int Minigun = 5;
    public const int RocketLauncher = 6;
    public const int Shotgun = 7;
    public const int SniperRifle = 8;
    public const int TeslaCoil = 9;
    public const int Pistol = 11;
    public const int Uzi = 14;

    public IWeaponHandler owner;
    private Vector2 pivotPosition;
    private float accuracy;
    protected float effectiveRange;
    protected int id;
    public string weaponName;
    protected bool verticalImageSet;
    public bool isMounted;

    /// <summary>
    /// The order of this list is the cycling order used by nextWeapon.
    /// </summary>
    private static List<WeaponDescription> weaponsDescriptions;

    public abstract void shoot();
    public abstract void ammoCollected();
    public abstract float getAmmoBarValue();

    protected Weapon() {
    }

    public override void Start() {
        // Start runs on the first frame after Instantiate, so the id set by createWeaponById is
        // already in place for this lookup.
        weaponName = getDescriptionById(id).name;
        base.Start();
    }

    public int getWeaponId() {
        return id;
    }

    public static WeaponDescription getDescriptionById(int id) {
        foreach (WeaponDescription description in weaponsDescriptions) {
            if (description.id == id) {
                return description;
            }
        }
        // An unknown id yields a default description with a null name and id 0.
        return default(WeaponDescription);
    }

    public static int nextWeapon(int id, int direction, bool isStoryMode) {
        List<WeaponDescription> descriptions = weaponsDescriptions;
        int index = 0;
        while (descriptions[index].id != id) {
            index++;
        }
        // Wraps around with positiveMod: from Uzi, the last of nine, direction +1 gives index 0,
        // Flamethrower; from Pistol at index 7, direction -1 gives Tesla.
        return descriptions[CommonTools.positiveMod(index + direction, descriptions.Count)].id;
    }

    public static Weapon createWeaponById(int id) {
        string prefabName = null;
        // Some prefab names differ from the constants, such as Minigun loading Machinegun and
        // SniperRifle loading Sniper.
        switch (id) {
            case Pistol: prefabName = "Pistol"; break;
            case Uzi: prefabName = "Uzi"; break;
            case Shotgun: prefabName = "Shotgun"; break;
            case Flamethrower: prefabName = "Flamethrower"; break;
            case Minigun: prefabName = "Machinegun"; break;
            case SniperRifle: prefabName = "Sniper"; break;
            case RocketLauncher: prefabName = "Rocket"; break;
            case TeslaCoil: prefabName = "Tesla"; break;
            case Laser: prefabName = "Laser"; break;
        }

        Weapon weapon = null;
        if (prefabName != null) {
            GameObject instance = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + prefabName));
            weapon = instance.GetComponent<Weapon>();
        }

        weapon.id = id;
        weapon.weaponName = getDescriptionById(id).name;
        return weapon;
    }

    public virtual void setActive() {
    }

    public static void loadContent() {
        weaponsDescriptions = new List<WeaponDescription>();
        weaponsDescriptions.Add(new WeaponDescription("Flamethrower", Flamethrower, Type.Primary));
        weaponsDescriptions.Add(new WeaponDescription("Laser", Laser, Type.Primary));
        weaponsDescriptions.Add(new WeaponDescription("Machinegun", Minigun, Type.Primary));
        weaponsDescriptions.Add(new WeaponDescription("Rocket", RocketLauncher, Type.Primary));
        weaponsDescriptions.Add(new WeaponDescription("Shotgun", Shotgun, Type.Primary));
        weaponsDescriptions.Add(new WeaponDescription("Sniper", SniperRifle, Type.Primary));
        weaponsDescriptions.Add(new WeaponDescription("Tesla", TeslaCoil, Type.Primary));
        weaponsDescriptions.Add(new WeaponDescription("Pistol", Pistol, Type.Secondary));
        weaponsDescriptions.Add(new WeaponDescription("Uzi", Uzi, Type.Secondary));
    }

    public float EffectiveRange {
        get { return effectiveRange; }
        set { effectiveRange = value; }
    }

    public IWeaponHandler Owner {
        get { return owner; }
        set { owner = value; }
    }

    public Vector2 PivotPosition {
        get { return pivotPosition; }
        set { pivotPosition = value; }
    }

    public virtual Vector3 getOutPosition() {
        return Vector3.zero;
    }

    public void Awake() {
        InitializeComponents();
    }

    public override void Update() {
        base.Update();
    }

    public virtual void LateUpdate() {
        int verticalMargin = 60;

        if (sprite == null)
            throw new Exception("sprite");
        if (Owner == null)
            throw new Exception("Owner");
        if (Owner.Sprite == null)
            throw new Exception("Owner.sprite");
        if (sprite.spriteContainer == null)
            throw new Exception("Owner.spritecontainer");

        // Converts the owner's radians to degrees in the opposite sense: an owner.Rotation of π/2
        // gives 270.
        sprite.rotation = (float)(Math.PI * 2 - owner.Rotation) * Mathf.Rad2Deg;
        // Vertical means within 30 degrees of straight up or down, that is 60–120 or 240–300
        // degrees; 270 counts.
        bool isVertical = (sprite.rotation >= verticalMargin && sprite.rotation <= 180 - verticalMargin) ||
            (sprite.rotation >= verticalMargin + 180 && sprite.rotation <= 360 - verticalMargin);

        // Holds the weapon 0.22 above the owner, shifted by up to 0.075 with the sine of the aim
        // angle.
        Position = (Vector2)(Owner.Position.toVector3() + new Vector3(0, 0.22f - (float)Math.Sin(owner.Rotation) * 0.075f, 0));
        sprite.position = (Vector2)transform.position;
        // Flips when the owner's Rotation is more than π/2 from 0, unless the aim is near
        // vertical, where the vertical frame is used instead.
        sprite.flipVertical = CommonTools.angleDistance(0f, owner.Rotation) > Math.PI / 2 && !isVertical;

        // Between 20 and 160 degrees the weapon is drawn behind the owner; otherwise it is drawn
        // in front.
        if (sprite.rotation <= 160f && sprite.rotation > 20f) {
            sprite.depth = Owner.Sprite.depth - 1;
        } else {
            sprite.depth = Owner.Sprite.depth + 1;
        }

        if (owner is Player) {
            if (isVertical) {
                sprite.frameIndex = sprite.spriteContainer.GetFrameIndex("Player_Weapon_01_" + weaponName);
                verticalImageSet = true;
            } else {
                sprite.frameIndex = sprite.spriteContainer.GetFrameIndex("Player_Weapon_02_" + weaponName);
                verticalImageSet = false;
            }
        } else {
            // Turret weapons always use one frame, sit 0.56 above the turret and are drawn behind
            // it; this overrides the position and depth set above.
            sprite.frameIndex = sprite.spriteContainer.GetFrameIndex("Turrets_Weapon_" + weaponName);
            Position = (Vector2)(Owner.Position.toVector3() + new Vector3(0, 0.56f, 0));
            sprite.depth = Owner.Sprite.depth - 1;
        }
    }

    public virtual void setInactive() {
    }

    public float Accuracy {
        get { return accuracy; }
        set { accuracy = value; }
    }

    public struct WeaponDescription {
        public string name;
        public int id;
        public Type type;

        public WeaponDescription(string name, int id, Type type) {
            this.name = name;
            this.id = id;
            this.type = type;
        }
    }

    public enum Type {
        Primary,
        Secondary,
        Melee
    }
}
