/*
 * Exercises the store: prices and sales, the rules for buying, and how holding, firing and
 * mounting weapons move stock. Index and Item look up a weapon's entry by id.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
    private static int Index(int weaponId) { return Store.Get.findItemIndex(weaponId, Store.StoreItem.ItemType.Weapon); }
    private static Store.StoreItem Item(int weaponId) { return Store.Get.Items[Index(weaponId)]; }

    [Fact]
    public void SalesHalveThePriceAndEachDayEndsTheLastDaysSales()
    {
        Play.Start();
        Store store = Store.Get;
        int shotgun = Index(Weapon.Shotgun);
        Assert.Equal(1500, store.getItemPrice(shotgun, false));
        // Shotgun ammo costs 75, and an ammo sale halves it with truncation to 37. A weapon sale
        // halves 1500 to 750.
        Assert.Equal(75, store.getItemPrice(shotgun, true));
        store.Items[shotgun].isAmmoSale = true;
        Assert.Equal(1500, store.getItemPrice(shotgun, false));
        Assert.Equal(37, store.getItemPrice(shotgun, true));
        store.Items[shotgun].isSale = true;
        Assert.Equal(750, store.getItemPrice(shotgun, false));

        foreach (Store.StoreItem item in store.Items) item.isSale = item.isAmmoSale = true;
        for (int day = 0; day < 20; day++)
        {
            // Each day clears every sale and sets one to three new ones, never on the pistol, with
            // ammo sales only on weapons.
            store.randomizeSales();
            int sales = store.Items.Count(i => i.isSale) + store.Items.Count(i => i.isAmmoSale);
            Assert.InRange(sales, 1, 3);
            Assert.False(Item(Weapon.Pistol).isSale || Item(Weapon.Pistol).isAmmoSale);
            Assert.DoesNotContain(store.Items, i => i.isAmmoSale && i.itemType != Store.StoreItem.ItemType.Weapon);
        }
    }

    [Fact]
    public void BuyingNeedsTheCashOneWeaponInStockAndAmmoOnlyForABoughtWeapon()
    {
        Play.Start();
        Store store = Store.Get;
        // A new store holds 99 pistols, already bought, and nothing else.
        Assert.Equal(99, Item(Weapon.Pistol).available);
        Assert.True(Item(Weapon.Pistol).wasPurchased);
        Assert.DoesNotContain(store.Items, i => i.id != Weapon.Pistol && (i.available > 0 || i.wasPurchased));

        int uzi = Index(Weapon.Uzi);
        store.Cash = 999;
        // The uzi costs 1000, so 999 is too little, and its ammo cannot be bought before the
        // weapon.
        Assert.False(store.canBuyItem(uzi, false));
        store.Cash = 1000;
        Assert.False(store.canBuyItem(uzi, true));
        Assert.True(store.canBuyItem(uzi, false));
        store.buyItem(uzi, false);
        Assert.Equal(0, store.Cash);
        Assert.Equal(1000, store.CashSpent);
        Assert.Equal(1, store.Items[uzi].available);
        Assert.True(store.HasBoughtOtherWeapon);

        store.Cash = 5000;
        // With one uzi in stock a second cannot be bought, but its ammo now can; removing it
        // allows a new purchase.
        Assert.False(store.canBuyItem(uzi, false));
        Assert.True(store.canBuyItem(uzi, true));
        store.buyItem(uzi, true);
        Assert.Equal(1, store.Items[uzi].availableAmmo);
        store.removeItem(uzi, false);
        Assert.True(store.canBuyItem(uzi, false));

        Assert.False(store.HasBoughtBarricade || store.HasBoughtTurret);
        store.buyItem(1, false);
        store.buyItem(1, false);
        store.buyItem(2, false);
        Assert.Equal(2, store.Items[1].available);
        Assert.True(store.HasBoughtBarricade && store.HasBoughtTurret);
        // The four purchases since cash was set to 5000 cost 1650 in all, and items 1 and 2 set
        // the barricade and turret flags.
        Assert.Equal(5000 - 50 - 600 - 1000, store.Cash);
    }

    [Fact]
    public void HeldMountedAndReloadedWeaponsMoveStock()
    {
        Play.StartLevel();
        Store.StoreItem uzi = Item(Weapon.Uzi);
        uzi.available = 1;
        uzi.wasPurchased = true;
        uzi.availableAmmo = 2;
        Player player = Level.Get.Player;
        int pistols = Item(Weapon.Pistol).available;
        // Taking the uzi moves it out of stock and puts the held pistol back.
        player.changeWeapon(1);
        Assert.Equal(0, uzi.available);
        Assert.Equal(pistols + 1, Item(Weapon.Pistol).available);

        Play.Do("mouse 900 384", "down", "frames 120", "up", "frames 60");
        // Firing one magazine and waiting uses one reserve of ammo, so it drops from 2 to 1.
        Assert.Equal(1, uzi.availableAmmo);
        Play.Do("down");
        // Fire continues until the uzi runs dry, at most 600 frames; the player then holds the
        // pistol, the uzi is back in stock, and "x" is shown.
        for (int i = 0; i < 600 && player.getCurrentWeapon().getWeaponId() == Weapon.Uzi; i++) Play.Do("frames 1");
        Play.Do("up", "frames 2");
        Assert.Equal(0, uzi.availableAmmo);
        Assert.Equal(Weapon.Pistol, player.getCurrentWeapon().getWeaponId());
        Assert.Equal(1, uzi.available);
        Assert.Contains("text \"x\"", Play.Screen());

        Turret turret = Play.Place<Turret>("Turret", new Vector2(10.5f, 10.5f));
        // Mounting takes the uzi from stock, and destroying the turret returns it.
        turret.mountWeapon(Weapon.Uzi, true);
        Assert.Equal(0, uzi.available);
        turret.getHit(5, Vector3.zero, Vector3.zero);
        Assert.Equal(1, uzi.available);
    }
}
