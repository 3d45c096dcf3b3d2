/*
 * Exercises the night phase of the level: the start panel and HUD, the tutorial, moving, aiming
 * and shooting, zombies, kills and pickups, and weapon switching. Play.StartLevel stores a best
 * score and runs one frame, and a best score of 0 makes the tutorial run. Input arrives as key,
 * mouse, touch, wheel and down/up commands, and time advances only through frame commands. State
 * is read from the singletons Level.Get, NightMode.Get and Store.Get.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NightTests
{
    [Fact]
    public void NightStartPanelShowsTheNightsValuesThenTheHud()
    {
        Play.StartLevel();
        // Calling start again begins the next night, so the panel shows 2 after the first night.
        NightMode.Get.start();
        Play.Do("frames 1");
        string panel = Play.Screen();
        Assert.Contains("GUI/LevelStart_Panel", panel);
        Assert.Contains("text \"2\"", panel);
        // The HUD stays hidden while the start panel is up.
        Assert.DoesNotContain("GUI/Interface_Base_01", panel);
        // 300 frames are enough for the panel to give way to the HUD.
        Play.Do("frames 300");
        string hud = Play.Screen();
        Assert.DoesNotContain("GUI/LevelStart_Panel", hud);
        foreach (string image in new[] { "Interface_Base_01", "Interface_02_WeaponIcon_Pistol", "Interface_02_HealthBar", "Interface_02_ReloadBar" })
            Assert.Contains("GUI/" + image, hud);
        Assert.Contains("text \"$0\"", hud);
    }

    [Fact]
    public void FirstGameRunsTheTutorialPicturesBeforeZombiesCome()
    {
        // A best score of 0 counts as the first game, which starts the tutorial.
        Play.StartLevel(0);
        Play.Do("frames 200");
        Assert.Contains("GUI/tutorial1", Play.Screen());
        // Each step waits for its task: move right, up, left-down; shoot right, up; shoot left moving up, right moving left.
        string[] tasks = { "key D", "key W", "key A|key S", "mouse 900 349|down", "mouse 512 50|down", "key W|mouse 100 349|down", "key A|mouse 900 349|down" };
        for (int i = 0; i < tasks.Length; i++)
        {
            // The step index equals the task index, so each step advances only when its task is
            // done.
            Assert.Equal(i, NightMode.Get.tutorialStep);
            // Splitting on '|' runs a step's keys and mouse moves together, so they are held at
            // the same time.
            Play.Do(tasks[i].Split('|'));
            // Every key and the button are released after 100 frames, so no input carries over
            // into the next task.
            Play.Do("frames 100", "up", "keyup W", "keyup A", "keyup S", "keyup D");
        }
        Assert.Contains("GUI/tutorial4", Play.Screen());
        // No zombie is released while the tutorial pictures run; -1 below marks the tutorial as
        // over.
        Assert.Empty(Level.Get.Enemies);
        Play.Do("frames 400");
        Assert.Equal(-1, NightMode.Get.tutorialStep);
        Assert.NotEmpty(Level.Get.Enemies);
    }

    [Fact]
    public void PlayerMovesWithKeysAndTheTouchStickAimsWithTheMouseAndShoots()
    {
        Play.StartLevel();
        Player player = Level.Get.Player;
        Vector2 start = player.Position;
        Play.Do("key D", "frames 30", "keyup D");
        Assert.True(player.Position.x > start.x + 1);
        Play.Do("key UpArrow", "frames 30", "keyup UpArrow");
        Assert.True(player.Position.y > start.y + 1);
        Vector2 before = player.Position;
        // Dragging touch 1 from y 600 to 700 moves down the screen, and the player's y falls by
        // more than one unit.
        Play.Do("touch 1 100 600", "frames 1", "touch 1 100 700", "frames 30", "untouch 1", "frames 1");
        Assert.True(player.Position.y < before.y - 1);

        Play.Do("mouse 900 384", "frames 30");
        // Aiming at 900,384 points right, so the direction's x is near 1.
        Assert.True(player.getShootDirection(false).x > 0.99f);
        // While the player turns up, the gun's picture follows his aim in the same frame.
        Weapon gun = player.getCurrentWeapon();
        Play.Do("mouse 512 50");
        for (int i = 0; i < 20; i++)
        {
            Play.Do("frames 1");
            float angle = gun.sprite.rotation;
            // Angles within 60..120 or 240..300 use the 01 picture, and all others use 02; for
            // example, 90 gives Player_Weapon_01.
            bool vertical = (angle >= 60 && angle <= 120) || (angle >= 240 && angle <= 300);
            Assert.Equal(gun.sprite.spriteContainer.GetFrameIndex("Player_Weapon_0" + (vertical ? 1 : 2) + "_" + gun.weaponName), gun.sprite.frameIndex);
        }
        Play.Do("mouse 900 384", "frames 30");
        // Holding down for two frames fires a pistol bullet moving right.
        Play.Do("down", "frames 2", "up");
        Assert.Contains(Level.Get.GameObjects, o => o is PistolBullet && o.MovementVector.x > 0);
        ShootingWeapon pistol = (ShootingWeapon)player.getCurrentWeapon();
        Play.Do("frames 60");
        float ammo = pistol.getAmmoBarValue();
        Play.Do("key LeftControl", "frames 2", "keyup LeftControl");
        // Pressing LeftControl lowers the value shown on the ammo bar.
        Assert.True(pistol.getAmmoBarValue() < ammo);
    }

    [Fact]
    public void ZombiesComeFromTheEdgesChaseThePlayerAndHurtHim()
    {
        Play.StartLevel();
        Play.Do("frames 2");
        Enemy first = Level.Get.Enemies.Single();
        Vector2 at = first.Position;
        // The spawn lies within half a unit of an edge of the 0..30 square.
        Assert.True(Mathf.Min(Mathf.Min(at.x, 30 - at.x), Mathf.Min(at.y, 30 - at.y)) < 0.5f);
        float distance = Vector2.Distance(first.Position, Level.Get.Player.Position);
        Play.Do("frames 600");
        // After 600 frames the zombie must be at least 5 units closer.
        Assert.True(Vector2.Distance(first.Position, Level.Get.Player.Position) < distance - 5);
        Play.Do("frames 1200");
        Assert.True(Level.Get.Enemies.Count > 1);
        // After 1800 frames in all, more zombies have come and the player's life has fallen below
        // 1.
        Assert.True(Level.Get.Player.lifePoints < 1);
    }

    [Fact]
    public void KillAddsScoreCashAndAKillAndDroppedItemsArePickedUp()
    {
        Play.StartLevel();
        Play.Fight(1200);
        Assert.True(Store.Get.Killed > 0);
        // Each kill adds exactly 1000 to the score and at least 100 cash; for example, 3 kills
        // give 3000 score and 300 or more cash.
        Assert.Equal(1000 * Store.Get.Killed, Store.Get.Score);
        Assert.True(Store.Get.Cash >= 100 * Store.Get.Killed);
        Assert.Contains("text \"" + Store.Get.Score + "\"", Play.Screen());
        // Hits and deaths pick each of their effects, and a hit leaves blood.
        foreach (ParticleSystem effect in new[] { Level.Get.zombieHit03, Level.Get.zombieDead03, Level.Get.blood01, Level.Get.blood02 })
            Assert.True(effect.isPlaying);

        Assert.Contains(Engine.Objects, o => o.GetComponent<Item>() != null);

        MoneyItem money = Drop<MoneyItem>("MoneyItem");
        Store.StoreItem uzi = Store.Get.findItem(Weapon.Uzi, Store.StoreItem.ItemType.Weapon);
        // Marking the uzi as bought lets the ammo pickup count toward it, and its ammo ends at 2.
        uzi.wasPurchased = true;
        AmmoItem ammo = Drop<AmmoItem>("AmmoItem");
        float cash = Store.Get.Cash;
        // Both items lie half a unit from the player, so two frames are enough to collect them.
        Play.Do("frames 2");
        Assert.True(money.collected && ammo.collected);
        // Money is worth 250, 500 or 750, and the gain is shown as +$ with the same amount.
        Assert.Contains(Store.Get.Cash - cash, new[] { 250f, 500f, 750f });
        Assert.Equal(2, uzi.availableAmmo);
        Assert.Contains("text \"+$" + (Store.Get.Cash - cash) + "\"", Play.Screen());
        Assert.Contains("text \"+ua\"", Play.Screen());
    }

    // An item dropped beside the player, as a killed zombie drops it.
    private static T Drop<T>(string prefab) where T : Item
    {
        // The item is instantiated from its prefab, its components are set up, and it is
        // constructed; only then is it placed and added to the level.
        T item = ((GameObject)Object.Instantiate(Level.LoadResource("Prefabs/" + prefab))).GetComponent<T>();
        item.InitializeComponents();
        item.construct();
        item.Position = Level.Get.Player.Position + new Vector2(0.5f, 0);
        Level.Get.addGameObject(item);
        return item;
    }

    [Fact]
    public void WeaponChangesWithBracketsWheelAndIconOnlyToWeaponsInStock()
    {
        Play.StartLevel();
        // One of each in stock makes the shotgun and laser selectable.
        Store.Get.findItem(Weapon.Shotgun, Store.StoreItem.ItemType.Weapon).available = 1;
        Store.Get.findItem(Weapon.Laser, Store.StoreItem.ItemType.Weapon).available = 1;
        Player player = Level.Get.Player;
        // RightBracket goes to the next weapon in stock, from pistol to shotgun.
        Play.Do("key RightBracket", "frames 1", "keyup RightBracket", "frames 2");
        Assert.Equal(Weapon.Shotgun, player.getCurrentWeapon().getWeaponId());
        Assert.Contains("GUI/Interface_02_WeaponIcon_Shotgun", Play.Screen());
        // Wheel -1 goes on to the laser.
        Play.Do("wheel -1", "frames 3");
        Assert.Equal(Weapon.Laser, player.getCurrentWeapon().getWeaponId());
        // Clicking the laser icon wraps round to the pistol.
        Play.Click("GUI/Interface_02_WeaponIcon_LaserGun");
        Assert.Equal(Weapon.Pistol, player.getCurrentWeapon().getWeaponId());
        Play.Do("key LeftBracket", "frames 1", "keyup LeftBracket", "frames 2");
        Assert.Equal(Weapon.Laser, player.getCurrentWeapon().getWeaponId());
        // The held laser is taken out of stock while in hand.
        Assert.Equal(0, Store.Get.findItem(Weapon.Laser, Store.StoreItem.ItemType.Weapon).available);
    }
}
