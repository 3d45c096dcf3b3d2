using System;
using UnityEngine;

public class Obstacle : ZENRITORGameObject {
	public float lifePoints;

	private bool isDestroyed;

	public Obstacle() {
		this.CollisionEnabled = true;
		this.CollisionRadius = 0.35f;
		this.lifePoints = 1f;
		this.isDestroyed = false;
	}

	public bool IsDestroyed {
		get { return this.isDestroyed; }
		set { this.isDestroyed = value; }
	}

	protected void addObstacleAnimations() {
	}

	/// <summary>
	/// Registers the obstacle with the level's object list, collision grid and obstacle list;
	/// getHit undoes all three registrations when life runs out.
	/// </summary>
	public void addToLevel() {
		Level.Get.addGameObject(this);
		Level.Get.addToCollisionGrid(this, this.Position.floor());
		Level.Get.Obstacles.Add(this);
	}

	protected virtual void onDestroyed() {
	}

	public override void getHit(float damage, Vector3 hitDirection, Vector3 hitPosition) {
		base.getHit(damage, hitDirection, hitPosition);
		// Without this guard, a hit after destruction would repeat the list removals and the
		// Destroy call.
		if (!this.isDestroyed) {
			this.lifePoints -= damage;
			// With the default 1 life point, two hits of 0.4 leave 0.2; a third hit takes it to
			// -0.2 and destroys the obstacle.
			if (this.lifePoints <= 0f) {
				Level.Get.Obstacles.Remove(this);
				Level.Get.removeFromCollisionGrid(this, this.position);
				Level.Get.GameObjects.Remove(this);
				this.CollisionEnabled = false;
				this.isDestroyed = true;
				// Subclass hook that runs after the obstacle is out of the level lists and before
				// its GameObject is destroyed.
				this.onDestroyed();
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	/// <summary>
	/// Sets life back to exactly 1 rather than adding to it, whatever damage was taken.
	/// </summary>
	public virtual void heal() {
		this.lifePoints = 1f;
	}
}
