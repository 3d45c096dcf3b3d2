/*
 * Pickup affected by gravity that the player collects by coming within one unit, or automatically
 * once NightMode's enemiesDeadTime passes 3.5. Subclasses supply the effect in collect.
 */
using UnityEngine;

public class Item : ZENRITORGameObject
{
    public bool collected;
    private float removeAfter;
    private float scale;

    public Item()
    {
        this.IsAffectedByGravity = true;
        this.actionOnLevelCollision = ActionOnLevelCollision.STOP;
        removeAfter = 15;
        scale = 0.01f;
    }

    public float RemoveAfter
    {
        get
        {
            return removeAfter;
        }
        set
        {
            removeAfter = value;
        }
    }

    public static void loadContent()
    {
    }

    public override void Update()
    {
        if (Level.Get.isPaused)
            return;
			
		base.Update();
		
		float dt = Time.deltaTime;
		Player player = Level.Get.Player;
		
		if (!collected)
		{
			if (!player.IsDead)
			{
				if (Vector2.Distance(player.Position, Position) < 1 || NightMode.Get.enemiesDeadTime > 3.5f)
				{
                    collect(player);
					collected = true;
				}
			}
		}
		else
		{
		}
		
		if (!collected)
		{
			
			// Held at full size until collected. After that, scale drops by 3 per second, so the
			// item fades out in about a third of a second and is removed at zero.
			scale = 1f;
		}
		else
		{
			
			scale -= dt * 3;
			 
			
			Transparency = scale;
			
		}
		
		if (scale <= 0)
		{
			MarkedForRemove = true;
		}
		
		if (LifeTime > removeAfter)
		{
			MarkedForRemove = true;
		}
		// After 11 seconds the sprite blinks, hidden while the fractional second is below 0.38,
		// until removal at RemoveAfter (15 by default).
		if (LifeTime > 11f && (LifeTime % 1) < 0.38f)
		{
			
			animatingSprite.visible = false;
		}
		else
		{
			animatingSprite.visible = true;
		}
		
	}

    public virtual void collect(Player player)
    {
    }
}
