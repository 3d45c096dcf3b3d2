/*
 * Implements an ammo pickup. It plays the ammoShow particle when it starts. When collected, it
 * picks one purchased weapon other than the pistol at random and adds two of it through
 * Store.addItem. It then shows a floating "+", the weapon's glyph and "a", and plays the
 * ammoPicked particle.
 */
using UnityEngine;
using System.Collections.Generic;

class AmmoItem : Item
{
	private const int clips = 2;

	public override void Start()
	{
		base.Start();
		Level.Get.TriggerParticle(Level.Get.ammoShow, this.transform.position + new Vector3(0, 0, 1));
	}

	public override void collect(Player player)
	{
		List<Store.StoreItem> weapons = Store.Get.Items.FindAll(item => item.itemType == Store.StoreItem.ItemType.Weapon && item.id != Weapon.Pistol && item.wasPurchased);
		// The integer Random.Range leaves out its upper bound, so each weapon in the list is
		// equally likely.
		Store.StoreItem weapon = weapons[Random.Range(0, weapons.Count)];
		int index = Store.Get.Items.IndexOf(weapon);
		for (int i = 0; i < clips; i++)
		{
			Store.Get.addItem(index, true);
		}

		Level.Get.levelUI.AddFloatingString("+" + letter(weapon.id) + "a", this.transform.position);
		Level.Get.TriggerParticle(Level.Get.ammoPicked, this.transform.position + new Vector3(0, 0, 1));
	}

	// The weapon's glyph in the main font
	private static char letter(int weaponId)
	{
		switch (weaponId)
		{
			case Weapon.Uzi: return 'u';
			case Weapon.Shotgun: return 'o';
			case Weapon.Flamethrower: return 'f';
			case Weapon.Minigun: return 'm';
			case Weapon.SniperRifle: return 's';
			case Weapon.RocketLauncher: return 'r';
			case Weapon.TeslaCoil: return 't';
			// Any id not listed above gives 'l'.
			default: return 'l';
		}
	}
}
