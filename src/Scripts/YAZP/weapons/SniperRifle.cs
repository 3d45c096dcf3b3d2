using YAZP;
using YAZP.LevelSystem;

using UnityEngine;
/// <summary>
/// Sniper rifle weapon, has a laser sight (coming from character, 
/// but not touching it (huge distance)
/// </summary>
public class SniperRifle : ShootingWeapon
{
    private OTSprite laserSight;
    /// <summary>
    /// Constructor, some weapon properties
    /// </summary>
    public SniperRifle() : base()
    {
        this.ammoPerShoot = 1f;
        this.cooldownTime = 0.2f;
        this.reloadTime = 3.3f;
        this.Accuracy = 0f;
        this.doCreateSmokeOnShoot = true;
        this.effectiveRange = 40f;
        this.id = Weapon.SniperRifle;
        this.outPosition = new Vector3(-0.6f,0.055f,0.0f);
        this.outPosition2 = new Vector3(-0.6f, 0.0f, 0f);
    }

    /// <summary>
    /// Called on first update frame, used for initializing components
    /// </summary>
    public override void Start()
    {
        base.Start();
        createExpectedBullets(1);
        this.shootSound = Level.Get.sniperShoot;
        laserSight = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/LaserBeam"))).GetComponent<OTSprite>();
        laserSight.gameObject.active = false;
    }

    public override void LateUpdate() 
    {
        base.LateUpdate();
        // The sight is created here if Start has not created it yet.
        if (laserSight == null) {
            laserSight = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/LaserBeam"))).GetComponent<OTSprite>();
            laserSight.gameObject.active = false;
        }
        // Shown whenever this is the current weapon, firing or not, unlike the Laser beam.
        laserSight.gameObject.active = Owner.getCurrentWeapon() == this;
        // Shifted 0.033 on x when verticalImageSet is true.
        this.laserSight.transform.position = DrawableObject.GameToUnity(this.getOutPosition() + position.toVector3() + new Vector3(verticalImageSet ? 0.033f : 0f, 0, 0));
        laserSight.depth = this.sprite.depth;
        laserSight.rotation = this.sprite.rotation;
		// The sight is 3000 long and 10 thick, thinner than the laser beam's 32.
		laserSight.size = new Vector2(3000, 10);

        laserSight.transparency = 0.75f;
    }

    /// <summary>
    /// used instead of Update when weapon isn't selected
    /// </summary>
    public override void setInactive()
    {
        base.setInactive();
        this.laserSight.gameObject.active = false;
    }
}
