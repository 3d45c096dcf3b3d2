/*
 * Builds in code the scenes and prefabs the game loads. Register maps each scene name to a builder
 * that runs when the scene loads. It also registers prefab factories under Resources paths;
 * RegisterPrefab calls each factory at once, so every prefab object exists before any scene is
 * built. Every object comes from Make, which creates a GameObject at (x, y, 0) holding one
 * component. Sprite adds to that a sprite component whose initialFrame names the first frame
 * shown. The level scene starts from the menu scene's objects and adds its own after them.
 */
using System;
using UnityEngine;

/// <summary>
/// Unity's part: the scenes and prefabs the game loads, built in code with the names and components the
/// scripts look up, and the fields a scene would set.
/// </summary>
public static class Scenes
{
    public const string SampleScene = "iTweenSamples";

    /// <summary>
    /// The level scene gets one bare ParticleSystem object at the origin for each of these names.
    /// </summary>
    private static readonly string[] particleNames =
    {
        "Zombie_Hit_01", "Zombie_Hit_02", "Zombie_Hit_03", "Zombie_Dead_01", "Zombie_Dead_02", "Zombie_Dead_03",
        "Zombie_Burn_01", "Particle_Weapon_Shoot_01", "Particle_Weapon_Shoot_02", "Particle_RocketExplosion_01",
        "Particle_Score_100", "Particle_PoperUp_Ammo_Remove", "Particle_PoperUp_Health", "Particle_PoperUp_Cash_Remove",
        "Particle_PoperUp_Ammo_Show", "Particle_PoperUp_Health_Show", "Particle_PoperUp_Cash_Show", "ZombieAcid_Dead_01",
        "ZombieAcid_Hit_01", "Zombie_Bloodmark_01", "Zombie_Bloodmark_02", "Particle_WoodenBox_Remove",
        "Particle_SteelBox_Remove", "Particle_Turret_Remove"
    };

    public static void Register()
    {
        Engine.RegisterScene("MainMenu", BuildMenu);
        Engine.RegisterScene("MainScene2", BuildLevel);
        Engine.RegisterScene(SampleScene, BuildSamples);

        // A weapon's prefab path and sprite frame both come from the name given here, so Minigun
        // lives at "Prefabs/Machinegun" and draws "Player_Weapon_02_Machinegun". The second
        // argument names one of the particle prefabs registered just below.
        Weapon<Pistol>("Pistol", "Shoot_Gun");
        Weapon<Uzi>("Uzi", "Shoot_Gun");
        Weapon<Shotgun>("Shotgun", "Shoot_Gun");
        Weapon<Flamethrower>("Flamethrower", "Shoot_Flame");
        Weapon<Minigun>("Machinegun", "Shoot_Gun");
        Weapon<SniperRifle>("Sniper", "Shoot_Gun");
        Weapon<RocketLauncher>("Rocket", "Shoot_Rocket");
        Weapon<TeslaCoil>("Tesla", "Shoot_Tesla");
        Weapon<Laser>("Laser", "Shoot_Laser");
        // RegisterPrefab runs each lambda during its own iteration, so each particle prefab gets
        // its own name.
        foreach (string particle in new[] { "Shoot_Gun", "Shoot_Flame", "Shoot_Rocket", "Shoot_Tesla", "Shoot_Laser" })
            Prefab("Particles/" + particle, () => Make<ParticleSystem>(particle).gameObject);

        Prefab("Prefabs/PistolBullet", () => Sprite<PistolBullet, OTSprite>("PistolBullet", "Bullet"));
        Prefab("Prefabs/UziBullet", () => Sprite<UziBullet, OTSprite>("UziBullet", "Bullet"));
        Prefab("Prefabs/ShotgunBullet", () => Sprite<ShotgunBullet, OTSprite>("ShotgunBullet", "Bullet"));
        Prefab("Prefabs/MachinegunBullet", () => Sprite<MinigunBullet, OTSprite>("MachinegunBullet", "Bullet"));
        Prefab("Prefabs/SniperBullet", () => Sprite<SniperRifleBullet, OTSprite>("SniperBullet", "Bullet"));
        Prefab("Prefabs/RocketBullet", () => Sprite<RocketLauncherBullet, OTSprite>("RocketBullet", "Rocket"));
        // The flamethrower bullet has a child "Flames" particle system, so instantiating the
        // bullet also copies its flames.
        Prefab("Prefabs/FlamethrowerBullet", () =>
        {
            GameObject bullet = Sprite<FlamethrowerBullet, OTSprite>("FlamethrowerBullet", "Flame");
            Make<ParticleSystem>("Flames").transform.parent = bullet.transform;
            return bullet;
        });

        Prefab("Prefabs/WoodenObstacle", () => Sprite<WoodenObstacle, OTSprite>("WoodenObstacle", "WoodenBaricade"));
        Prefab("Prefabs/SteelObstacle", () => Sprite<SteelObstacle, OTSprite>("SteelObstacle", "SteelBaricade"));
        Prefab("Prefabs/Turret", () => Sprite<Turret, OTSprite>("Turret", "Turret"));
        Prefab("Prefabs/HealthItem", () => Sprite<HealthItem, OTAnimatingSprite>("HealthItem", "Health"));
        Prefab("Prefabs/AmmoItem", () => Sprite<AmmoItem, OTAnimatingSprite>("AmmoItem", "Ammo"));
        Prefab("Prefabs/MoneyItem", () => Sprite<MoneyItem, OTAnimatingSprite>("MoneyItem", "Money"));
        // The three zombies share the Enemy script and differ only in name and first frame.
        Prefab("Prefabs/Zombie01", () => Sprite<Enemy, OTAnimatingSprite>("Zombie01", "Zombie01"));
        Prefab("Prefabs/Zombie02", () => Sprite<Enemy, OTAnimatingSprite>("Zombie02", "Zombie02"));
        Prefab("Prefabs/Zombie03", () => Sprite<Enemy, OTAnimatingSprite>("Zombie03", "Zombie03"));
        Prefab("Prefabs/AudioSource", () => Make<AudioSource>("AudioSource").gameObject);
        Prefab("Prefabs/LaserBeam", () => Make<OTSprite>("LaserBeam").gameObject);
        Prefab("Prefabs/TeslaBeam", () => Make<OTSprite>("TeslaBeam").gameObject);
    }

    private static void Prefab(string path, Func<GameObject> build) { Engine.RegisterPrefab(path, build); }

    /// <summary>
    /// The new() constraint is what Sprite and Make need to add T as a component. The particle name
    /// is set on the prefab, so Instantiate copies it into each weapon, being a public string.
    /// </summary>
    private static void Weapon<T>(string name, string shootParticle) where T : ShootingWeapon, new()
    {
        Prefab("Prefabs/" + name, () =>
        {
            GameObject weapon = Sprite<T, OTSprite>(name, "Player_Weapon_02_" + name);
            weapon.GetComponent<T>().shootParticleName = shootParticle;
            return weapon;
        });
    }

    /// <summary>
    /// The z coordinate always starts at 0; only x and y can be given.
    /// </summary>
    private static T Make<T>(string name, float x = 0, float y = 0) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }

    // An object with a script and the sprite it draws with, showing its first frame.
    private static GameObject Sprite<TScript, TSprite>(string name, string frame, float x = 0, float y = 0)
        where TScript : Component, new() where TSprite : OTSprite, new()
    {
        // The script is attached before the sprite, which fixes their order among the object's
        // components.
        GameObject go = Make<TScript>(name, x, y).gameObject;
        go.AddComponent<TSprite>().initialFrame = frame;
        return go;
    }

    private static void BuildMenu()
    {
        Make<TheGame>("TheGame");
        Make<InputUpdate>("InputUpdate");
        Make<SoundManager>("SoundManager");
        // The camera is centred on (1500, 1500), where the level's sprites sit, and moved back to
        // z = -10.
        Make<Camera>("MainCamera", 1500, 1500).transform.position += new Vector3(0, 0, -10);
        Make<MenuBackgroundUI>("MenuBackgroundUI");
        Make<MenuUI>("MenuUI");
        Make<OptionsUI>("OptionsUI");
        Make<CreditsUI>("CreditsUI");
        // The Renderer is what makes `screen` list this object; MenuRotate rides on the same
        // object.
        Make<Renderer>("MenuBackground").gameObject.AddComponent<MenuRotate>();
    }

    private static void BuildLevel()
    {
        // The menu objects are built first, so they come first in scene order, and that order sets
        // when their Start and Update run within a frame.
        BuildMenu();
        Make<LevelUI>("LevelUI");
        Make<BuildUI>("BuildUI");
        Make<ShopUI>("ShopUI");
        Make<TipUI>("TipUI");
        Make<NextNightUI>("NextNightUI");
        Make<GameOverUI>("GameOverUI");
        Make<NightMode>("NightMode");
        Make<DayMode>("DayMode");
        Make<GameOverMode>("GameOverMode");
        Make<TutorialMode>("TutorialMode");

        // This object is the only one built with ignoreVisibilityCheck set.
        Sprite<DrawableObject, OTSprite>("Night", "Night", 1500, 1500).GetComponent<DrawableObject>().ignoreVisibilityCheck = true;
        Sprite<Character, OTSprite>("StreetLight", "StreetLight", 1550, 1550);
        // This sprite has no initialFrame set, unlike the ones made through Sprite.
        Make<OTSprite>("StreetLight-1", 1550, 1550);
        Make<OTSprite>("LevelBackground", 1500, 1500);
        foreach (string particle in particleNames) Make<ParticleSystem>(particle);

        GameObject player = Sprite<Player, OTAnimatingSprite>("Player", "Idle03", 1500, 1500);
        // The controller is a component added to the player's own object.
        player.GetComponent<Player>().controller = player.AddComponent<TouchController>();
        Make<Level>("Level");
    }

    private static void BuildSamples()
    {
        // Each sample object gets a Renderer so `screen` prints it; RotateSample starts at (4, 0,
        // 0).
        Make<Renderer>("MoveSample").gameObject.AddComponent<MoveSample>();
        Make<Renderer>("RotateSample", 4, 0).gameObject.AddComponent<RotateSample>();
        Make<SampleInfo>("SampleInfo");
    }
}
