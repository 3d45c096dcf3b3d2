/*
 * Drives a single enemy. Each frame, unless paused, it smooths its speed and retargets every one
 * to two seconds. It steers toward the target while weighing nearby enemies, and attacks within
 * 0.71 units, with damage landing 0.4 s after each attack starts. die plays effects, awards score
 * and cash while the player lives, may drop an item, and arms the exploding type, whose blast is
 * resolved in the next Update. The static lists are scratch buffers shared by every enemy and
 * cleared before each use.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Enemy : Character {
	
	public enum EnemyType {
		Default,
		Soldier,
		Exploding,
		Tutorial
	};
	
	/// <summary>
	/// Target speed is baseSpeed plus extraSpeed, a temporary 1.5 burst granted when retargeting.
	/// </summary>
	public float baseSpeed, extraSpeed;
	private float speed = 1f;
	
	private float extraSpeedTimeLeft;

	private int syz;
	
	private ZENRITORGameObject target;
	private Vector2 flankingPosition;
		
	/// <summary>
	/// Seconds until findTarget runs again; it is reset to a random 1–2 s.
	/// </summary>
	private float timeLeftForTargetUpdate;
	public float timeLeftForNextAttack;
	/// <summary>
	/// Seconds since the current attack started. Damage lands once this passes 0.4 while
	/// wasDamageDealt is still false.
	/// </summary>
	private float attackTime;
    private bool wasDamageDealt;
	
	private bool diedThisFrame;
	
	
	/// <summary>
	/// Steering is recomputed only when this drops below zero, every 0.4–0.5 s; in between, the
	/// stored direction is reused.
	/// </summary>
	private float movementDirectionChoiceCooldown;
	
	
	private bool goingLeft;
	
	public Enemy() : this(EnemyType.Default) {
	}
	
	public Enemy(EnemyType enemyType) {
		type = enemyType;
		randomizeMovementVector();
		BaseSpeed = 1;
		speed = 1;
	}
	
	
	private bool fadeMeOut;
	public bool FadeMeOut {
	    get {
	        return fadeMeOut;
	    }
	    set {
	        fadeMeOut = value;
	    }
	}
	
	private float deadTime;
	private float isTorsoDownTime;
	
	private Player player;
	private Vector3 lastHitPosition;
	private Vector3 lastHitStrikeForce;
	private float wasHitTime;
	
	public float damage;
	public float baseExtraSpeedChance;
	public float BaseExtraSpeedChance {
		get { 
			return baseExtraSpeedChance;
		}
		set {
			baseExtraSpeedChance = value;
		}
	}
	public float BaseSpeed {
		get { 
			return baseSpeed;
		}
		set {
			baseSpeed = value;
		}
	}
	public float Damage {
		get {
			return damage;
		}
		set {
			damage = value;
		}
	}
	
	private bool diedAtNight;
	private Vector2 dyingMovementVector;
	
	
	
	public override void Start() {
		base.Start();
		construct();		
		Transparency = 1;
	}
	
	/// <summary>
	/// Resets per-life state and takes a fresh id from the shared counter. wasHitTime starts at
	/// infinity so that movement is not slowed until the first hit.
	/// </summary>
	public override void construct() {
		base.construct();
		id = Enemy.idCounter;
		Enemy.idCounter++;
		lifePoints = MaxLifePoints;
		deadTime = 0;
		wasDamageDealt = true;
		attackTime = 0;
		timeLeftForNextAttack = 0;
		wasDamageDealt = false;
		deadTime = 0;
		target = null;
		wasHitTime = float.PositiveInfinity;
		isTorsoDownTime = 0;
	}
	
	public static void loadContent() {
		
	}
	
	protected void randomizeMovementVector() {
	}
	
	private bool wasJustKilled = false;
	
	public override void Update() {
		if (Level.Get.isPaused) {
			return;
		}
		base.Update();
		lastParticleTime -= Time.deltaTime;
		// The blast runs on the first Update after die sets wasJustKilled. Candidates are gathered
		// around four diagonal points one unit away and de-duplicated. Only those within 1.5 units
		// (squared distance below 2.25) are hit: enemies take ten times this enemy's damage, and
		// the player takes three times.
		if (type == EnemyType.Exploding) {
			if (wasJustKilled) {
				damagedItems.Clear();
				AddDamagedItems(Level.Get.getPossibleCollisions(Position + new Vector2(-1, -1)));
				AddDamagedItems(Level.Get.getPossibleCollisions(Position + new Vector2(-1, 1)));
				AddDamagedItems(Level.Get.getPossibleCollisions(Position + new Vector2(1, -1)));
				AddDamagedItems(Level.Get.getPossibleCollisions(Position + new Vector2(1, 1)));
				
				foreach (ZENRITORGameObject collidedObject in damagedItems) {
					if ((collidedObject.Position - position).sqrMagnitude < 2.25f) {
						if (collidedObject is Enemy || collidedObject is Player) {
							// Holds whether the victim was already dead; for the player it stays
							// true. So only an exploding enemy killed by this blast sets the
							// explosive achievement.
							bool wasInstaKilled = true;
							if (collidedObject is Enemy) {
								wasInstaKilled = ((Enemy) collidedObject).IsDead;
							}
							collidedObject.getHit(collidedObject is Enemy ?  damage * 10 : damage * 3, Vector3.zero, Vector3.zero);
							if (collidedObject is Enemy && !wasInstaKilled && ((Enemy) collidedObject).IsDead && ((Enemy)collidedObject).type == EnemyType.Exploding) {
								TheGame.achievements[(int)TheGame.AchievementID.explosive].conditionMet = true;
							}
						}
					}
				}
				damagedItems.Clear();
			}	
		}
		
		// Fades from opaque at 0.8 s after death to transparent at 1.3 s; for example, 1.05 s
		// gives 0.5. At zero, the object is deactivated below.
		if (TimeAfterDeath > 0.8f) {
			Transparency = Mathf.Max(0, (1.3f - TimeAfterDeath) / 0.5f);
		}
		float deltaTime = Time.deltaTime;
		wasHitTime += deltaTime;
		wasJustKilled = false;
		
		if (IsDead) {
			if (Transparency == 0) {
				gameObject.active = false;
			}
			deadTime += deltaTime;
			// After six seconds dead, ZPosition is lowered by half a unit per second.
			if (deadTime > 6) {
				ZPosition = ZPosition - deltaTime * 0.5f;
			}
			return;
		}	
				
			
		
		float desiredSpeed =  BaseSpeed + extraSpeed;
		float speedChangingCoef;
		if (desiredSpeed > speed) {
			speedChangingCoef = 3;
		} else {
			speedChangingCoef = 3;
		}
		// Each frame, speed moves a fraction of 3 × frame time toward the desired speed.
		speed = Mathf.Lerp(speed, desiredSpeed, deltaTime * speedChangingCoef);
		
		if (isWalking) {		
			float observedSpeed = (previousUpdatePosition - Position).magnitude / deltaTime;
			if (observedSpeed > speed * deltaTime * 0.1f) {
				// Animation speed follows the measured speed: 3 units per second gives 1 + (3 - 1)
				// × 0.5 = 2.
				animationSpeed = 1 + (observedSpeed - 1) * 0.5f;
			} else {
				animationSpeed = 1f;
			}
		} else {
			animationSpeed = 1f;
		}
		animatingSprite.speed = animationSpeed;
		
		Vector2 movementVector = MovementVector;
	
		if (wasPositionClamped) {
			randomizeMovementVector();
		}
		
		timeLeftForTargetUpdate -= deltaTime;
		
		// Tutorial enemies never retarget. The burst chance is baseExtraSpeedChance times 1 + (1 -
		// enemies alive / NightMode.maxSimultaneousEnemies), and a burst of 4–8 s is granted only
		// when a target was found.
		if (timeLeftForTargetUpdate < 0 && type != EnemyType.Tutorial) {
			timeLeftForTargetUpdate = UnityEngine.Random.value + 1;
			findTarget();
			float extraSpeedChance = baseExtraSpeedChance * (1 + (1 - (Level.Get.Enemies.Count / NightMode.maxSimultaneousEnemies)));
			if (UnityEngine.Random.value < extraSpeedChance && target != null) {
				extraSpeedTimeLeft = 4f + UnityEngine.Random.value * 4f;
				extraSpeed = 1.5f;
			}
		}
	
		extraSpeedTimeLeft -= deltaTime;
		if (extraSpeedTimeLeft <= 0) {
			extraSpeed = 0;
		}
		
		timeLeftForNextAttack -= deltaTime;
		movementDirectionChoiceCooldown -= deltaTime;
		
		if (target != null) {
			// Beyond 0.71 units, the enemy steers toward the target but stands still while the
			// attack cooldown runs. Within that range, it turns to face the target and starts an
			// attack once the cooldown has expired.
			if (Vector2.Distance(Position, target.Position) > 0.71f) {
				chooseMovementDirection(deltaTime);
				if (timeLeftForNextAttack > 0) {
					MovementVector = Vector2.zero;
				}
			} else {
				Rotation = CommonTools.blendToAngle(Rotation, CommonTools.angleFrom(-(target.Position - Position)), deltaTime*9);
				
				if (timeLeftForNextAttack <= 0) {
					// The next attack can start after a random 1–2 s.
					timeLeftForNextAttack = 1f + UnityEngine.Random.value * 1f;
					animationSpeed = 1f;
					animatingSprite.PlayOnce("Attack0" + direction);
					MovementVector = Vector2.zero;
					
					wasDamageDealt = false;
					attackTime = 0;
				}	
			}
			// attackTime keeps growing even if the target moves away, so an attack that has
			// started still lands its damage once.
			attackTime += deltaTime;
			if (!wasDamageDealt && attackTime > 0.4f) {
				wasDamageDealt = true;
				target.getHit(Damage, (target.Position - Position).toVector3(0.7f), target.Position.toVector3(0.7f));
			}
		} else {
			// Without a target, the enemy faces a flanking position if one is set. Otherwise it
			// wanders, picking a new random direction when stopped or barely moving.
			if (flankingPosition  != Vector2.zero) {
				Rotation = CommonTools.blendToAngle(Rotation, CommonTools.angleFrom(-(flankingPosition - Position)),  deltaTime * 9);
			} else {
				if (MovementVector == Vector2.zero) {
					randomizeMovementVector();
				}
				if ((previousUpdatePosition - Position).magnitude < speed * deltaTime * 0.1f) {
					randomizeMovementVector();
				}
			}
		}
		
		if (MovementVector != Vector2.zero) {
			Rotation = CommonTools.blendToAngle(Rotation, CommonTools.angleFrom(-MovementVector), deltaTime * 9);
		}
	}
	
	/// <summary>
	/// Picks the nearest obstacle closer than the player, falling back to the living player. A
	/// turret in clear line of sight then overrides that choice, nearest first. The living player
	/// overrides again if in clear line and closer than that turret. The player is looked up by
	/// name once and cached.
	/// </summary>
	private void findTarget() {
		if (player == null) {
			player = GameObject.Find("Player").GetComponent<Player>();
		}
		
		ZENRITORGameObject previousTarget = target;
		
		float shortestDistance = (Position - player.Position).sqrMagnitude;
		target = null;
		if (!player.IsDead) {
			target = player;
		}
		
		foreach (Obstacle obstacle in Level.Get.Obstacles) {
			float currentDistance = (Position - obstacle.Position).sqrMagnitude;
			if (currentDistance < shortestDistance) {
				target = obstacle;
				shortestDistance = currentDistance;
			}
		}
		
		float minDist = float.PositiveInfinity;
		foreach (Obstacle obstacle in Level.Get.Obstacles) {
			if (obstacle is Turret) {
				if (!Level.Get.lineContainsObstacles(Position, obstacle.Position) && Vector2.Distance(obstacle.Position, Position) < minDist) {
					target = obstacle;
					minDist = Vector2.Distance(obstacle.Position, Position);
				}	
			}
		}
		
		if (!player.IsDead && !Level.Get.lineContainsObstacles(Position, player.Position) && Vector2.Distance(player.Position, Position) < minDist) {
			target = player;
		}
		
		// On a change of target, any pending hit is cancelled and the cooldown cleared, so an
		// attack on the new target can start at once.
		if (target != previousTarget) {
			wasDamageDealt = true;
			timeLeftForNextAttack = 0;
		}
	}
	
	public override void animate() {
		base.animate();
		
		// Lets an attack animation play to its end; otherwise falls back to idle or walk
		// animations.
		if (!animatingSprite.isPlaying || !animatingSprite.animationFrameset.StartsWith("Attack")) {
			SetIdleOrMoveAnimations();
		}
	}
	
	public override void die() {
		dyingMovementVector = MovementVector;
		if (type == EnemyType.Tutorial) {
			TutorialMode.Get.diedSoldiersCount++;
		}
		base.die();
		
		animatingSprite.PlayOnce("Dead0" + direction);

		animationSpeed = 1;
		animatingSprite.speed = 1;
		
		// Random.Range with int bounds excludes the upper bound, so one of three death effects is
		// picked. Exploding enemies always use the acid effect, spawned 50 units up instead of 25.
		int particleType = UnityEngine.Random.Range(0, 3);
		ParticleSystem currentEmitter;
		
		if (particleType == 0) {
			currentEmitter = Level.Get.zombieDead01;
		} else if (particleType == 1) {
			currentEmitter = Level.Get.zombieDead02;
		} else {
			currentEmitter = Level.Get.zombieDead03;
		}
		if (type == EnemyType.Exploding) {
			currentEmitter = Level.Get.zombieAcidDead;
		}
		Level.Get.TriggerParticle(currentEmitter, transform.position + new Vector3(0, (type == EnemyType.Exploding ? 50 : 25), -5));
		
		// Kills and score count only while the player lives: 1000 for default, 3000 for exploding,
		// 5000 for soldier. Every type except tutorial also gives 100 cash.
		if (!Level.Get.Player.IsDead) {
		    Store.Get.Killed++;
    		if (type == EnemyType.Default) {
    			Store.Get.Score += 1000;
    		} else if (type == Enemy.EnemyType.Exploding) {
    			Store.Get.Score += 3000;
    		} else if (type == Enemy.EnemyType.Soldier) {
    			Store.Get.Score += 5000;
    		}
			if (type != EnemyType.Tutorial) {
    			Store.Get.Cash += 100;
			}
		    TheGame.submitStatistic("Highest score", Store.Get.Score);
		}
		wasJustKilled = true;
		// Drop chance is 5 / TotalEnemiesToRelease + 0.2, so a night with 25 enemies gives 0.4.
		// Tutorial enemies never drop.
		if (UnityEngine.Random.value < 5f / NightMode.Get.TotalEnemiesToRelease + 0.2f && type != EnemyType.Tutorial) {
			dropItem();
		}
	}
	
	private void AddDamagedItems(List<ZENRITORGameObject> items) {
		foreach (ZENRITORGameObject gameObject in items) {
			if (!damagedItems.Contains(gameObject)) {
				damagedItems.Add(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Rolls one value. Below 0.4 gives a money item. From 0.4 to 0.8, it gives an ammo item half
	/// the time if a purchased weapon other than the pistol exists, otherwise nothing. From 0.8 up,
	/// it gives a health item if none lies in the level and the player's health bar is at most 0.8,
	/// otherwise money. The item spawns 0.1 below the enemy.
	/// </summary>
	private void dropItem() {
		bool shouldDropItemFriendly = true;
		foreach (ZENRITORGameObject gameObject in Level.Get.GameObjects) {
			if (gameObject is HealthItem) {
				shouldDropItemFriendly = false;
			}
		}
		if (Level.Get.Player.HealthBarValue > 0.8f) {
			shouldDropItemFriendly = false;
		}
		
		Item item;
		float randomValue = UnityEngine.Random.value;
		if (randomValue < 0.4f) {
			item = ((GameObject)(UnityEngine.Object.Instantiate(Level.LoadResource("Prefabs/MoneyItem")))).GetComponent<MoneyItem>();
		} else if (randomValue < 0.8f) {
			if (UnityEngine.Random.value < 0.5f) {
				bool hasWeaponsAbleToCarry = false;
				foreach (Store.StoreItem storeItem in Store.Get.Items) {
					if (storeItem.itemType == Store.StoreItem.ItemType.Weapon) {
						if (storeItem.id != Weapon.Pistol && storeItem.wasPurchased) {
							hasWeaponsAbleToCarry = true;
						}
					}
				}
				if (hasWeaponsAbleToCarry) {
					item = ((GameObject)(UnityEngine.Object.Instantiate(Level.LoadResource("Prefabs/AmmoItem")))).GetComponent<AmmoItem>();
				} else {
					return;
				}
			} else {
				return;
			}
		} else if (shouldDropItemFriendly) {
			item = ((GameObject)(UnityEngine.Object.Instantiate(Level.LoadResource("Prefabs/HealthItem")))).GetComponent<HealthItem>();
		} else {
			item = ((GameObject)(UnityEngine.Object.Instantiate(Level.LoadResource("Prefabs/MoneyItem")))).GetComponent<MoneyItem>();
		}
		item.InitializeComponents();
		item.construct();
		item.Position = Position + new Vector2(0, -0.1f);
		Level.Get.addGameObject(item);
	}
	
	public override void getHit(float damage, Vector3 strikeForce, Vector3 position) {
		lastHitStrikeForce = strikeForce;
		lastHitPosition = position;
		// Resetting this halves movement speed in chooseMovementDirection, recovering to full
		// speed over 0.5 s.
		wasHitTime = 0;
		ParticleSystem emitter;
		int emitterType = UnityEngine.Random.Range(0, 3);
		
		if (emitterType == 0) {
			emitter = Level.Get.zombieHit01;
		} else if (emitterType == 1) {
			emitter = Level.Get.zombieHit02;
		} else {
			emitter = Level.Get.zombieHit03;
		}
		if (type == EnemyType.Exploding) {
			emitter = Level.Get.zombieAcidHit;
		}
		Level.Get.TriggerParticle(emitter, transform.position + new Vector3(0 + UnityEngine.Random.Range(-10, 10), 25 + UnityEngine.Random.Range(-10, 10), -5));
		
		if (type != EnemyType.Exploding) {
			// Blood is limited to one burst per 0.33 s per enemy through lastParticleTime, which
			// Update counts down.
			if (lastParticleTime < 0) {
				lastParticleTime = 0.33f;
				emitterType = UnityEngine.Random.Range(0, 2);
				ParticleSystem bloodParticle;
		
				if (emitterType == 0) {
					bloodParticle = Level.Get.blood01;
				} else {
					bloodParticle = Level.Get.blood02;
				}
				Level.Get.TriggerParticle(bloodParticle, transform.position + new Vector3(0, 0, 1));
				
			}
		}
		
		// The sound timer is static, so hits on all enemies share one 0.2 s gap. Volume falls
		// linearly to zero at 7 units from the player: at 3.5 units it is 0.8 × 0.5 = 0.4.
		if (damage > 0f && lastEnemyHitSoundTime > 0.2f) {
			float dst = Mathf.Clamp01(1 - (Position - Level.Get.Player.Position).magnitude / 7);
			SoundManager.Get.playSingleSound(Level.Get.hitSound, 0.8f * dst);
			lastEnemyHitSoundTime = 0;
		}
		base.getHit(damage, strikeForce, position);	
	}
	
	
	private Vector2 targetMovementDirection;
	public int id;
	static int idCounter;
	
	private void chooseMovementDirection(float time) {
		Vector2 movementDirection;
		
		if (movementDirectionChoiceCooldown < 0) {
			movementDirectionChoiceCooldown = 0.4f + UnityEngine.Random.value * 0.1f;
			
			Vector2 ahead = (target.Position - Position).normalizedSafeCopy();

			Vector2 center = Vector2.zero;
			neighbors.Clear();
			neighborsDistances.Clear();
			
			// Neighbours are other enemies within 10 units, with each distance stored at the same
			// index.
			foreach (Enemy enemy in Level.Get.Enemies) {
				if ((enemy.Position - Position).sqrMagnitude < 10 * 10 && enemy != this) {
					neighbors.Add(enemy);
					if (neighborsDistances.Count < 200) {
						neighborsDistances.Add((enemy.Position - Position).magnitude);
					}
				}
			}
			
			foreach (Enemy neighbor in neighbors) {
				center += neighbor.Position;
			}
			center /= neighbors.Count;
			
			Vector2 neighborMomentum = Vector2.zero;
			Vector2 avoid = Vector2.zero;
			Vector2 push = Vector2.zero;
			
			int pushCount = 0;
			float pushWeight = 0;
			for (int i = 0; i < neighbors.Count; i++) {
				Enemy neighbor = neighbors[i];
				
				// Weight falls from 1 at zero distance to 0 at 10 units; for example, it is 0.5 at
				// 5 units.
				float weight = 1f - neighborsDistances[i] * 0.1f;
				
				neighborMomentum += neighbor.MovementVector * weight;
				
				float avoidForce = 0.5f;

				
				if (neighbor.wasHitTime < 2) {
					push += (Position - neighbor.Position) * weight * (1 - neighbor.wasHitTime * avoidForce);
					pushCount += 1;
					pushWeight += weight;
				}
			}		
			
			if (neighbors.Count > 0) {
				if (pushCount > 0) {
					push = (push / pushCount).normalizedSafeCopy();
				}
			}
		
			Vector2 centerToResult = Vector2.zero;
			
			
			// With more than five neighbours, a side-step direction is derived. The offset from
			// the neighbours' centre is reflected using a normal built from the centre-to-target
			// vector, then negated.
			if (neighbors.Count > 5) {
				Vector2 centerToCurrent = Position - center;
				Vector2 perpendicularToCenterToCurrent = (target.Position - center).perpendicular().normalizedSafeCopy();
				centerToResult = -Vector3.Reflect(centerToCurrent.toVector3(), perpendicularToCenterToCurrent.toVector3()).toVector2().normalizedSafeCopy();
			}
			
			// Cohesion grows with crowd size and with distance to the target. Ten neighbours at 5
			// units give min(3, 1.2) - 0.5 = 0.7, so the target direction, weighted 3, still
			// dominates.
			float cohesionStrength = Math.Max(0, Math.Min(3, (neighbors.Count - 4) * 0.2f) - (1 - Vector2.Distance(target.Position, Position) * 0.1f));
			movementDirection = (3 * ahead + cohesionStrength * centerToResult).normalizedSafeCopy();
			targetMovementDirection = movementDirection;
		} else {
			movementDirection = targetMovementDirection;
		}
		
		// The heading turns toward the chosen direction at 5 × frame time. Its length is speed
		// times 0.5 + 0.5 × min(2 × wasHitTime, 1), for example 0.75 of speed at 0.25 s after a
		// hit.
		float angle = CommonTools.blendToAngle(CommonTools.angleFrom(MovementVector), CommonTools.angleFrom(movementDirection), time * 5);
		MovementVector = (Vector2) (Quaternion.AngleAxis(angle * Mathf.Rad2Deg, new Vector3(0, 0, -1)) * (Vector3)new Vector2(1, 0) * speed * (0.5f + 0.5f * Mathf.Min(wasHitTime * 2, 1)));
	}
	
	/// <summary>
	/// Shared by all enemies; each use clears them first, and clear empties neighbors.
	/// </summary>
	private static List<ZENRITORGameObject> damagedItems = new List<ZENRITORGameObject>();
	private static List<Enemy> neighbors = new List<Enemy>();
	private static List<float> neighborsDistances = new List<float>();
	public EnemyType type;
	
	public static float lastEnemyHitSoundTime;
	public float lastParticleTime;
	
	public static void clear() {
		neighbors.Clear();
	}
}
