/*
 * Base projectile that moves each frame and tests its swept path against nearby enemies. Update
 * samples evenly spaced points between the start and end positions and passes hits to
 * onGameObjectCollision. A sniper-rifle bullet keeps flying and records enemy ids so each enemy
 * takes damage only once. Every other bullet stops at its first hit and is removed the next frame.
 * shoot sets the owner and velocity and adds the bullet to the level; explode applies one-time
 * area damage with falloff.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Bullet : ZENRITORGameObject
{
    /// <summary>
    /// Shared by every bullet and cleared at the end of each bullet's Update, so it only stops
    /// repeat hits within one update.
    /// </summary>
    private static List<ZENRITORGameObject> targetsHitThisFrame = new List<ZENRITORGameObject>();
    public static float SpeedFactor = 1.0f/3.0f;

    protected float speed;
    protected float strikeForce;
    protected float damage;
    private int enemiesKilled = 0;
    /// <summary>
    /// Static, so it sums shotgun kills across all bullets toward the 300-kill achievement.
    /// </summary>
    public static int enemiesKilledWithShotgun = 0;
    /// <summary>
    /// Created in Start only for sniper-rifle bullets; holds the ids of enemies already damaged.
    /// </summary>
    public List<int> hitTargetsList;
    protected bool hitOwner;
    protected bool targetHit;
    private int updateSteps;
    private bool removeOnHit;
    private bool includePlayerMovement;
    protected bool hasOwnBulletTransform;
    /// <summary>
    /// Set by a stopping hit; the next Update marks the bullet for removal and does nothing else.
    /// </summary>
    protected bool removeInNextFrame;
    private IWeaponHandler owner;
    private bool exploded;
    
    public Bullet()
    {
        actionOnLevelCollision = ActionOnLevelCollision.STOP;
        RemoveOnHit = true;
        UseMovingPointCollision = true;
        includePlayerMovement = false;
        hasOwnBulletTransform = false;
        strikeForce = 1f;
        damage = 0.1f;
        updateSteps = 1;
    }

    /// <summary>
    /// Resets the per-shot flags and kill count and turns collision back on.
    /// </summary>
    public override void construct()
    {
        base.construct();   
        removeInNextFrame = false;
        targetHit = false;
        LifeTime = 0;
        targetHit = false;
        exploded = false;
        CollisionEnabled = true;
        enemiesKilled = 0;
    }

    public int UpdateSteps
    {
        get { return updateSteps; }
        set { updateSteps = value; }
    }

    public bool RemoveOnHit
    {
        get { return removeOnHit; }
        set { removeOnHit = value; }
    }

    public bool IncludePlayerMovement
    {
        get { return includePlayerMovement; }
        set { includePlayerMovement = value; }
    }

    protected virtual void updateOwnTransform()
    {

    }

    public override void Start()
    {
        base.Start();
        
        if(this is SniperRifleBullet)
        {
            hitTargetsList = new List<int>();    
        }
    }

    public override void Update()
    {
        if(removeInNextFrame)
        {
            MarkedForRemove = true;
            return;
        }

        // For example, deltaTime 1/60 at speed 30 gives ceil(3) = 3 steps.
        updateSteps = (int)Mathf.Ceil(Time.deltaTime * 6 * speed);

        float deltaTime = (Time.deltaTime / updateSteps);

        Vector2 initialPosition = Position;
        
        base.Update();

        // The sample count grows with speed: speed 30 gives ceil(3) = 3, so points at 0, 1/3, 2/3
        // and 1 of the move are tested.
        int collisionSteps = (int)System.Math.Ceiling(2 * speed / 20);
                
        List<ZENRITORGameObject> possibleCollisions =  Level.Get.getPossibleCollisions(PreviousPosition, Position);

        for(int i = 0 ; i < collisionSteps + 1; i++)
        {
            Vector2 estimatedPosition = CommonTools.lerp2(initialPosition, position, (float)i/collisionSteps);
            
            foreach(ZENRITORGameObject zenritorGameObject in possibleCollisions)
            {
                if(!CollisionEnabled) continue;
                if(!zenritorGameObject.CollisionEnabled && CollisionEnabled) continue;
                if(!(zenritorGameObject is Enemy)) continue;
        
                bool wasHit = false;            
                // The radius is squared so it can be compared with sqrMagnitude without a square
                // root; the target centre is raised 0.35 in y.
                float maxDistance = (zenritorGameObject.CollisionRadius + 0.1f) * (zenritorGameObject.CollisionRadius + 0.1f);
                Vector2 targetPosition = zenritorGameObject.Position + new Vector2(0,0.35f);
                
                if((targetPosition - estimatedPosition).sqrMagnitude < maxDistance)
                {
                    wasHit = true;
                    
                    // Non-piercing bullets are pulled back to the sample point that hit.
                    if(!(this is SniperRifleBullet))
                    {
                        position = estimatedPosition;
                    }
                }
                
                bool hasAlreadyHitTarget = false;
                
                // A sniper bullet skips damage for enemies already in hitTargetsList but still
                // records them for this frame.
                if(wasHit && this is SniperRifleBullet && hitTargetsList.Contains((zenritorGameObject as Enemy).id))
                {
                    hasAlreadyHitTarget = true;
                }
                
                if(wasHit && !targetsHitThisFrame.Contains(zenritorGameObject))
                {   
                    if(!hasAlreadyHitTarget)
                        onGameObjectCollision(zenritorGameObject, null);
                    
                    targetsHitThisFrame.Add(zenritorGameObject);    
                    
                    if(this is SniperRifleBullet)
                    {
                        hitTargetsList.Add((zenritorGameObject as Enemy).id);
                    }
                }
                
                // Any dead enemy among the candidates adds to the kill counts.
                if(zenritorGameObject is Enemy && (zenritorGameObject as Enemy).IsDead)
                {
                    enemiesKilled++;
                    
                    if(this is ShotgunBullet)
                    {
                        enemiesKilledWithShotgun++;
                    }
                }
            }
        }
        
        targetsHitThisFrame.Clear();
        
        // Eight kills by one sniper bullet meet the sniper achievement.
        if(this is SniperRifleBullet && enemiesKilled >= 8)
        {
            TheGame.achievements[(int)TheGame.AchievementID.sniper].conditionMet = true;
        }
        
        if(enemiesKilledWithShotgun >= 300)
        {
            TheGame.achievements[(int)TheGame.AchievementID.shotgun].conditionMet = true;
        }
    }

    public IWeaponHandler Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    public virtual void shoot(IWeaponHandler player)
    {
        owner = player;
        // Velocity is the shoot direction times speed, plus the shooter's own movement when
        // IncludePlayerMovement is set.
        MovementVector = player.getShootDirection() * speed + (IncludePlayerMovement ? player.MovementVector : Vector2.zero);

        // Raises a too-slow result to half speed: at speed 10, a 2-unit vector is scaled up to 5.
        if(MovementVector.magnitude < speed * 0.5f)
        {
            MovementVector *= speed * 0.5f / MovementVector.magnitude;
        }

        Level.Get.addGameObject(this);
        hitTargetsList.Clear();
    }

    public void LateUpdate()
    {
        // Shifts the transform 150 units along -z after the frame's updates.
        transform.position += new Vector3(0,0,-150);
    }

    public override void onGameObjectCollision(ZENRITORGameObject gameObject, List<Vector2> collisionResults)
    {
        if(!(gameObject is Enemy))
            return;

        Vector2 direction = MovementVector;

        if(direction != Vector2.zero)
        {
            direction.Normalize();
        }

        // The push is the unit movement direction scaled by strikeForce; a zero vector stays zero.
        direction *= strikeForce;

        if(!(this is SniperRifleBullet))
        {
            CollisionEnabled = false;
            // Places the bullet 0.15 short of the target's distance from PreviousPosition along
            // its flight line, then stops it and disables collision.
            Position = PreviousPosition + MovementVector.normalizedSafeCopy() * ((PreviousPosition - gameObject.Position).magnitude - 0.15f);
            MovementVector = new Vector2(0,0);
            removeInNextFrame = true;
        }

        Vector2 position = Position;

        gameObject.getHit(damage, direction.toVector3(), position.toVector3(ZPosition));
    }

    public void explode(float range)
    {
        // The exploded flag limits each bullet to one blast.
        if(!exploded)
        {
            Level.Get.TriggerParticle(Level.Get.rocketExplosion, transform.position + new Vector3(0,0,-150));

            float maxDistance = range * range;

            foreach(Enemy enemy in Level.Get.Enemies)
            {
				if((enemy.Position - Position).sqrMagnitude < maxDistance)
				{
                 	Vector2 direction = enemy.Position - Position;

                 	if(direction != Vector2.zero)
                 	{
                  		direction.Normalize();
                 	}

                 	// Damage and push fall off linearly with distance: with range 4, an enemy 1
                 	// unit away gets ratio 0.75.
                 	float ratio = 1f - (enemy.Position - Position).magnitude / range;
                 	enemy.getHit(damage * ratio, (direction * ratio * strikeForce).toVector3(10), enemy.Position.toVector3(ZPosition));

                 	if(enemy.IsDead)
                  		enemiesKilled++;
				}
            }

            // Eight kills counted by this bullet meet the rocket achievement.
            if(enemiesKilled >= 8)
            {
                TheGame.achievements[(int)TheGame.AchievementID.rocket].conditionMet = true;
            }

            exploded = true;
        }
    }
}
