/*
 * A short-range arc weapon. Each accepted shoot call spends 0.02 ammo. It locks onto the nearest
 * living enemy within 4 units of the muzzle whose direction is within 30 degrees of the reference
 * aim angle, and damages it by 5 times the frame delta. It then draws a jagged beam of four sprite
 * segments toward that enemy, or toward the default end point when none qualifies. Update hides
 * every segment when no shot happened since its last run, then clears isFiring, so the beam lasts
 * only while shoot keeps being called.
 */
using YAZP.LevelSystem;
using System.Collections.Generic;
using UnityEngine;
using System;
using YAZP;

/// <summary>
/// Tesla coil weapon, emits a electricity beam catching target and dealing  damage
/// </summary>
public class TeslaCoil : ShootingWeapon
{
    private const int numRayPoints = 5;
    private List<OTSprite> rayParts = new List<OTSprite>();
    /// <summary>
    /// Holds the muzzle point and four points toward the target; each consecutive pair defines one
    /// drawn segment.
    /// </summary>
    private Vector2[] rayPoints = new Vector2[numRayPoints];
	
	private bool isFiring = false;
    private bool wasFiring = false;
    private float deltaTime;

    /// <summary>
    /// Constructor, including weapon properties
    /// </summary>
    public TeslaCoil()
        : base()
    {
        this.ammoPerShoot = 0.02f;
        // With zero cooldown, shoot fires on every call while ammo remains.
        this.cooldownTime = 0f;
        this.reloadTime = 2.7f;
        this.effectiveRange = 4f;
        this.IsShootSoundContinuous = true;
        this.id = Weapon.TeslaCoil;
    }
	
	/// <summary>
    /// Called every graphics frame
    /// </summary>
    public override void Update()
    {
        deltaTime = Time.deltaTime;
        base.Update();
		if(isFiring == false)
        {
            foreach (OTSprite part in rayParts)
            {
                    part.gameObject.active = false;
            }
        }

		isFiring = false;
    }
    /// <summary>
    /// Called on first update frame, Used for initializing components
    /// </summary>
	public override void Start()
    {
        base.Start();

        for (int i = 0; i < numRayPoints; i++)
        {
            OTSprite beam = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/TeslaBeam"))).GetComponent<OTSprite>();
            rayParts.Add(beam);
            beam.gameObject.active = false;
        }
        this.shootSound = Level.Get.teslaShoot;
    }

    /// <summary>
    /// Called instead of Update in weapon is inactive
    /// </summary>
    public override void setInactive()
    {
        base.setInactive();
        foreach (OTSprite part in rayParts)
        {
            part.gameObject.active = false;
        }
    }
	
	public override void shoot()
    {
        if (ammoLeft > 0 && cooldown <= 0)
        {
			createShootFlash(Vector3.zero);
			this.isFiring = true;
			
            ammoLeft -= ammoPerShoot;
            cooldown = cooldownTime;
			
			float length = 4;
			
			playShootSound();
			
			Vector2 target = this.Position + getOutPosition().toVector2() + Owner.getShootDirection() * length;
			float minLength = length;
			Enemy targ = null;
			// Candidates come from the level's collision query between the weapon position and the
			// default end point. They are then filtered by distance from the muzzle and by angle.
			List<ZENRITORGameObject> cand = Level.Get.getPossibleCollisions(Position, target);
			foreach(ZENRITORGameObject obj in cand)
			{
				if(obj is Enemy == false || (obj as Enemy).IsDead)
					continue;
				float candlen = Vector2.Distance(Position + getOutPosition().toVector2(), obj.Position);
				if(candlen < minLength)
				{ 
					float aimAngle = Owner.getShootAngle() + (float)Math.PI;//i.e. towards owner
					float candAngle = CommonTools.angleFrom(obj.Position - (this.Position + getOutPosition().toVector2()));
					CommonTools.normalizeAngle(ref candAngle);
					CommonTools.normalizeAngle(ref aimAngle);
					// 30 * PI / 180 is about 0.52 radians; a candidate further off the reference
					// angle is skipped even when it is closer.
					if(CommonTools.angleDistance(aimAngle, candAngle) < 30*Mathf.PI/180)
					{
						minLength = candlen;
						target = obj.Position;
						targ = obj as Enemy;
					}
				}
			}
			if(targ != null)
			{
				// The knockback direction points from the target toward the owner plus a random
				// offset. The hit position is shifted by 0.3 times a random vector.
				targ.getHit(5f * deltaTime, (Extensions.normalizedSafeCopy(Owner.Position - targ.Position) + CommonTools.randomHalfVector2())*1, 
					target.toVector3(ZPosition) + CommonTools.randomHalfVector2().toVector3()*0.3f);
			}
			
			
			rayPoints[0] = getOutPosition().toVector2() + this.Position;
			
            for (int i = 1; i < numRayPoints; i++)
            {
                // Point i sits i/4 of the way to the target plus a random offset. For a target 4
                // units away, the base points lie at 1, 2, 3 and 4; the last one is offset too, so
                // the beam ends near the target rather than on it.
                rayPoints[i] = (target - rayPoints[0]) * i / (numRayPoints - 1) + rayPoints[0] + CommonTools.randomHalfVector2() - new Vector2(0f, 0f);
            }

            float rayWidth = UnityEngine.Random.value * 0.75f + 0.25f;

            for (int i = 0; i < numRayPoints - 1; i++)
            {
                // Each segment starts 7% of its length behind its point, so neighbouring segments
                // overlap.
                Vector2 rayStart = rayPoints[i] + (rayPoints[i] - rayPoints[i + 1]) * 0.07f;
                OTSprite ray = this.rayParts[i];
				
				ray.position = DrawableObject.GameToUnity(rayPoints[i]);
				
                ray.rotation = (float)(Math.PI - CommonTools.angleFrom(rayPoints[i + 1] - rayStart)) * 180 / (float) Math.PI;
				ray.size = (new Vector3((rayPoints[i + 1] - rayStart).magnitude, rayWidth*0.25f) * 97).toVector2();
				ray.gameObject.active = true;
            }
        }
    }
}
