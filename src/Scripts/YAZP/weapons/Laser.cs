/*
 * A beam weapon that hits at once. Each accepted shoot call spends 0.02 ammo. It damages every
 * living enemy whose position, raised 0.1 on y, lies inside a rectangle running 20 shoot-direction
 * lengths from the muzzle with half-width 0.4 along the perpendicular. Damage is 5 times the frame
 * delta, so steady fire deals about 5 per second to each enemy in the beam. shoot sets isFiring,
 * and Update copies it into wasFiring and clears it. LateUpdate shows the beam only when wasFiring
 * is set and this is the owner's current weapon.
 */
using YAZP.LevelSystem;
using UnityEngine;
using YAZP;

/// <summary>
/// Castable laser gun
/// </summary>
public class Laser : ShootingWeapon
{
    private OTSprite laserBeam;
    private bool isFiring;
    private bool wasFiring;
    private float deltaTime;
    private float shootTime = 0;
    
    private Vector2 target;
    
    /// <summary>
    /// Constructor, including properties
    /// </summary>
    public Laser()
        : base()
    {
        this.ammoPerShoot = 0.02f;
        this.cooldownTime = 0.001f;
        this.reloadTime = 3.0f;
        this.Accuracy = 0f;
        this.effectiveRange = 40f;
        this.IsShootSoundContinuous = true;
        this.id = Weapon.Laser;
        this.outPosition = new Vector3(-0.6f, 0.055f, 0.0f);
        this.outPosition2 = new Vector3(-0.6f, 0.0f, 0f);
    }

    /// <summary>
    /// Called on first update frame, Used for initializing components
    /// </summary>
    public override void Start()
    {
        base.Start();
        laserBeam = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/LaserBeam"))).GetComponent<OTSprite>();
        laserBeam.gameObject.active = false;
        this.shootSound = Level.Get.laserShoot;
    }

    /// <summary>
    /// Called every graphics frame
    /// </summary>
    public override void Update()
    {
        // Stored before base.Update runs, so shoot can scale its damage by this frame's delta.
        this.deltaTime = Time.deltaTime;
        base.Update();
        wasFiring = isFiring;
        isFiring = false;
    }
	
	public override void LateUpdate() 
	{
		base.LateUpdate();
		if(laserBeam == null)
		{
			print("laserBeam == null");
			Start();
		}
		laserBeam.gameObject.active = this.wasFiring && Owner.getCurrentWeapon() == this;
		this.laserBeam.transform.position = DrawableObject.GameToUnity(this.getOutPosition() + position.toVector3());
		laserBeam.depth = this.sprite.depth;
		laserBeam.rotation = this.sprite.rotation;
		laserBeam.size = new Vector2(3000, 32);
	}

    /// <summary>
    /// Called instead of Update in weapon is inactive
    /// </summary>
    public override void setInactive()
    {
        base.setInactive();
        this.laserBeam.gameObject.active = false;
    }
	
	public static float orderTest(Vector2 a, Vector2 b, Vector2 c)
	{
		// The z part of the cross product of (b - a) and (c - b). Its sign shows which side of the
		// line through a and b the point c lies on, and it is zero when the three points are
		// collinear.
		return (b.x-a.x)*(c.y-b.y)-(b.y-a.y)*(c.x-b.x);
	}
	
	
	public override void shoot()
    {

        if (ammoLeft > 0 && cooldown <= 0)
        {
            createShootFlash(Vector3.zero);
            this.isFiring = true;

            ammoLeft -= ammoPerShoot;
            cooldown = cooldownTime;

            playShootSound();

            float length = 20;

            Vector2 outPos = this.Owner.Position + getOutPosition().toVector2();
            target = outPos + Owner.getShootDirection() * length;
            float halfWidth = 0.4f;
            Vector2 perpendicular = Owner.getShootDirection().perpendicular();
            Vector2 point1 = outPos + perpendicular * halfWidth;
            Vector2 point2 = target + perpendicular * halfWidth;
            Vector2 point3 = target + perpendicular * -halfWidth;
            Vector2 point4 = outPos + perpendicular * -halfWidth;
            
            foreach(Enemy enemy in Level.Get.Enemies)
            {
                if(enemy.IsDead)
                    continue;
                Vector2 pos = enemy.Position + new Vector2(0f, 0.1f);
                bool insideRectangle = true;
				float o1 = orderTest(point1, point2, pos);
				float o2 = orderTest(point2, point3, pos);
                // A point is inside the convex rectangle only when all four edge tests agree in
                // sign. Opposite signs on any neighbouring pair mean outside, so o3 and o4 are
                // computed only when the first pair agrees. A zero product never rejects, so
                // points on an edge are hit.
                if (o1 * o2 < 0)
                {
                    insideRectangle = false;
                }
                else
                {
                    float o3 = orderTest(point3, point4, pos);
                    float o4 = orderTest(point4, point1, pos);
                    if (o2 * o3 < 0 || o3 * o4 < 0)
                    {
                        insideRectangle = false;
                    }
                }
                if(insideRectangle)
                {
                    enemy.getHit(5f * deltaTime, Vector3.zero, Vector2.zero);
                }
                
            }
        }
    }


}
