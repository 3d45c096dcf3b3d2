/*
 * Item that heals the player and shows a floating "h" icon with pickup particles; spawn particles
 * play at Start.
 */
using UnityEngine;

class HealthItem : Item
{

	public HealthItem()
	{
	}

	public override void Start()
	{
		base.Start();
		Level.Get.TriggerParticle(Level.Get.healthShow, this.transform.position + new Vector3(0, 0, 1));
	}

	public override void collect(Player player)
	{
		player.heal();
		Level.Get.levelUI.AddFloatingString("h", this.transform.position);
		Level.Get.TriggerParticle(Level.Get.healthPicked, this.transform.position + new Vector3(0, 0, 1));
	}
}
