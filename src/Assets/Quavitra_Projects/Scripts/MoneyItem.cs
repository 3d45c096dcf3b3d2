/*
 * Collectable item that adds a random amount of cash to the store and shows particles and a
 * floating amount.
 */
using UnityEngine;

/*
 * Item recolectable que ofrece dinero.
 */
class MoneyItem : Item
{
	public override void Start()
	{
		base.Start();
		Level.Get.TriggerParticle(Level.Get.moneyShow, transform.position + new Vector3(0,0,1));

	}

	public override void collect(Player player)
	{
		int money = 250;
		// Odds are 17% for 250 and about 41.5% each for 500 and 750.
		if (UnityEngine.Random.value < 0.83f)
		{
			if (UnityEngine.Random.value < 0.5f)
				money = 500;
			else
				money = 750;
		}

		Store.Get.Cash += money;
		Level.Get.levelUI.AddFloatingString("+$" + money, transform.position);
		Level.Get.TriggerParticle(Level.Get.moneyPicked, transform.position + new Vector3(0, 0, 1));
	}
}
