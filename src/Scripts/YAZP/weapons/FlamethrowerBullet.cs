/*
 * A short-lived flame projectile. It triggers a fire particle when shot and slows sharply as it
 * ages. It damages an enemy it touches and then turns off its own collision. After two seconds it
 * is marked for removal. Its sprite is hidden every frame, so the particle is the only visible
 * part. A shared static value and a continuous flamethrower sound follow how young the live flames
 * are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using YAZP;
using YAZP.LevelSystem;

public class FlamethrowerBullet : Bullet
{
     Enemy[] targetsHit = new Enemy[6];
     
    private const int numFlames = 1;

    private const float removeAfter = 2f;

    private Particle[] flames;
    private Vector2[] offsets;
    private float[] sizes;
    private ParticleSystem particle;
    
    public static float maxVolumeThisFrame = 0f;

    /// <summary>
    /// Constructor of bullet, adjust the values
    /// </summary>
    public FlamethrowerBullet()
        : base()
    {
        this.speed = 3f;
        this.strikeForce = 0.03f;
        this.damage = 0.28f;
        // The flame stays alive after a hit; only the age check in Update removes it.
        this.RemoveOnHit = false;
        this.IsAffectedByGravity = false;
		useBigCollision = true;
    }

    /// <summary>		
    /// Called on first update frame, used for initializing components
    /// </summary>
    public override void Start()
    {
        base.Start();
    }
	
	public override void construct()
	{
		base.construct();
		// The base construct does not reset CollisionEnabled, so without this line a pooled flame
		// that had hit something would come back with collision off.
		CollisionEnabled = true;
	}

    /// <summary>
    /// Called when created, sets fire particle effect
    /// </summary>
    public override void shoot(IWeaponHandler player)
    {
        base.shoot(player);

        this.gameObject.SetActiveRecursively(true);

        this.particle = GetComponentInChildren<ParticleSystem>();
        if (particle != null)
        {
            Level.Get.TriggerParticle(particle, this.transform.position + new Vector3(0f,0f,-10f));
        }
    }

    /// <summary>
    /// Called every graphics frame
    /// </summary>
    public override void Update()
    {
     
		 base.Update();

        if (this.MovementVector != Vector2.zero)
        {
            Vector2 direction = this.MovementVector;
            direction.Normalize();
            float speedMul = 2.5f;
            if (!CollisionEnabled)
            {
                speedMul = 1f;
            }
            // Speed falls with the square of age. With collision on, LifeTime 0 gives 2.5 / 0.25 =
            // 10, LifeTime 0.5 gives 2.5, and LifeTime 1.5 gives about 0.63. After a hit the
            // multiplier is 1, making the flame 2.5 times slower.
            this.MovementVector = direction * speedMul / (float)Math.Pow(this.LifeTime + 0.5f, 2.0);
        }
        if (this.LifeTime > removeAfter)
        {
            this.MarkedForRemove = true;
        }
        // Holds the highest 1 - LifeTime among flames updated so far; this class only ever raises
        // it.
        maxVolumeThisFrame = Mathf.Max(maxVolumeThisFrame, 1f - LifeTime);
        if(LifeTime < 1 && LifeTime > 0.02f)
        {
            SoundManager.Get.playContinuousSound(Level.Get.flamethrowerShoot);
        }

        sprite.visible = false;
    }
	
	


    public override void onGameObjectCollision(ZENRITORGameObject gameObject, List<Vector2> collisionResults)
    {
        if (!(gameObject is Enemy))
            return;

        gameObject.getHit(this.damage, Vector3.zero, this.Position.toVector3(this.ZPosition));
        CollisionEnabled = false;
    }
}
