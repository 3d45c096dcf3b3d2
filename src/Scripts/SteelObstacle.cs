/*
 * Steel obstacle that heal resets to 8 life points and its initial frame while not destroyed,
 * shows a damaged frame once hits leave it weak, and spawns a steel removal particle when
 * destroyed.
 */
using UnityEngine;

public class SteelObstacle : Obstacle
{
	public SteelObstacle()
	{
		addObstacleAnimations();		
	}

	public override void heal() {
		base.heal();

		if(!this.IsDestroyed) {
			lifePoints = 8;
			sprite.frameIndex = sprite.spriteContainer.GetFrameIndex(sprite.initialFrame);
		}
	}

	public override void Start()
	{
		base.Start();
		collisionRadius = 0.35f;
		heal();
	}

	protected override void onDestroyed() {
		base.onDestroyed();
		Level.Get.TriggerParticle(Level.Get.boxSteelRemove, this.transform.position + new Vector3(0, 0, 1) );
	}

	public override void getHit (float damage, Vector3 hitDirection, Vector3 hitPosition)
	{
		base.getHit (damage, hitDirection, hitPosition);
		// The threshold is 8/3, one third of the 8 points heal sets; for example, 8 minus 6 damage
		// leaves 2, which shows the damaged frame.
		if (this.lifePoints < 2.6666666666666665f) {
			sprite.frameIndex = sprite.spriteContainer.GetFrameIndex("SteelBaricadeDmg");
		}
	}
}
