/*
 * A base for moving, collidable game objects. Start registers the object with the level and sets
 * default collision, friction and radius values. construct resets per-use state so pooled objects
 * can be reused. Update ages the object, applies gravity to its vertical speed and then moves it.
 * Subclasses override getHit and onGameObjectCollision to react to hits and contacts.
 */
using YAZP.LevelSystem;
using System.Collections.Generic;

using UnityEngine;
using YAZP;

/// <summary>
/// Class that contains the core of object that can collide with other objects, all weapons,
/// characters and all moving object are inheriting this class
/// 
/// </summary>
public class ZENRITORGameObject : DrawableObject
{
    /// <summary>
    /// Measured in units per second squared; with gravity on, 0.5 s lowers ZMovementVector by 5.
    /// </summary>
    public const float Gravity = 10f;

    private float zMovementVector = 0f;

    public float ZMovementVector { get { return zMovementVector; } set { zMovementVector = value; } }

    protected float collisionRadius = 0f;

    public float CollisionRadius { get { return collisionRadius; } set { collisionRadius = value; } }

    public enum ActionOnLevelCollision { STOP, REMOVE, BOUNCE }

    /// <summary>
    /// The position before the latest movement step, saved at the top of Update.
    /// </summary>
    protected Vector2 previousUpdatePosition;


    private float bounceFactor = 0.3f;

    public float BounceFactor
    {
        get { return bounceFactor; }
        set { bounceFactor = value; }
    }
    private float bounceThreshold = 1f;

    public float BounceThreshold
    {
        get { return bounceThreshold; }
        set { bounceThreshold = value; }
    }


    public Level level;

    private MeshFilter meshFilter;

    private bool markedForRemove;

    protected float friction;

    private bool collisionEnabled;

    /// <summary>
    /// updateMovement reads this field directly, so overriding the virtual MovementVector getter
    /// does not change how the object moves.
    /// </summary>
    protected Vector2 movementVector;

    private float lifeTime;

    private bool isAffectedByGravity;

    /// <summary>
    /// Called on first update frame, used for initializing components - all descendants should use "base.Start()"
    /// </summary>
    public override void Start()
    {
        base.Start();
        // Start runs after the constructor, so it overwrites any CollisionEnabled, collisionRadius
        // or isAffectedByGravity value a constructor set. Subclasses that need other values set
        // them after base.Start(), as WoodenObstacle does with collisionRadius.
        this.CollisionEnabled = true;
        friction = 20f;
        lifeTime = 0f;
        collisionRadius = 0.25f;
        this.isAffectedByGravity = false;
        Level.Get.addGameObject(this);
        meshFilter = GetComponent<MeshFilter>();

    }

    /// <summary>
    /// Called on first constructing bullet
    /// </summary>
    public override void construct()
    {
        this.lifeTime = 0f;
        this.markedForRemove = false;
        this.movementVector = Vector2.zero;
		// CollisionEnabled is not reset here, so subclasses that clear it during use, such as
		// FlamethrowerBullet, must turn it back on in their own construct.
		zMovementVector = 0.0f;

    }

    public bool MarkedForRemove
    {
        get
        {
            return this.markedForRemove;
        }
        set
        {
            this.markedForRemove = value;
        }
    }

    public bool CollisionEnabled
    {
        get
        {
            return this.collisionEnabled;
        }
        set
        {
            this.collisionEnabled = value;
        }
    }

    public virtual Vector2 MovementVector
    {
        get
        {
            return this.movementVector;
        }
        set
        {
            this.movementVector = value;
        }
    }

    /// <summary>
    /// Updates vertical speed by applying gravitational acceleration
    /// </summary>
    /// <param name="time"></param>
    protected void updateGravity(float time)
    {
        if (isAffectedByGravity)
            zMovementVector -= Gravity * time;
    }

    /// <summary>
    /// Updates position according to movement vector
    /// </summary>
    /// <param name="time"></param>
    protected void updateMovement(float time)
    {
        Position += movementVector * time;
        ZPosition += zMovementVector * time;
    }

    public float LifeTime { get { return lifeTime; } set { lifeTime = value; } }

    public override void Update()
    {
        base.Update();
        float time = Time.deltaTime;
        previousUpdatePosition = this.Position;
        lifeTime += time;


        updateGravity(time);
        // Gravity is applied before movement, so the new vertical speed already counts in this
        // frame's step. Starting at z speed 0 with delta 0.1, z speed becomes -1 and z moves by
        // -0.1.
        updateMovement(time);

      }


    public bool IsAffectedByGravity
    {
        get
        {
            return isAffectedByGravity;
        }
        set
        {
            this.isAffectedByGravity = value;
        }
    }

    public ActionOnLevelCollision actionOnLevelCollision;
	
	private bool useMovingPointCollision;
	
	public bool UseMovingPointCollision 
	{
		get
		{
			return useMovingPointCollision;
		}
		
		set
		{
			this.useMovingPointCollision = value;
		}
	}
	/// <summary>
	/// Set true by the flamethrower and rocket bullet constructors.
	/// </summary>
	protected bool useBigCollision;
    public virtual void doCharactersCollision(float time)
    {
        if (!CollisionEnabled)
            return;

    }

    public virtual void onGameObjectCollision(ZENRITORGameObject gameObject, List<Vector2> collisionResults) { }

    public static void loadContent() { }

    public virtual void getHit(float damage, Vector3 hitDirection, Vector3 hitPosition) { }
}
