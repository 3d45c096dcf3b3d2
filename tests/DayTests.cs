/*
 * Drives the day phase through the Play harness. The tests clear a night and check the shop that
 * follows, buy by clicking, drag build bar slots onto the map, let turrets and zombies fight, and
 * leave the shop through a hint or a vote prompt. The game state lives in shared singletons and
 * static fields (Store.Get, Level.Get, NightMode.Get, TheGame, TipUI), so every test begins with
 * Play.StartLevel, and tests that need the shop then call Play.ToDay. Mouse commands give y from
 * the top of the screen, so positions taken from WorldToScreenPoint are flipped before use.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DayTests
{
    /// <summary>
    /// Matches on the Weapon type as well, so an obstacle or turret sharing the id is never
    /// returned.
    /// </summary>
    private static Store.StoreItem Item(int id) { return Store.Get.findItem(id, Store.StoreItem.ItemType.Weapon); }

    // The mouse on a build bar slot, dragged onto the map where the item should land.
    private static void Drag(int slot, int x, int y)
    {
        Vector2 from = Level.Get.buildUI.itemImages[slot].targetRectangle.center;
        Play.Do("mouse " + (int)from.x + " " + (int)from.y, "down", "frames 2", "mouse " + x + " " + y, "frames 2", "up", "frames 2");
    }

    // Where on the screen to let go of a dragged slot so that it lands on a game position.
    private static string DropAt(Vector2 position)
    {
        // Goes from game position to Unity world to screen pixels, then flips y for the command
        // form; the added 60 is part of where the drop is expected to land.
        Vector3 screen = Level.Get.levelCamera.WorldToScreenPoint(DrawableObject.GameToUnity(position));
        return (int)screen.x + " " + (UnityEngine.Screen.height - (int)screen.y + 60);
    }

    /// <summary>
    /// A 1.2 hit is expected to leave the wooden barricade standing with its damaged frame, while a
    /// 100 hit removes the steel one. After the day begins, the wooden one is expected back at 1.5
    /// life with its whole frame, and the steel one stays gone.
    /// </summary>
    [Fact]
    public void ClearedNightBringsTheDayWithTheShopNewSalesAndHealedBarricades()
    {
        Play.StartLevel();
        WoodenObstacle wooden = Play.Place<WoodenObstacle>("WoodenObstacle", new Vector2(20.5f, 20.5f));
        SteelObstacle steel = Play.Place<SteelObstacle>("SteelObstacle", new Vector2(10.5f, 10.5f));
        Play.Do("frames 1");
        wooden.getHit(1.2f, Vector3.zero, Vector3.zero);
        steel.getHit(100, Vector3.zero, Vector3.zero);
        Play.Do("frames 1");
        Assert.Equal(wooden.sprite.spriteContainer.GetFrameIndex("WoodenBaricadeDmg"), wooden.sprite.frameIndex);
        Assert.DoesNotContain(steel, Level.Get.Obstacles);

        Play.ToDay();
        Play.Do("frames 1");
        Assert.Contains("GUI/Shop_Panel", Play.Screen());
        Assert.False(GameObject.Find("Night").GetComponent<OTSprite>().visible);
        Assert.Contains(Store.Get.Items, item => item.isSale || item.isAmmoSale);
        Assert.Equal(1.5f, wooden.lifePoints);
        Assert.Equal(wooden.sprite.spriteContainer.GetFrameIndex("WoodenBaricade"), wooden.sprite.frameIndex);
        Assert.True(steel == null);
    }

    [Fact]
    public void ShopSellsAWeaponOnceItsClipsWhileHeldAndBouncesThePriceWhenCashIsShort()
    {
        Play.StartLevel();
        Play.ToDay();
        Store.Get.Cash = 2000;
        foreach (Store.StoreItem each in Store.Get.Items) each.isSale = each.isAmmoSale = false;
        Play.Do("frames 1");
        // Each click at this point is expected to step the shop one entry along; two reach the
        // Uzi, the later ones the shotgun and then the flamethrower.
        Play.Do("click 682 339");
        Play.Do("click 682 339");
        Assert.Contains("GUI/Shop_Icon_Uzi", Play.Screen());
        Assert.Contains("GUI/Btn_Base_Inactive", Play.Screen());

        Play.Click("GUI/Btn_Txt_Buy");
        Assert.Equal(1000, Store.Get.Cash);
        Assert.Equal(1, Item(Weapon.Uzi).available);
        // A second buy of a held weapon is refused by canBuyItem, so both Cash and CashSpent stay
        // at one Uzi's price.
        Play.Click("GUI/Btn_Txt_Buy");
        Assert.Equal(1000, Store.Get.Cash);
        Assert.Equal(1000, Store.Get.CashSpent);

        Drawn buyAmmo = Engine.Drawn.Last(d => d.texture == "GUI/Btn_Txt_BuyAmmo");
        // Holding the button for 60 frames buys several clips. With no sale each costs 50, so
        // three clips leave 1000 - 150 = 850.
        Play.Do("mouse " + (int)buyAmmo.rect.center.x + " " + (int)buyAmmo.rect.center.y, "down", "frames 60", "up", "frames 1");
        Assert.True(Item(Weapon.Uzi).availableAmmo > 2);
        Assert.Equal(1000 - 50 * Item(Weapon.Uzi).availableAmmo, Store.Get.Cash);

        Item(Weapon.Shotgun).isSale = true;
        Play.Do("click 682 339");
        // Half of the shotgun's 1500.
        Assert.Contains("text \"$750\"", Play.Screen());
        Play.Do("click 682 339");
        float cash = Store.Get.Cash;
        // The flamethrower at 2500 costs more than the at most 850 left, so the buy changes
        // nothing. The "$" glyph drawn between y 100 and 190 is taken as the bounced price.
        Play.Click("GUI/Btn_Txt_Buy");
        Play.Do("frames 5");
        Assert.Equal(cash, Store.Get.Cash);
        Assert.Equal(0, Item(Weapon.Flamethrower).available);
        Assert.Contains(Engine.Drawn, d => d.texture == "Fonts/MainFont/$" && d.rect.y > 100 && d.rect.y < 190);
    }

    [Fact]
    public void BuildPlacesBarricadesAndTurretsMountsWeaponsAndMovesWhatStands()
    {
        Play.StartLevel();
        Play.ToDay();
        Store.Get.Cash = 5000;
        Play.Do("frames 1");
        Play.Click("GUI/Btn_Txt_Buy");
        Play.Do("click 682 339");
        Play.Click("GUI/Btn_Txt_Buy");
        Play.Click("GUI/Build");
        Play.Do("frames 2");
        Assert.Contains("GUI/Interface_BuildMode", Play.Screen());

        // A drop at (100, 100) is expected to show the no-build marker and place nothing.
        Drag(0, 100, 100);
        Assert.Contains("GUI/nobuild", Play.Screen());
        Assert.Empty(Level.Get.Obstacles);
        string[] drop = DropAt(new Vector2(16.5f, 16.5f)).Split(' ');
        Drag(0, int.Parse(drop[0]), int.Parse(drop[1]));
        WoodenObstacle wooden = (WoodenObstacle)Level.Get.Obstacles.Single();
        Assert.Equal(new Vector2(16.5f, 16.5f), wooden.Position);
        drop = DropAt(new Vector2(14.5f, 16.5f)).Split(' ');
        // After the barricade is placed, slot 0 is expected to hold the turret. Dropping slot 0
        // again at the same spot mounts the held pistol on it.
        Drag(0, int.Parse(drop[0]), int.Parse(drop[1]));
        Turret turret = Level.Get.Obstacles.OfType<Turret>().Single();
        Drag(0, int.Parse(drop[0]), int.Parse(drop[1]));
        Assert.Equal(Weapon.Pistol, turret.getWeapon().getWeaponId());

        Vector3 at = Level.Get.levelCamera.WorldToScreenPoint(wooden.transform.position);
        Vector3 to = Level.Get.levelCamera.WorldToScreenPoint(DrawableObject.GameToUnity(new Vector2(17.5f, 13.5f)));
        Play.Do("mouse " + (int)at.x + " " + (768 - (int)at.y), "down", "frames 2", "mouse " + (int)to.x + " " + (768 - (int)to.y), "frames 2", "up", "frames 2");
        Assert.Equal(new Vector2(17.5f, 13.5f), wooden.Position);

        Play.Click("GUI/Btn_Txt_Back");
        Assert.Contains("GUI/Shop_Panel", Play.Screen());
    }

    [Fact]
    public void TurretsShootTheNearestZombieInRangeAndZombiesBreakBarricadesAndTurrets()
    {
        Play.StartLevel();
        // The near zombie is 4 units from the turret and the far one 14.5, so within 120 frames
        // only the near one is expected to take damage.
        Turret turret = Play.Place<Turret>("Turret", new Vector2(15.5f, 13.5f));
        turret.mountWeapon(Weapon.Pistol, true);
        Enemy near = NightMode.Get.createEnemy(0);
        near.Position = new Vector2(19.5f, 13.5f);
        Enemy far = NightMode.Get.createEnemy(0);
        far.Position = new Vector2(15.5f, 28);
        Play.Do("frames 120");
        Assert.True(near.lifePoints < near.MaxLifePoints);
        Assert.Equal(far.MaxLifePoints, far.lifePoints);

        Play.StartLevel();
        Level.Get.Player.Position = new Vector2(15, 10);
        WoodenObstacle wooden = Play.Place<WoodenObstacle>("WoodenObstacle", new Vector2(15.5f, 14.5f));
        wooden.lifePoints = 0.06f;
        Enemy zombie = NightMode.Get.createEnemy(0);
        zombie.Position = new Vector2(15.5f, 17);
        NightMode.Get.allReleasedNow();
        // Up to 30 batches of 60 frames, stopping early once the barricade compares equal to null
        // after it is destroyed.
        for (int i = 0; i < 30 && wooden != null; i++) Play.Do("frames 60");
        Assert.True(wooden == null);
        // An unarmed turret placed 1.5 units from the zombie is expected to be broken the same
        // way, leaving no obstacles.
        Turret unarmed = Play.Place<Turret>("Turret", zombie.Position + new Vector2(1.5f, 0));
        unarmed.lifePoints = 0.06f;
        for (int i = 0; i < 30 && unarmed != null; i++) Play.Do("frames 60");
        Assert.True(unarmed == null);
        Assert.Empty(Level.Get.Obstacles);
    }

    [Fact]
    public void LeavingTheShopShowsAHintOrTheVotePromptThenAHarderNight()
    {
        Play.StartLevel();
        Play.ToDay();
        // On the first exit the first hint is expected. Clicking it starts night 2 with higher
        // toughness and more zombies to release.
        Play.Do("click 682 339", "frames 1");
        Play.Click("GUI/Btn_Txt_ExitShop");
        Assert.Contains("GUI/hint1", Play.Screen());
        Play.Do("click 500 300", "frames 1");
        Assert.Equal(2, NightMode.Get.CurrentNight);
        Assert.Equal(1, TheGame.hintsShown);
        Assert.True(NightMode.Get.currentToughness > 0.5f && NightMode.Get.totalEnemiesToRelease > 10);

        foreach (string answer in new[] { "GUI/sure", "GUI/sorryno" })
        {
            // Setting hintsShown to 3 and the countdown to 0 makes Show bring up the vote prompt,
            // whose image is hint 4 plus currentGreenlight.
            TheGame.hintsShown = 3;
            TipUI.greenlightCountdown = 0;
            Play.Do("frames 1");
            Level.Get.tipUI.Show();
            Play.Do("frames 1");
            Assert.Contains("GUI/Tip_Panel_Like", Play.Screen());
            Assert.Contains("GUI/hint" + (4 + TipUI.currentGreenlight), Play.Screen());
            int night = NightMode.Get.CurrentNight;
            string printed = Play.Printed(() => Play.Click(answer));
            // Only "sure" is expected to print an external page-open call, set voted1 and show a
            // thanks panel. Either answer moves on one night.
            if (answer == "GUI/sure")
            {
                Assert.Contains("ExternalEval: window.open('http://www.sample-vendor.example/misc/redir_steam.php5','0')", printed);
                Assert.True(TheGame.voted1);
                Assert.Contains("GUI/thanks", Play.Screen());
                Play.Click("GUI/close");
            }
            Assert.Equal(night + 1, NightMode.Get.CurrentNight);
        }
        // The prompt skips the voted ones, past the last back to the first not voted.
        TheGame.voted3 = true;
        TipUI.greenlightCountdown = 0;
        Level.Get.tipUI.Show();
        Assert.Equal(1, TipUI.currentGreenlight);
    }
}
