/*
 * Keeps the money, score, kill count and stock of every buyable weapon, barricade and turret in
 * one shared object that Get creates on first use. Items are looked up by id together with type,
 * because an id is only unique within its type. Buying goes through getItemPrice, canBuyItem and
 * buyItem by list index, with a flag choosing the item itself or one ammo clip. randomizeSales
 * sets the sale flags that getItemPrice halves, and the pistol starts owned and stocked so it
 * never needs buying.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * The player's money and stock: one store for the whole run.
 */
public class Store {
	
	/// <summary>
	/// Prices are multiplied by this and then truncated: a 75 shotgun clip on sale costs (int)37.5
	/// = 37.
	/// </summary>
	private const float SaleDiscount = 0.5f;
	/// <summary>
	/// Counts picks, not distinct items: the same item drawn twice still uses two of the three.
	/// </summary>
	private const int SalesPerDay = 3;
	
	private static Store instance;
	
	/// <summary>
	/// Kept as a float and compared directly with the int prices in canBuyItem.
	/// </summary>
	public float Cash;
	public int Score;
	public int Killed;
	public int CashSpent;
	
	/// <summary>
	/// Positions in this list are the index arguments of addItem, removeItem, getItemPrice,
	/// canBuyItem and buyItem, so the constructor's order fixes them.
	/// </summary>
	public List<StoreItem> items = new List<StoreItem>();
	
	/// <summary>
	/// One catalogue entry. available counts copies held and availableAmmo counts clips; a price of
	/// 0 marks the free item.
	/// </summary>
	public class StoreItem {
		
		public enum ItemType {
			Weapon,
			Obstacle,
			Turret
		}
		
		public string name;
		public ItemType itemType;
		public int id;
		public int price;
		public int available;
		public bool isSale;
		public int ammoPrice;
		public int availableAmmo;
		public bool isAmmoSale;
		/// <summary>
		/// Set only by buying the item itself, never by buying ammo. It gates ammo purchases and
		/// the HasBought properties.
		/// </summary>
		public bool wasPurchased;
		public bool notInTrial;
		
		public StoreItem(string name, ItemType itemType, int id, int price, int ammoPrice) {
			this.name = name;
			this.itemType = itemType;
			this.id = id;
			this.price = price;
			this.ammoPrice = ammoPrice;
		}
	}
	
	public Store() {
		items.Add(new StoreItem("Steel barricade", StoreItem.ItemType.Obstacle, 0, 600, 0));
		items.Add(new StoreItem("Wooden barricade", StoreItem.ItemType.Obstacle, 1, 300, 0));
		items.Add(new StoreItem("Turret", StoreItem.ItemType.Turret, 2, 1000, 0));
		items.Add(new StoreItem("Pistol", StoreItem.ItemType.Weapon, Weapon.Pistol, 0, 0));
		items.Add(new StoreItem("Uzi", StoreItem.ItemType.Weapon, Weapon.Uzi, 1000, 50));
		items.Add(new StoreItem("Shotgun", StoreItem.ItemType.Weapon, Weapon.Shotgun, 1500, 75));
		items.Add(new StoreItem("Flamethrower", StoreItem.ItemType.Weapon, Weapon.Flamethrower, 2500, 100));
		items.Add(new StoreItem("Machine gun", StoreItem.ItemType.Weapon, Weapon.Minigun, 3000, 100));
		items.Add(new StoreItem("Sniper rifle", StoreItem.ItemType.Weapon, Weapon.SniperRifle, 4000, 150));
		items.Add(new StoreItem("Rocket launcher", StoreItem.ItemType.Weapon, Weapon.RocketLauncher, 5000, 200));
		items.Add(new StoreItem("Tesla coil", StoreItem.ItemType.Weapon, Weapon.TeslaCoil, 6000, 250));
		items.Add(new StoreItem("Laser", StoreItem.ItemType.Weapon, Weapon.Laser, 8000, 300));
		
		// The pistol is looked up after the list is built. Its stock of 99 makes canBuyItem refuse
		// it as an item.
		StoreItem pistol = findItem(Weapon.Pistol, StoreItem.ItemType.Weapon);
		pistol.available = 99;
		pistol.availableAmmo = 99999999;
		pistol.wasPurchased = true;
	}
	
	public static Store Get {
		get {
			if (instance == null) {
				instance = new Store();
			}
			return instance;
		}
	}
	
	public List<StoreItem> Items {
		get {
			return items;
		}
	}
	
	public int findItemIndex(int id, StoreItem.ItemType type) {
		// Gives -1 when nothing matches; otherwise the first match.
		return items.FindIndex(item => item.id == id && item.itemType == type);
	}
	
	public StoreItem findItem(int id, StoreItem.ItemType type) {
		int index = findItemIndex(id, type);
		return index < 0 ? null : items[index];
	}
	
	// One item, or one ammo clip, into stock
	public void addItem(int index, bool ammo) {
		if (ammo) {
			items[index].availableAmmo++;
		} else {
			items[index].available++;
		}
	}
	
	// One item, or one ammo clip, out of stock; a count at 0 stays at 0
	public void removeItem(int index, bool ammo) {
		if (ammo && items[index].availableAmmo > 0) {
			items[index].availableAmmo--;
		} else if (!ammo && items[index].available > 0) {
			items[index].available--;
		}
	}
	
	/// <summary>
	/// Example: the Uzi costs 1000, or 500 with isSale. Its clip stays at 50 unless isAmmoSale is
	/// also set, because each price has its own flag.
	/// </summary>
	public int getItemPrice(int index, bool ammo) {
		StoreItem item = items[index];
		int price = ammo ? item.ammoPrice : item.price;
		if (ammo ? item.isAmmoSale : item.isSale) {
			price = (int)(price * SaleDiscount);
		}
		return price;
	}
	
	/// <summary>
	/// Checks cash first; a price equal to Cash passes because the test is strictly greater. Ammo
	/// is sold only for a weapon already bought. An item is refused only when it is a weapon
	/// already held, so barricades and turrets can be bought any number of times.
	/// </summary>
	public bool canBuyItem(int index, bool ammo) {
		StoreItem item = items[index];
		if (getItemPrice(index, ammo) > Cash) {
			return false;
		}
		if (ammo) {
			return item.itemType == StoreItem.ItemType.Weapon && item.wasPurchased;
		}
		return !(item.itemType == StoreItem.ItemType.Weapon && item.available > 0);
	}
	
	/// <summary>
	/// Charges without testing cash, so callers check canBuyItem first.
	/// </summary>
	public void buyItem(int index, bool ammo) {
		int price = getItemPrice(index, ammo);
		Cash -= price;
		CashSpent += price;
		addItem(index, ammo);
		if (!ammo) {
			items[index].wasPurchased = true;
		}
	}
	
	// After each night: the last day's sales end, a few items or their ammo go on sale
	public void randomizeSales() {
		foreach (StoreItem item in items) {
			item.isSale = false;
			item.isAmmoSale = false;
		}
		// sales only advances when a sale is placed, so free items (price 0) are drawn again
		// without counting.
		for (int sales = 0; sales < SalesPerDay; ) {
			StoreItem item = items[Random.Range(0, items.Count)];
			if (item.price == 0) {
				continue;
			}
			// Only weapons can get an ammo sale, with a 50% chance. Barricades and turrets always
			// get an item sale.
			if (item.itemType == StoreItem.ItemType.Weapon && Random.value < 0.5f) {
				item.isAmmoSale = true;
			} else {
				item.isSale = true;
			}
			sales++;
		}
	}
	
	public bool HasBoughtOtherWeapon {
		get {
			// The pistol is left out because it starts with wasPurchased set.
			return items.Exists(item => item.itemType == StoreItem.ItemType.Weapon && item.id != Weapon.Pistol && item.wasPurchased);
		}
	}
	
	public bool HasBoughtBarricade {
		get {
			return items.Exists(item => item.itemType == StoreItem.ItemType.Obstacle && item.wasPurchased);
		}
	}
	
	public bool HasBoughtTurret {
		get {
			return items.Exists(item => item.itemType == StoreItem.ItemType.Turret && item.wasPurchased);
		}
	}
}
