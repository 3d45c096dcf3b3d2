/*
 * Checks weapon damage and targeting by starting a level, giving the player one weapon, placing
 * zombies that do not move at set positions and replaying mouse input through Play.Do. Each check
 * calls Armed before Zombie, so the enemies are created in the level that Armed starts. A hit is
 * judged by lifePoints falling below the 100 that Zombie sets.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    private static Enemy Zombie(float x, float y, float life = 0)
    {
        Enemy zombie = NightMode.Get.createEnemy(0);
        zombie.Position = new Vector2(x, y);
        // Zero speed keeps each zombie on its spot, so the distances a test sets up still hold
        // while it fires.
        zombie.BaseSpeed = 0;
        // Current and maximum life are set together, so the zombie starts at full health; with the
        // default of 0, the enemy keeps its own values.
        if (life > 0) zombie.lifePoints = zombie.MaxLifePoints = life;
        return zombie;
    }

    // A level with the player holding that weapon, aiming to the right.
    private static Player Armed(int weaponId)
    {
        Play.StartLevel();
        Store.StoreItem item = Store.Get.findItem(weaponId, Store.StoreItem.ItemType.Weapon);
        // The item is made available, marked purchased and given ammo before the player cycles
        // through weapons to it.
        item.available = 1;
        item.wasPurchased = true;
        item.availableAmmo = 5;
        Player player = Level.Get.Player;
        while (player.getCurrentWeapon().getWeaponId() != weaponId) player.changeWeapon(1);
        Play.Do("mouse 900 362", "frames 30");
        return player;
    }

    [Fact]
    public void EveryWeaponHurtsTheZombieItAimsAtAndNotOneBehind()
    {
        foreach (int id in new[] { Weapon.Pistol, Weapon.Uzi, Weapon.Shotgun, Weapon.Flamethrower, Weapon.Minigun, Weapon.SniperRifle, Weapon.RocketLauncher, Weapon.TeslaCoil, Weapon.Laser })
        {
            Armed(id);
            // Both zombies share y 14.8; with the aim to the right, front at x 17 is in the line
            // of fire and behind at x 11 is not.
            Enemy front = Zombie(17, 14.8f, 100), behind = Zombie(11, 14.8f, 100);
            Play.Do("down", "frames 90", "up", "frames 30");
            Assert.True(front.lifePoints < 100, "weapon " + id);
            Assert.Equal(100, behind.lifePoints);
        }
        Armed(Weapon.Flamethrower);
        Play.Do("down", "frames 10");
        Assert.Contains(SoundManager.Get.AudioSources, source => source.isPlaying && source.clip == Level.Get.flamethrowerShoot);
    }

    [Fact]
    public void ShotgunFiresTenBulletsAShotAndThePistolOne()
    {
        Armed(Weapon.Shotgun);
        Play.Do("down", "frames 2", "up");
        // Distinct keeps a bullet listed twice from being counted twice.
        Assert.Equal(10, Level.Get.GameObjects.OfType<ShotgunBullet>().Distinct().Count());
        Armed(Weapon.Pistol);
        Play.Do("down", "frames 2", "up");
        Assert.Single(Level.Get.GameObjects.OfType<PistolBullet>().Distinct());
    }

    [Fact]
    public void LaserHitsAllAlongItsBeamAndTeslaTheNearestInItsConeAndReach()
    {
        Armed(Weapon.Laser);
        Enemy near = Zombie(18, 14.8f, 100), far = Zombie(25, 14.8f, 100), aside = Zombie(18, 17, 100);
        Play.Do("down", "frames 20", "up");
        Assert.True(near.lifePoints < 100 && far.lifePoints < 100);
        Assert.Equal(100, aside.lifePoints);

        Armed(Weapon.TeslaCoil);
        // Going by the test name, first at x 17 is nearest, second is further along the same line,
        // above is outside the cone and beyond at x 21 is past the reach.
        Enemy first = Zombie(17, 14.8f, 100), second = Zombie(18.5f, 14.8f, 100), above = Zombie(15, 17.5f, 100), beyond = Zombie(21, 14.8f, 100);
        Play.Do("down", "frames 20", "up");
        Assert.True(first.lifePoints < 100);
        Assert.Equal(100, second.lifePoints);
        Assert.Equal(100, above.lifePoints);
        Assert.Equal(100, beyond.lifePoints);
    }

    [Fact]
    public void RocketSplashHurtsLessFurtherAwayAndNothingOutOfRange()
    {
        Armed(Weapon.RocketLauncher);
        // Going by the test name, damage should fall with distance from the hit: near is 1.5 above
        // it and beside is 2.3 above it, while far is 3.8 below and out of range.
        Enemy hit = Zombie(17, 14.8f, 100), near = Zombie(17, 16.3f, 100), beside = Zombie(17, 17.1f, 100), far = Zombie(17, 11, 100);
        Play.Do("down", "frames 1", "up", "frames 60");
        Assert.True(hit.lifePoints < near.lifePoints && near.lifePoints < beside.lifePoints && beside.lifePoints < 100);
        Assert.Equal(100, far.lifePoints);
        Assert.Contains(Level.Get.rocketExplosionSound, SoundManager.Get.AudioSources[0].shots);
    }
}
