using YAZP.LevelSystem;
using UnityEngine;

using YAZP;

/// <summary>
/// This obstacle cannot be meshed with others
/// </summary>
public class WoodenObstacle : Obstacle
{
    /// <summary>
    /// Constructor, adjust some values
    /// </summary>
    public WoodenObstacle()
        : base()
    {
        this.addObstacleAnimations();
        this.lifePoints = 1.5f;
    }

    /// <summary>
    /// Restore obstacle - called by level editor (e.g. to remove a hole in the wall)
    /// </summary>
    public override void heal()
    {
        base.heal();
        if (!this.IsDestroyed)
        {
            lifePoints = 1.5f;
            this.sprite.frameIndex = this.sprite.spriteContainer.GetFrameIndex(sprite.initialFrame);
        }
    }

    /// <summary>
    /// Called on first update frame, used for initializing components
    /// </summary>
    public override void Start()
    {
        base.Start();
		this.collisionRadius = 0.35f;
    }

    /// <summary>
    /// Called when obstacla is destroyed (has lifePoints less or equal than 0)
    /// </summary>
    protected override void onDestroyed()
    {
        base.onDestroyed();
        Level.Get.TriggerParticle(Level.Get.boxWoodenRemove,
            this.transform.position + new Vector3(0, 0, 1));
    }

    public override void getHit(float damage, Vector3 hitDirection, Vector3 hitPosition)
    {
        base.getHit(damage, hitDirection, hitPosition);
        if (lifePoints < 0.5f)
        {
            this.sprite.frameIndex = this.sprite.spriteContainer.GetFrameIndex("WoodenBaricadeDmg");
        }
    }
}
