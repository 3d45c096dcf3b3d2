using YAZP.LevelSystem;
using System.Collections.Generic;
using System;
using UnityEngine;

using YAZP;

/// <summary>
/// Rocket launcher bullet, this bullet accelerates and explodes when target 
/// was hited.
/// </summary>
public class RocketLauncherBullet : Bullet
{
    private const float range = 2.7f;

    /// <summary>
    /// Constructor, class properties
    /// </summary>
    public RocketLauncherBullet()
        : base()
    {
        this.speed = 25f * Bullet.SpeedFactor;
        this.strikeForce = 14f;
        this.damage = 2.5f;
		useBigCollision = true;
        this.RemoveOnHit = true;
    }

    /// <summary>
    /// Do accelerating until target is hit
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (!targetHit)
        {
            Vector2 direction = this.MovementVector;
            direction.Normalize();
            this.MovementVector+=20f*Time.deltaTime*direction;
        }

      
    }

    /// <summary>
    /// Explode if bullet hits target, play level sound
    /// also spawn particle effect (inherited from Bullet.Remove())
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="collisionResults"></param>
    public override void onGameObjectCollision(ZENRITORGameObject gameObject, List<Vector2> collisionResults)
    {
        if (gameObject is Enemy)
        {
            removeInNextFrame = true;
            targetHit = true;
            explode(range);
            SoundManager.Get.playSingleSound(Level.Get.rocketExplosionSound);
        }
    }
}
