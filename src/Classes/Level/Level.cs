/*
 * Holds the running level as a single scene component: the live object list, the enemy and
 * obstacle lists, and a grid of cells used for cheap nearby-object queries. Awake must run first:
 * it sets the static instance, builds a 32 by 32 grid, finds each particle effect in the scene and
 * hides it, loads the sound clips and places the street light in the grid. Each frame, Update
 * restores a pending save, drops objects and enemies marked for removal from their lists and grid
 * cells, and fades floating texts. The grid queries share one result list and one visit-stamp
 * array, so a returned list is only valid until the next query.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour {
    /// <summary>
    /// Indexed [x][y]; each cell lists the objects whose truncated position lies in it. Callers
    /// keep it in step through addToCollisionGrid and removeFromCollisionGrid.
    /// </summary>
    private List<List<List<ZENRITORGameObject>>> collisionGrid;
    /// <summary>
    /// Shared buffer returned by both getPossibleCollisions overloads; every call clears and
    /// refills it, so callers must finish with a result before asking again.
    /// </summary>
    private List<ZENRITORGameObject> possibleCollisionsList = new List<ZENRITORGameObject>();
    private List<Obstacle> obstacles = new List<Obstacle>();
    private int collisionGridColumns;
    private int collisionGridRows;
    private Vector3 currentAmbient;
    private Vector3 currentDiffuse;
    /// <summary>
    /// Kept in 0..1 by Darkness; at night blendToLighting aims ambient at 0.25 - 0.15 * darkness,
    /// so 1 gives 0.10 and 0 gives 0.25.
    /// </summary>
    private float darkness = 1.0f;
    private List<FloatingString> floatingStrings = new List<FloatingString>();
    private List<Enemy> enemies = new List<Enemy>();
    private List<ZENRITORGameObject> gameObjects = new List<ZENRITORGameObject>();
    private Vector2 size;
    /// <summary>
    /// Set in Awake; Get returns null before any Level has woken.
    /// </summary>
    private static Level instance;
    public bool isPaused = false;

    /// <summary>
    /// Public, but Awake replaces each of these with the scene object found by name, so inspector
    /// values do not survive.
    /// </summary>
    public ParticleSystem zombieHit01;
    public ParticleSystem zombieHit02;
    public ParticleSystem zombieHit03;
    public ParticleSystem zombieDead01;
    public ParticleSystem zombieDead02;
    public ParticleSystem zombieDead03;
    public ParticleSystem zombieBurn;
    public ParticleSystem weaponShoot01;
    public ParticleSystem weaponShoot02;
    public ParticleSystem rocketExplosion;
    public ParticleSystem score100;
    public ParticleSystem shootFlame;
    public ParticleSystem shootTesla;
    public ParticleSystem shootLaser;
    public ParticleSystem shootRocket;
    public ParticleSystem ammoPicked;
    public ParticleSystem healthPicked;
    public ParticleSystem moneyPicked;
    public ParticleSystem ammoShow;
    public ParticleSystem healthShow;
    public ParticleSystem moneyShow;
    public ParticleSystem zombieAcidDead;
    public ParticleSystem zombieAcidHit;
    public ParticleSystem blood01;
    public ParticleSystem blood02;
    public ParticleSystem blood03;
    public ParticleSystem boxWoodenRemove;
    public ParticleSystem boxSteelRemove;
    public ParticleSystem turretRemove;

    /// <summary>
    /// Also overwritten in Awake from Resources through LoadResource.
    /// </summary>
    public AudioClip pistolShoot;
    public AudioClip uziShoot;
    public AudioClip shotgunShoot;
    public AudioClip minigunShoot;
    public AudioClip laserShoot;
    public AudioClip flamethrowerShoot;
    public AudioClip sniperShoot;
    public AudioClip rocketShoot;
    public AudioClip rocketExplosionSound;
    public AudioClip teslaShoot;
    public AudioClip hitSound;
    public AudioClip dieSound;
    public AudioClip ingameMusic;

    /// <summary>
    /// Lets the background setup in Update run on the first frame only.
    /// </summary>
    bool isBackgroundMaterialSet = false;

    public List<FloatingString> FloatingStrings {
        get {
            return floatingStrings;
        }

        set {
            floatingStrings = value;
        }
    }
    public float Darkness {
        get {
            return darkness;
        }
        // Out-of-range input is clamped, not rejected: 1.5 stores 1 and -0.2 stores 0.
        set {
            darkness = Mathf.Clamp(value, 0, 1);
        }
    }
    public List<Obstacle> Obstacles {
        get {
            return obstacles;
        }

        set {
            obstacles = value;
        }
    }
    /// <summary>
    /// Stays in the grid across clear(), which re-adds it at its floored position.
    /// </summary>
    Character streetLight;

    public static Level Get {
        get {
            return instance;
        }
    }

    public List<Enemy> Enemies {
        get {
            return enemies;
        }

        set {
            enemies = value;
        }
    }

    /// <summary>
    /// Builds the grid and the visit-stamp array with the same shape, then caches scene effects and
    /// clips; any effect name that Find cannot locate makes GetComponent fail and stops Awake with
    /// an exception.
    /// </summary>
    public void Awake() {
        instance = this;
        Fonts.Initialize();
        Weapon.loadContent();

        size = new Vector2(30, 30);
        // With size 30 this is Ceiling(32) = 32 columns and 32 rows, so cell indices 0..31 are
        // valid.
        collisionGridColumns = (int) System.Math.Ceiling(Size.x + 2);
        collisionGridRows = (int) System.Math.Ceiling(Size.y + 2);

        collisionGrid = new List<List<List<ZENRITORGameObject>>>();
        // Holds, per cell, the ID of the last query that read it. It starts at zero and the ID is
        // incremented before first use, so the first query (ID 1) sees every cell as unvisited.
        collisionGridFieldsVisited = new int[collisionGridColumns][];
        for (int x = 0; x < collisionGridColumns; x++) {
            collisionGrid.Add(new List<List<ZENRITORGameObject>>());
            collisionGridFieldsVisited[x] = new int[collisionGridRows];
            for (int y = 0; y < collisionGridRows; y++) {
                collisionGrid[x].Add(new List<ZENRITORGameObject>());
                // Reserves room in each cell so typical adds do not reallocate.
                collisionGrid[x][y].Capacity = 10;
            }
        }

        // Each effect is hidden right away so it stays invisible until TriggerParticle activates
        // and moves it.
        zombieHit01 = GameObject.Find("Zombie_Hit_01").GetComponent<ParticleSystem>();
        zombieHit01.gameObject.SetActiveRecursively(false);
        zombieHit02 = GameObject.Find("Zombie_Hit_02").GetComponent<ParticleSystem>();
        zombieHit02.gameObject.SetActiveRecursively(false);
        zombieHit03 = GameObject.Find("Zombie_Hit_03").GetComponent<ParticleSystem>();
        zombieHit03.gameObject.SetActiveRecursively(false);
        zombieDead01 = GameObject.Find("Zombie_Dead_01").GetComponent<ParticleSystem>();
        zombieDead01.gameObject.SetActiveRecursively(false);
        zombieDead02 = GameObject.Find("Zombie_Dead_02").GetComponent<ParticleSystem>();
        zombieDead02.gameObject.SetActiveRecursively(false);
        zombieDead03 = GameObject.Find("Zombie_Dead_03").GetComponent<ParticleSystem>();
        zombieDead03.gameObject.SetActiveRecursively(false);
        zombieBurn = GameObject.Find("Zombie_Burn_01").GetComponent<ParticleSystem>();
        zombieBurn.gameObject.SetActiveRecursively(false);
        weaponShoot01 = GameObject.Find("Particle_Weapon_Shoot_01").GetComponent<ParticleSystem>();
        weaponShoot01.gameObject.SetActiveRecursively(false);
        weaponShoot02 = GameObject.Find("Particle_Weapon_Shoot_02").GetComponent<ParticleSystem>();
        weaponShoot02.gameObject.SetActiveRecursively(false);
        rocketExplosion = GameObject.Find("Particle_RocketExplosion_01").GetComponent<ParticleSystem>();
        rocketExplosion.gameObject.SetActiveRecursively(false);
        score100 = GameObject.Find("Particle_Score_100").GetComponent<ParticleSystem>();
        score100.gameObject.SetActiveRecursively(false);

        ammoPicked = GameObject.Find("Particle_PoperUp_Ammo_Remove").GetComponent<ParticleSystem>();
        ammoPicked.gameObject.SetActiveRecursively(false);
        healthPicked = GameObject.Find("Particle_PoperUp_Health").GetComponent<ParticleSystem>();
        healthPicked.gameObject.SetActiveRecursively(false);
        moneyPicked = GameObject.Find("Particle_PoperUp_Cash_Remove").GetComponent<ParticleSystem>();
        moneyPicked.gameObject.SetActiveRecursively(false);
        ammoShow = GameObject.Find("Particle_PoperUp_Ammo_Show").GetComponent<ParticleSystem>();
        ammoShow.gameObject.SetActiveRecursively(false);
        healthShow = GameObject.Find("Particle_PoperUp_Health_Show").GetComponent<ParticleSystem>();
        healthShow.gameObject.SetActiveRecursively(false);
        moneyShow = GameObject.Find("Particle_PoperUp_Cash_Show").GetComponent<ParticleSystem>();
        moneyShow.gameObject.SetActiveRecursively(false);

        zombieAcidDead = GameObject.Find("ZombieAcid_Dead_01").GetComponent<ParticleSystem>();
        zombieAcidDead.gameObject.SetActiveRecursively(false);
        zombieAcidHit = GameObject.Find("ZombieAcid_Hit_01").GetComponent<ParticleSystem>();
        zombieAcidHit.gameObject.SetActiveRecursively(false);
        blood01 = GameObject.Find("Zombie_Bloodmark_01").GetComponent<ParticleSystem>();
        blood01.gameObject.SetActiveRecursively(false);
        blood02 = GameObject.Find("Zombie_Bloodmark_02").GetComponent<ParticleSystem>();
        blood02.gameObject.SetActiveRecursively(false);
        boxWoodenRemove = GameObject.Find("Particle_WoodenBox_Remove").GetComponent<ParticleSystem>();
        boxWoodenRemove.gameObject.SetActiveRecursively(false);
        boxSteelRemove = GameObject.Find("Particle_SteelBox_Remove").GetComponent<ParticleSystem>();
        boxSteelRemove.gameObject.SetActiveRecursively(false);
        turretRemove = GameObject.Find("Particle_Turret_Remove").GetComponent<ParticleSystem>();
        turretRemove.gameObject.SetActiveRecursively(false);

        // LoadResource throws when a clip is missing, which aborts the rest of Awake.
        pistolShoot = (AudioClip)LoadResource("Sounds/Weapons/Pistol/pistol_shoot");
        uziShoot = (AudioClip)LoadResource("Sounds/Weapons/Uzi/uzi_shoot");
        shotgunShoot = (AudioClip)LoadResource("Sounds/Weapons/Shotgun/shotgun_shoot");
        minigunShoot = (AudioClip)LoadResource("Sounds/Weapons/Minigun/minigun_shoot");
        laserShoot = (AudioClip)LoadResource("Sounds/Weapons/Laser/laser_shoot");
        flamethrowerShoot = (AudioClip)LoadResource("Sounds/Weapons/Flamethrower/flamethrower_shoot");
        sniperShoot = (AudioClip)LoadResource("Sounds/Weapons/SniperRifle/sniperrifle_shoot");
        rocketShoot = (AudioClip)LoadResource("Sounds/Weapons/RocketLauncher/rocketlauncher_shoot");
        rocketExplosionSound = (AudioClip)LoadResource("Sounds/Weapons/RocketLauncher/rocketlauncher_explosion");
        teslaShoot = (AudioClip)LoadResource("Sounds/Weapons/TeslaCoil/teslacoil_shoot");
        hitSound = (AudioClip)LoadResource("Sounds/hit");
        dieSound = (AudioClip)LoadResource("Sounds/die");
        ingameMusic = (AudioClip)LoadResource("Sounds/ingame_music");

        // Preallocates the shared query buffer.
        possibleCollisionsList.Capacity = 40;

        // The street light is a Character given a tiny collision radius, marked alive and given a
        // very large lifePoints value, then inserted into the grid cell under it.
        streetLight = GameObject.Find("StreetLight").GetComponent<Character>();
        streetLight.CollisionRadius = 0.01f;
        streetLight.IsDead = false;
        streetLight.lifePoints = 9999999;
        addToCollisionGrid(streetLight, streetLight.Position.floor());
        this.Player = GameObject.Find("Player").GetComponent<Player>();
        levelCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
        
        // Pixel-perfect view is switched on only when the screen is exactly 768 pixels high.
        if (Screen.height == 768)
        {
        	OT.view.alwaysPixelPerfect = true;
        }
    }

    /// <summary>
    /// Runs after Awake, so the instance and grid exist; the UI components are looked up by scene
    /// name here.
    /// </summary>
    public void Start() {
        NightMode.Get.start();
        levelUI = GameObject.Find("LevelUI").GetComponent<LevelUI>();
        buildUI = GameObject.Find("BuildUI").GetComponent<BuildUI>();
        shopUI = GameObject.Find("ShopUI").GetComponent<ShopUI>();
        tipUI = GameObject.Find("TipUI").GetComponent<TipUI>();
    }

    /// <summary>
    /// Reuses the one scene instance of an effect: activating, moving and restarting it means a
    /// second trigger moves the effect away from the first spot. Simulate with two arguments
    /// restarts the system and advances it 0.005 s including children before Play.
    /// </summary>
    public void TriggerParticle(ParticleSystem particle, Vector3 position) {
        particle.gameObject.SetActiveRecursively(true);
        particle.transform.position = position;
        particle.Simulate(0.005f, true);
        particle.Play(true);
    }

    /// <summary>
    /// On devices reported as 256 MB or less, paths starting with "GUI" get "16" inserted after the
    /// third character, so "GUI/Button" becomes "GUI16/Button". Throws instead of returning null
    /// when nothing loads.
    /// </summary>
    public static UnityEngine.Object LoadResource(string path)
    {
        if (TheGame.is256MBOrLess() && path.StartsWith("GUI"))
        {
            path = path.Insert(3, "16");
        }
        UnityEngine.Object resource = Resources.Load(path);
        if (resource == null)
        {
            throw new System.Exception("Unable to load resource " + path);
        }
        return resource;
    }

    /// <summary>
    /// Does nothing when both coordinates are below zero; otherwise removes the first occurrence of
    /// the object from the cell at the truncated coordinates, and an absent object leaves the cell
    /// unchanged.
    /// </summary>
    public void removeFromCollisionGrid(ZENRITORGameObject gameObject, Vector2 position) {
        if (position.x < 0 && position.y < 0) {
            return;
        }
        collisionGrid[(int) position.x][(int) position.y].Remove(gameObject);
    }

    /// <summary>
    /// No range check: coordinates outside 0..31 make the list indexer throw. Adding the same
    /// object twice stores it twice.
    /// </summary>
    public void addToCollisionGrid(ZENRITORGameObject gameObject, Vector2 position) {
        collisionGrid[(int) position.x][(int) position.y].Add(gameObject);
    }

    /// <summary>
    /// Incremented by each segment or line query; cells are stamped with the current ID so one
    /// query reads a cell at most once.
    /// </summary>
    private int possibleCollisionSearchID = 0;
    private int[][] collisionGridFieldsVisited;

    /// <summary>
    /// Walks the segment in n equal steps, n = max(1, ceil(distance)), so samples are at most one
    /// cell apart, and gathers the 3 by 3 block of cells around each sample. Example: (2.5,2.5) to
    /// (5.5,2.5) gives distance 3, n 3, samples at x 2.5, 3.5, 4.5, 5.5, and cells x 1..6, y 1..3,
    /// each added once. A zero-length segment reads one 3 by 3 block.
    /// </summary>
    public List<ZENRITORGameObject> getPossibleCollisions(Vector2 startPoint, Vector2 endPoint) {
        possibleCollisionsList.Clear();
        possibleCollisionSearchID++;

        float distance = Vector2.Distance(startPoint, endPoint);
        int n = (int) System.Math.Max(1, System.Math.Ceiling(distance));
        for (int i = 0; i <= n; i++) {
            Vector2 point = startPoint + ((float) i / n) * (endPoint - startPoint);
            // Neighbor cells outside the grid are skipped rather than clamped.
            for (int x = (int) point.x - 1; x <= (int) point.x + 1; x++) {
                if (x < 0 || x >= collisionGrid.Count) {
                    continue;
                }
                for (int y = (int) point.y - 1; y <= (int) point.y + 1; y++) {
                    if (y < 0 || y >= collisionGrid[x].Count) {
                        continue;
                    }
                    if (collisionGridFieldsVisited[x][y] != possibleCollisionSearchID) {
                        possibleCollisionsList.AddRange(collisionGrid[x][y]);
                        collisionGridFieldsVisited[x][y] = possibleCollisionSearchID;
                    }
                }
            }
        }
        return possibleCollisionsList;
    }

    /// <summary>
    /// Samples three points per unit of length, n = ceil(distance) * 3, e.g. distance 2.2 gives n 9
    /// and steps of about 0.24. Only the cell under each sample is read, the start point itself is
    /// not sampled, and a zero-length line gives n 0 and returns false. Returns true at the first
    /// obstacle that is neither a Turret nor destroyed.
    /// </summary>
    public bool lineContainsObstacles(Vector2 startPoint, Vector2 endPoint) {
        // Uses its own ID so stamps left by getPossibleCollisions do not hide cells here.
        possibleCollisionSearchID++;

        float distance = Vector2.Distance(startPoint, endPoint);
        int n = (int) System.Math.Ceiling(distance) * 3;
        for (int i = 1; i <= n; i++) {
            Vector2 point = startPoint + ((float) i / n) * (endPoint - startPoint);
            int x = (int)point.x;
            if (x < 0 || x >= collisionGrid.Count) {
                continue;
            }
            int y = (int)point.y;
            if (y < 0 || y >= collisionGrid[x].Count) {
                continue;
            }
            if (collisionGridFieldsVisited[x][y] != possibleCollisionSearchID) {
                foreach (ZENRITORGameObject gameObject in collisionGrid[x][y]) {
                    if (gameObject is Obstacle && !(gameObject is Turret) && !(gameObject as Obstacle).IsDestroyed) {
                        return true;
                    }
                }
                // A cell is stamped only after it is found free of blocking obstacles.
                collisionGridFieldsVisited[x][y] = possibleCollisionSearchID;
            }
        }
        return false;
    }

    /// <summary>
    /// Floors the position and returns the contents of the 3 by 3 block around its cell; the nine
    /// cells are distinct, so no visit stamps are needed.
    /// </summary>
    public List<ZENRITORGameObject> getPossibleCollisions(Vector2 position) {
        possibleCollisionsList.Clear();
        position = position.floor();
        for (int x = (int) position.x - 1; x <= (int) position.x + 1; x++) {
            if (x < 0 || x >= collisionGrid.Count) {
                continue;
            }
            for (int y = (int) position.y - 1; y <= (int) position.y + 1; y++) {
                if (y < 0 || y >= collisionGrid[x].Count) {
                    continue;
                }
                possibleCollisionsList.AddRange(collisionGrid[x][y]);
            }
        }
        return possibleCollisionsList;
    }

    public Vector2 Size {
        get {
            return size;
        }
    }

    public List<ZENRITORGameObject> GameObjects {
        get {
            return gameObjects;
        }
    }

    public void addGameObject(ZENRITORGameObject gameObject) {
        gameObjects.Add(gameObject);
    }

    /// <summary>
    /// Allows a margin of 5 beyond the level, so with size 30 anything below -5 or above 35 on
    /// either axis counts as outside.
    /// </summary>
    private bool isOutsideLevel(Vector2 position) {
        return position.x < -5 || position.y < -5 || position.x > Size.x + 5 || position.y > Size.y + 5;
    }

    /// <summary>
    /// Scratch array shared by updateGameObjects and updateEnemies for iterating a snapshot while
    /// removing from the live list; it grows to twice the needed length when too small.
    /// </summary>
    private ZENRITORGameObject[] gameObjectsCopy = new ZENRITORGameObject[5];

    /// <summary>
    /// First pass marks objects beyond the level margin, then removes every marked object from the
    /// list, deactivates it and destroys the scene object of enemies. Second pass removes marked
    /// objects from every grid cell, so an object marked anywhere leaves both the list and the grid
    /// in the same frame.
    /// </summary>
    public void updateGameObjects(float time) {
        if (gameObjectsCopy.Length < gameObjects.Count) {
            gameObjectsCopy = new ZENRITORGameObject[gameObjects.Count * 2];
        }
        // The array may be longer than the list; only the first n entries belong to this snapshot.
        gameObjects.CopyTo(gameObjectsCopy);
        int n = gameObjects.Count;
        for (int i = 0; i < n; i++) {
            ZENRITORGameObject gameObject = gameObjectsCopy[i];
            if (isOutsideLevel(gameObject.Position)) {
                gameObject.MarkedForRemove = true;
            }
            if (gameObject.MarkedForRemove) {
                gameObjects.Remove(gameObject);
                gameObject.gameObject.SetActiveRecursively(false);
                if (gameObject is Enemy) {
                    Destroy(gameObject.gameObject);
                }
            }
        }

        // Clears the whole array so no stale references remain from earlier, larger snapshots.
        for (int i = 0; i < gameObjectsCopy.Length; i++) {
            gameObjectsCopy[i] = null;
        }

        for (int x = 0; x < collisionGrid.Count; x++) {
            for (int y = 0; y < collisionGrid[x].Count; y++) {

                n = collisionGrid[x][y].Count;
                if (n == 0) {
                    continue;
                }

                if (gameObjectsCopy.Length < n) {
                    gameObjectsCopy = new ZENRITORGameObject[n * 2];
                }
                // Each cell is copied first because Remove shifts the cell list being walked.
                collisionGrid[x][y].CopyTo(gameObjectsCopy);

                for (int i = 0; i < n; i++) {
                    ZENRITORGameObject gameObject = gameObjectsCopy[i];
                    if (gameObject.MarkedForRemove) {
                        collisionGrid[x][y].Remove(gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Test keys: X hits the player for 100, C sets cash and score, V kills every living enemy,
    /// sets cash and score and releases the night mode at once.
    /// </summary>
    private void ApplyDebugKeys()
    {
        if (Input.GetKeyDown(KeyCode.X))
        {
            Level.Get.Player.getHit(100, Vector3.one, Vector3.zero);
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            Store.Get.Cash = 12000;
            Store.Get.Score = 212000;
        }

        if (Input.GetKeyDown(KeyCode.V))
        {
            foreach (Enemy enemy in Level.Get.Enemies)
            {
                if (!enemy.IsDead)
                {
                    enemy.die();
                }
            }
            Store.Get.Cash = 50000;
            Store.Get.Score = 212000;
            NightMode.Get.allReleasedNow();
        }
    }

    /// <summary>
    /// Read by the next Update, which restores the saved state once and resets the flag.
    /// </summary>
    public static bool restoreFromSave = false;
    public static bool hideLevelStart = false;

    /// <summary>
    /// Order per frame: pending restore, object pruning, enemy pruning, the enemy hit-sound timer,
    /// resetting the flamethrower volume that LateUpdate applies, then fading texts.
    /// </summary>
    public void Update() {
        if (restoreFromSave) {
            TheGame.Get.restoreState();
            restoreFromSave = false;
        }
        float time = Time.deltaTime;
        updateGameObjects(time);
        updateEnemies(time);
        Enemy.lastEnemyHitSoundTime += time;
        FlamethrowerBullet.maxVolumeThisFrame = 0;
        foreach (FloatingString floatingString in FloatingStrings) {
            // Alpha falls 0.5 per second, so a text starting at 1 lasts 2 seconds while its offset
            // rises to about 60.
            floatingString.alpha -= time * 0.5f;
            floatingString.offset2D += time * 30;
        }
        for (int i = 0; i < floatingStrings.Count; i++) {
            if (floatingStrings[i].alpha <= 0) {
                // Decrementing i after RemoveAt keeps the next element, which shifted down, from
                // being skipped.
                floatingStrings.RemoveAt(i--);
            }
        }
        if (!isBackgroundMaterialSet) {
            // Enlarges the background sprite to 4096 and tiles its texture 8 by 8 times.
            OTSprite background = GameObject.Find("LevelBackground").GetComponent<OTSprite>();
            background.size = new Vector2(4096, 4096);
            background.material.mainTextureScale = new Vector2(8, 8);
            isBackgroundMaterialSet = true;
        }
    }

    /// <summary>
    /// Hands the flamethrower clip the volume collected in maxVolumeThisFrame once per frame.
    /// </summary>
    public void LateUpdate() {
        // The order in which Update() is called is undefined
        SoundManager.Get.setClipSoundVolume(flamethrowerShoot, FlamethrowerBullet.maxVolumeThisFrame);
    }

    List<float> frameDurations = new List<float>();
    /// <summary>
    /// Keeps the last 300 frame durations and turns their mean into a frame rate, e.g. a mean of
    /// 0.02 s gives 50. OnGUI can run several times per frame, once per GUI event, so one frame may
    /// add several entries.
    /// </summary>
    void OnGUI() {
        frameDurations.Add(Time.deltaTime);
        if (frameDurations.Count > 300) {
            frameDurations.RemoveAt(0);
        }
        float durationSum = 0;
        for (int i = 0; i < frameDurations.Count; i++) {
            durationSum += frameDurations[i];
        }
        float averageDuration = durationSum / frameDurations.Count;
        int frameRate = (int) (1 / averageDuration);
        if (frameRate < 70) {
        }
    }

    /// <summary>
    /// Copies the enemies into the scratch array and removes marked ones from the list only; their
    /// scene objects are destroyed in updateGameObjects. Each slot is cleared as it is read.
    /// </summary>
    void updateEnemies(float time) {
        if (gameObjectsCopy.Length < enemies.Count) {
            gameObjectsCopy = new ZENRITORGameObject[enemies.Count * 2];
        }
        for (int i = 0; i < enemies.Count; i++) {
            gameObjectsCopy[i] = enemies[i];
        }

        int n = enemies.Count;
        for (int i = 0; i < n; i++) {
            Enemy e = (Enemy)gameObjectsCopy[i];
            if (e.MarkedForRemove) {
                enemies.Remove(e);
            }
            gameObjectsCopy[i] = null;
        }
    }

    /// <summary>
    /// Resets the level: marks every object for removal, destroys items, empties the lists and
    /// every grid cell, destroys all enemies and obstacles, then puts the street light back in the
    /// grid.
    /// </summary>
    public void clear() {
        foreach (ZENRITORGameObject gameObject in GameObjects) {
            gameObject.MarkedForRemove = true;
            if (gameObject is Item) {
                Destroy(gameObject.gameObject);
            }
        }
        // Undoes the mark the loop above may have set on the street light.
        streetLight.MarkedForRemove = false;
        gameObjects.Clear();
        possibleCollisionsList.Clear();
        floatingStrings.Clear();
        for (int x = 0; x < collisionGridColumns; x++) {
            for (int y = 0; y < collisionGridRows; y++) {
                collisionGrid[x][y].Clear();
            }
        }
        foreach (Enemy enemy in Enemies) {
            enemy.MarkedForRemove = true;
            Destroy(enemy.gameObject);
        }
        Enemies.Clear();
        foreach (Obstacle obstacle in Obstacles) {
            obstacle.MarkedForRemove = true;
            Destroy(obstacle.gameObject);
        }
        Obstacles.Clear();
        addToCollisionGrid(streetLight, streetLight.Position.floor());
    }

    /// <summary>
    /// Starts at 0.5 and moves toward 0 by day or 0.6 by night in blendToLighting.
    /// </summary>
    float lampValue = 0.5f;

    /// <summary>
    /// Steps the values toward their goal at fixed rates per second and clamps only on the far
    /// side: by day ambient rises 0.05/s to 0.4, diffuse 0.1/s to 0.8, lamp falls 0.2/s to 0; by
    /// night the reverse toward the dark goals. Example: night, lamp 0.5, time 1 gives 0.7, clamped
    /// to 0.6. A night ambient already below its goal is lifted to the goal at once by the Max.
    /// </summary>
    public void blendToLighting(bool day, float time) {
        Vector3 goalAmbient;
        Vector3 goalDiffuse;
        float goalLampValue;
        if (day) {
            goalAmbient = new Vector3(0.4f, 0.4f, 0.4f);
            goalDiffuse = new Vector3(0.8f, 0.8f, 0.8f);
            goalLampValue = 0f;
        } else {
            goalAmbient = Vector3.one * (0.25f - 0.15f * darkness);
            goalDiffuse = new Vector3(0f, 0f, 0f);
            goalLampValue = 0.6f;
        }
        float delta = day ? 1 : -1;
        currentAmbient += Vector3.one * delta * time * 0.05f;
        currentDiffuse += Vector3.one * delta * time * 0.1f;
        lampValue -= delta * time * 0.2f;
        if (day) {
            currentAmbient = new Vector3(Mathf.Min(currentAmbient.x, goalAmbient.x), Mathf.Min(currentAmbient.y, goalAmbient.y), Mathf.Min(currentAmbient.z, goalAmbient.z));
            currentDiffuse = new Vector3(Mathf.Min(currentDiffuse.x, goalDiffuse.x), Mathf.Min(currentDiffuse.y, goalDiffuse.y), Mathf.Min(currentDiffuse.z, goalDiffuse.z));
            lampValue = Math.Max(lampValue, goalLampValue);
        } else {
            currentAmbient = new Vector3(Math.Max(currentAmbient.x, goalAmbient.x), Math.Max(currentAmbient.y, goalAmbient.y), Math.Max(currentAmbient.z, goalAmbient.z));
            currentDiffuse = new Vector3(Math.Max(currentDiffuse.x, goalDiffuse.x), Math.Max(currentDiffuse.y, goalDiffuse.y), Math.Max(currentDiffuse.z, goalDiffuse.z));
            lampValue = Math.Min(lampValue, goalLampValue);
        }
    }

    /// <summary>
    /// True only when the cell's first obstacle is a Turret.
    /// </summary>
    public bool canMountWeapon(Vector2 targetPosition) {
        return getTurret(targetPosition) != null ;
    }

    /// <summary>
    /// Returns the first Obstacle in the cell at the truncated coordinates. Out-of-range
    /// coordinates make the indexer throw; the exception is logged and null is returned.
    /// </summary>
    public Obstacle getObstacle(Vector2 targetPosition) {
        try
        {
            foreach (ZENRITORGameObject gameObject in collisionGrid[(int)targetPosition.x][(int)targetPosition.y]) {
                if (gameObject is Obstacle) {
                    return gameObject as Obstacle;
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        return null;
    }

    /// <summary>
    /// Only the first obstacle in the cell is considered, so a Turret listed after another obstacle
    /// is not found.
    /// </summary>
    public Turret getTurret(Vector2 targetPosition) {
        Obstacle o = getObstacle(targetPosition);
        if (o != null && o is Turret) {
            return o as Turret;
        }
        return null;
    }

    /// <summary>
    /// False when the cell holds any obstacle or is cell (15,15), the middle of a 30 by 30 level.
    /// Unlike getObstacle there is no catch, so coordinates outside the grid throw.
    /// </summary>
    public bool canPlaceItem(Vector2 position) {
        foreach (ZENRITORGameObject gameObject in collisionGrid[(int) position.x][(int) position.y]) {
            if (gameObject is Obstacle) {
                return false;
            }
        }
        if (System.Math.Floor(position.x) == 15 && System.Math.Floor(position.y) == 15) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Starts fully opaque with no offset; Update fades and removes it.
    /// </summary>
    public void addFloatingString(string text, Color color, Vector3 position) {
        FloatingString floatingString = new FloatingString();
        floatingString.text = text;
        floatingString.alpha = 1;
        floatingString.color = color;
        floatingString.position3D = position;
        floatingString.offset2D = 0;
        FloatingStrings.Add(floatingString);
    }

    /// <summary>
    /// Sets the pause flag, refreshes music and enables both menu components found by scene name;
    /// Unpause turns them off again.
    /// </summary>
    public void Pause() {
        isPaused = true;
        MenuUI.UpdateMusic();
        GameObject.Find("MenuUI").GetComponent<MenuUI>().enabled = true;
        GameObject.Find("MenuBackgroundUI").GetComponent<MenuBackgroundUI>().enabled = true;
    }

    public void Unpause() {
        isPaused = false;
        // The player's controller is set to locked on resuming.
        Player.controller.Locked = true;
        MenuUI.UpdateMusic();
        GameObject.Find("MenuUI").GetComponent<MenuUI>().enabled = false;
        GameObject.Find("MenuBackgroundUI").GetComponent<MenuBackgroundUI>().enabled = false;
    }

    /// <summary>
    /// Assigned in Awake from the object named "MainCamera".
    /// </summary>
    public Camera levelCamera;


    /// <summary>
    /// Player is found in Awake; the UI fields below are filled in Start.
    /// </summary>
    public Player Player;
    public GameMode CurrentMode;
    public LevelUI levelUI;
    public BuildUI buildUI;
    public ShopUI shopUI;
    public TipUI tipUI;

    /// <summary>
    /// One fading label at a world position; alpha goes from 1 to 0 and offset2D grows while Update
    /// advances it.
    /// </summary>
    public class FloatingString {
        public string text;
        public Vector3 position3D;
        public float alpha;
        public float offset2D;
        public Color color;
    }
}
