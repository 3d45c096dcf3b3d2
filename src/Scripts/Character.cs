/*
 * Base for characters that move on the level grid. Update keeps the character inside the level
 * bounds and pushes it out of overlaps with other characters. It also moves the character's
 * collision-grid entry when it enters a new cell and maps its rotation to a sprite direction. Life
 * points drive die and respawn; once dead, Update only counts the time since death.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : ZENRITORGameObject
{
	protected const float rotationSpeed = 9f;
	private const int numExpectedBlood = 200;
	/// <summary>
	/// A single shared list, so the result of collideWithOtherCharacters is overwritten by the next
	/// call and must be read before calling again.
	/// </summary>
	private static List<ZENRITORGameObject> charactersCollisionResultsList = new List<ZENRITORGameObject>();

	public float lifePoints;
	protected bool isWalking;
	private float rotation;
	public int direction;
	public bool flip;
	/// <summary>
	/// The cell the character is registered in. construct sets it to (-1,-1), so the first live
	/// Update, after clamping to non-negative coordinates, registers a cell.
	/// </summary>
	private Vector2 lastUpdatedGridPosition;
	public float animationSpeed;
	/// <summary>
	/// True when the latest Update had to clamp the position to the level bounds.
	/// </summary>
	protected bool wasPositionClamped;
	private bool isDead;
	private float timeAfterDeath = 0;
	private float maxLifePoints = 1;
	/// <summary>
	/// Starts at 10 and grows by deltaTime on each live Update.
	/// </summary>
	protected float lastHitSoundTime = 10;
	
	public float Rotation
	{
		get {return rotation;}
		set {rotation = value;}		
	}	
	
	public override void Start()
	{
		base.Start();
		
		if(sprite != null)
		{
			// Takes the starting position from the sprite, divided by 100.
			Position = sprite.position/100;
		}
		
		Transparency = 1;
	}
	
	public override void construct ()
	{
		base.construct();
		lastUpdatedGridPosition = new Vector2(-1,-1);
		timeAfterDeath = 0;
	}

	public float MaxLifePoints
    {
        get
        {
            return maxLifePoints;
        }
        set
        {
            maxLifePoints = value;
        }
    }    

	public List<ZENRITORGameObject> collideWithOtherCharacters(List<ZENRITORGameObject> possibleCollisions)
	{
		charactersCollisionResultsList.Clear();
		foreach(ZENRITORGameObject zenritorGameObject in possibleCollisions)
		{
			if(zenritorGameObject != this && zenritorGameObject.CollisionEnabled)
			{
				// Circles overlap when the squared distance is below the squared sum of radii;
				// radii 0.3 and 0.4 overlap below 0.49.
				float distSquare = (zenritorGameObject.Position - Position).sqrMagnitude;
				float radius = collisionRadius + zenritorGameObject.CollisionRadius;
				
				if(distSquare < radius * radius)		
				{
					charactersCollisionResultsList.Add(zenritorGameObject);
				}
			}
		}
		
		return charactersCollisionResultsList;
	}
	
	public void SetIdleOrMoveAnimations()
	{
		// Idle plays only when the character is alive and not moving. Otherwise the walk loop
		// plays while isWalking, and any other case leaves the current animation alone.
		if(MovementVector == Vector2.zero && !IsDead)
		{
			animatingSprite.PlayLoop("Idle0" + direction);
			animatingSprite.flipHorizontal = flip;
		}
		else if(isWalking)
		{
			animatingSprite.PlayLoop("Move0" + direction);
			animatingSprite.flipHorizontal = flip;
		}
	}
	
	protected void checkClampPosition()
	{
		Vector2 position = Position;
		
		// Each axis is clamped separately to the range 0 to Level.Get.Size.
		if(Position.x < 0)
		{
			position.x = 0;
			Position = position;
			wasPositionClamped = true;
		}
		if(Position.y < 0)
		{
			position.y = 0;
			Position = position;
			wasPositionClamped = true;
		}
		if(Position.x > Level.Get.Size.x)
		{
			position.x = Level.Get.Size.x;
			Position = position;
			wasPositionClamped = true;
		}
		if(Position.y > Level.Get.Size.y)
		{
			position.y = Level.Get.Size.y;
			Position = position;
			wasPositionClamped = true;
		}
	}
	
	public static void generateBlood()
	{
	}

	public static void loadContent()
	{
		generateBlood();
	}
	
	/// <summary>
	/// Splits the circle into eighths centred on multiples of π/4 and expects rotation in [0, 2π).
	/// π/2 gives direction 5, 3π/4 gives direction 4 flipped, and 3π/2 gives direction 1, so five
	/// animation rows plus flipping cover eight facings.
	/// </summary>
	public virtual void animate()
	{
		if(rotation >= System.Math.PI * 1.875 || rotation <= System.Math.PI * 0.125)
		{
			direction = 3;
			flip = false;
		}
		else if(rotation >= System.Math.PI * 0.125 && rotation <= System.Math.PI * 0.375)
		{
			direction = 4;
			flip = false;
		}
		else if(rotation >= System.Math.PI * 0.375 && rotation <= System.Math.PI * 0.625)
		{
			direction = 5;
			flip = false;

		}
		else if(rotation >= System.Math.PI * 0.625 && rotation <= System.Math.PI * 0.875)
		{
			direction = 4;
			flip = true;

		}
		else if(rotation >= System.Math.PI * 0.875 && rotation <= System.Math.PI * 1.125)
		{
			direction = 3;
			flip = true;
		}
		else if(rotation >= System.Math.PI * 1.125 && rotation <= System.Math.PI * 1.375)
		{
			direction = 2;
			flip = true;
		}
		else if(rotation >= System.Math.PI * 1.375 && rotation <= System.Math.PI * 1.625)
		{
			direction = 1;
			flip = false;
		}
		else if(rotation >= System.Math.PI * 1.625 && rotation <= System.Math.PI * 1.875)
		{
			direction = 2;
			flip = false;
		}
	}
	
	private void updateCollisions()
	{
		Vector2 newCellPosition = Extensions.floor(Position);
		
		// Grid membership changes only when the floored position enters a new cell.
		if(lastUpdatedGridPosition != newCellPosition)
		{
			Level.Get.removeFromCollisionGrid(this, lastUpdatedGridPosition);
			Level.Get.addToCollisionGrid(this, newCellPosition);
			lastUpdatedGridPosition = newCellPosition;
		}	
	}
	
	public override void Update()
	{	
		Vector2 oldPosition = Position;
		base.Update();
		float deltaTime = Time.deltaTime;
		if(isDead)
		{
			timeAfterDeath += deltaTime;
			return;
		}

		wasPositionClamped = false;
		
		checkClampPosition();
		
		int iterations = 0;
		List<ZENRITORGameObject> result;
		// Runs at most two passes. On the first, the first overlap found pushes the character to
		// just outside that neighbour's radius (+0.001). If it still overlaps on the second pass,
		// it returns to its position from before base.Update.
		do
		{
			iterations++;
			result = collideWithOtherCharacters(Level.Get.getPossibleCollisions(Position));
			if(result.Count > 0)
			{
				if(iterations == 1)
				{
					ZENRITORGameObject character = result[0];
					
					float targetDist = collisionRadius + character.CollisionRadius + 0.001f;
					Vector2 normalizedVector = (Position - character.Position).ensureNotZero().normalizedCopy();
					
					Position = character.Position + normalizedVector * targetDist;
				}
				else
				{
					Position = oldPosition;
				}
			}
		}
		while(result.Count > 0 && iterations < 2);
						
		// Clamped again because the push may have moved it out of bounds.
		checkClampPosition();
		
		updateCollisions();

		isWalking = MovementVector != Vector2.zero;
			
		animate();

		lastHitSoundTime += deltaTime;
	}

	public override void getHit(float damage, Vector3 hitDirection, Vector3 hitPosition)
	{
		if(isDead)
			return;

		lifePoints -= damage;
		
		// A small threshold, so float leftovers near zero still count as dead.
		if(lifePoints <= 0.001f)
		{
			die();
		}
	}

	public float HealthBarValue
	{
		get
		{
			// Fraction of health left; 3 of 4 gives 0.75. maxLifePoints defaults to 1.
			return lifePoints/maxLifePoints;
		}
	}

	public bool IsDead
	{
		get
		{
			return isDead;
		}
		set
		{
			isDead = value;
		}
	}
	
	public virtual void die()
	{
		isDead = true;
		// Dead characters stop colliding and moving, and lifePoints is pinned to 0.
		CollisionEnabled = false;
		timeAfterDeath = 0;
		MovementVector = Vector2.zero;
		animationSpeed = 1;
		
		lifePoints = 0;
	}
	
	public virtual void respawn()
	{
		lifePoints = maxLifePoints;
		CollisionEnabled = true;
		timeAfterDeath = 1;
		isDead = false;
	}
	
	public float TimeAfterDeath
	{
		get {return timeAfterDeath;}
		set {timeAfterDeath = value;}
	}
	
	public void heal()
	{
		lifePoints = maxLifePoints;
	}
}
