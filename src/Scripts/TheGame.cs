/*
 * Acts as the scene's persistent game controller: it registers the fixed achievement list, applies
 * frame-rate and options setup, starts several text downloads and polls them each frame, and
 * receives Game Center and page callbacks that update static flags, scores and ranks. Update
 * reports achievements whose condition was met and, every 60 frames, calls OnMyApplicationPause to
 * write a snapshot of the current night or day game into PlayerPrefs. The snapshot is a flat
 * key/value dictionary guarded by an MD5-derived float checksum. restoreState reads that
 * dictionary back, checks the checksum, and rebuilds the store, player, obstacles, items and
 * enemies from it.
 */
using System;
using System.Linq;
using System.IO;

using UnityEngine;

using System.Collections.Generic;

public class TheGame : MonoBehaviour
{
	private static TheGame instance;
    /// <summary>
    /// Runs when Unity constructs the component, so the static instance points at the most recently
    /// constructed TheGame.
    /// </summary>
    public TheGame() : base()
	{
		instance = this;
        // The list is static and outlives scene reloads, so the Count check fills it only once per
        // process; the strings match the AchievementID names in the same order.
        if (achievements.Count == 0)
        {
            achievements.Add(new ZENRITORAchievement("no_buying"));
            achievements.Add(new ZENRITORAchievement("no_barricades"));
            achievements.Add(new ZENRITORAchievement("no_damage"));
            achievements.Add(new ZENRITORAchievement("sniper"));
            achievements.Add(new ZENRITORAchievement("rocket"));
            achievements.Add(new ZENRITORAchievement("shotgun"));
            achievements.Add(new ZENRITORAchievement("perfect"));
            achievements.Add(new ZENRITORAchievement("explosive"));
            achievements.Add(new ZENRITORAchievement("turrets"));
            achievements.Add(new ZENRITORAchievement("score1"));
            achievements.Add(new ZENRITORAchievement("score2"));
            achievements.Add(new ZENRITORAchievement("score3"));
            achievements.Add(new ZENRITORAchievement("score4"));
            achievements.Add(new ZENRITORAchievement("score5"));
            achievements.Add(new ZENRITORAchievement("score6"));
            achievements.Add(new ZENRITORAchievement("score7"));
        }
	}

    /// <summary>
    /// Returns whichever TheGame the constructor set last, or null before any has been constructed.
    /// </summary>
    public static TheGame Get
    {
        get
        {
            return instance;
        }
    }
    
    public AudioClip menuMusic;
    public AudioClip selection;
	
    public static int SoundVolume = 5;
	public static int MusicVolume = 5;

	public static bool Vibrations = false;
	
	public static bool wasBuildTutorialShown = false;
	public static bool wasWeaponTutorialShown = false;
	public static bool wasArmTutorialShown = false;
    public static bool wasStoreTutorialShown = false;
    public static bool wasDraggingTutorialShown = false;

	
	public static bool valuesRestored = false;
	public static bool isLevel = false;
	
	public static int timesPlayed = 0;

    public static bool IsBrowser = true;
    public static bool hasRatedGame = false;
    public static int hintsShown = 0;

	public static bool hasPremium = false;
	public static bool HasExtraCash = false;
    public static bool isEnteringPromoCode = false;

    public bool IsFinal;

    public static bool isKongregateInitialized = false;
    public static bool voted1 = false;
    public static bool voted2 = false;
    public static bool voted3 = false;
    /// <summary>
    /// Invoked by name from the page script that Awake injects, passing user info that is not read
    /// here; it only sets isKongregateReady.
    /// </summary>
    void OnKongregateAPILoaded(string userInfoString)
    {
        isKongregateReady = true;
    }
    /// <summary>
    /// Forwards the name and value to the page's kongregate.stats.submit function through
    /// Application.ExternalCall.
    /// </summary>
    public static void submitStatistic(string statName, int statValue)
    {
        Application.ExternalCall("kongregate.stats.submit", statName, statValue);
    }
    
    private static bool isGameCenterInitialized = false;
    public static bool isGameCenterAvailable = false;
    public static bool isPendingAuthentication = false;
    public static bool hasReportingScoreFailed = false;

    /// <summary>
    /// These stay -1 until scoresForPlayerIdLoaded finds a matching score record and writes its
    /// rank or value.
    /// </summary>
    public static int lastPlayerRank = -1;
    public static int localPlayerRank = -1;
    public static int localPlayerScore = -1;

    public static bool lastScoresRequested = false;
    public static bool isReportingScore = false;
    public static string lastPlayerID = string.Empty;
    public static string lastPlayerID2 = string.Empty;
    public static string promoCode = string.Empty;
    /// <summary>
    /// Holds the "min max" text parsed in Update; the default "2 4" matches the defaults of
    /// adRangeMin and adRangeMax.
    /// </summary>
    public static string adRandomRange = "2 4";
    public static int adRangeMin = 2;
    public static int adRangeMax = 4;
    /// <summary>
    /// Update walks this list each frame to report achievements, and achievementsLoaded walks it to
    /// mark entries already completed on the server.
    /// </summary>
    public static List<ZENRITORAchievement> achievements = new List<ZENRITORAchievement>();
    public static bool isObtainingScore = false;

    /// <summary>
    /// One achievement's flags: conditionMet is the request, canReceive gates it, and awarded makes
    /// sure Update reports it at most once.
    /// </summary>
    public class ZENRITORAchievement
    {
        public ZENRITORAchievement(string name)
        {
            this.name = name;
            canReceive = true;
        }
        public string name;
        public bool awarded;
        public bool conditionMet;
        public bool canReceive;
    }
    public enum AchievementID
    {
        no_buying,
        no_barricades,
        no_damage,
        sniper,
        rocket,
        shotgun,
        perfect,
        explosive,
        turrets,
        score1,
        score2,
        score3,
        score4,
        score5,
        score6,
        score7
    }
    
    /// <summary>
    /// Pending downloads started by ObtainLastScore (and newsletterWWW by the prompt handler);
    /// Update copies each result once progress reaches 1, then sets the field to null so it is
    /// handled only once.
    /// </summary>
    private static WWW anchor1;
    private static WWW anchor2;

    private static WWW promoCodeWWW;
    private static WWW adRandomRangeWWW;
    private static WWW newsletterWWW;

    public static bool isKongregateReady = false;
    
    public void Awake()
    {
        // isLevel is true only when the loaded scene is named "MainScene2".
        isLevel = Application.loadedLevelName == "MainScene2";
        
        // The static flag makes the JavaScript injection run once per process even if Awake runs
        // again after a scene reload. The script passes this object's name and the callback name
        // so the page can call OnKongregateAPILoaded on it.
        if (!isKongregateInitialized)
        {
            isKongregateInitialized = true;
            Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('" +
            this.gameObject.name + "',\t " + "'OnKongregateAPILoaded');};");
        }
    }
    
	
	private static bool desiredResolutionApplied = false;
	
	private static int width;
	private static int height;
	
		
	/// <summary>
	/// Width and Height call ApplyDesiredResolution while desiredResolutionApplied is false, so the
	/// returned size is the live Screen size.
	/// </summary>
	public static int Width
	{
		get {
			if (!desiredResolutionApplied)
				ApplyDesiredResolution();
			return width;
		}
	}
		
	public static int Height
	{
		get {
			if (!desiredResolutionApplied)
				ApplyDesiredResolution();
			return height;
		}
	}

	/// <summary>
	/// Copies Screen.width and Screen.height into the cached fields; the flag is left unchanged
	/// here.
	/// </summary>
	private static void ApplyDesiredResolution()
	{
		width = Screen.width;
		height = Screen.height;
	}

    /// <summary>
    /// The ratio threshold is about 1.728: 1920x1080 gives 1.778 and returns true, while 1280x800
    /// gives 1.6 and returns false.
    /// </summary>
    public static bool is169()
    {
        return ((float)Width / (float)Height > 16f / 9f - 0.05f);
    }
	
    /// <summary>
    /// The ratio threshold is about 1.383: 1024x768 gives 1.333 and returns true, while 1136x640
    /// gives 1.775 and returns false.
    /// </summary>
    public static bool is43()
    {
        return ((float)Width / (float)Height < 4f / 3f + 0.05f);
    }

    public static bool is256MBOrLess()
    {
        return false;
    }

    public static bool IsTrial( )
	{
		return false;
	}
	public static void buyFull()
	{
	}
    public void Start()
    {
        // Vsync is turned off because Unity ignores targetFrameRate while vSyncCount is non-zero.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
        Debug.Log("Application.targetFrameRate = " + Application.targetFrameRate);

        menuMusic = (AudioClip)Level.LoadResource("Sounds/menu_music");
        selection = (AudioClip)Level.LoadResource("Sounds/selection");

		// The static flag means OptionsUI.RestoreValues runs once per process, not once per scene.
		if (!valuesRestored)
		{
			OptionsUI.RestoreValues();
			valuesRestored = true;
		}

        // The downloads start again whenever either player ID is still empty, for example when an
        // earlier download returned empty text.
        if (lastPlayerID.Equals(string.Empty) || lastPlayerID2.Equals(string.Empty))
        {
            ObtainLastScore();
        }

        string[] cats = { "premiumweapons" };
    }
    public void Update()
    {
        // Progress is compared with exactly 1, so each block runs on the first frame after its
        // download completes; a null text becomes the field's default.
        if (anchor1 != null && anchor1.progress == 1)
        {
            Debug.Log(anchor1.text);
            lastPlayerID = anchor1.text;
            if (lastPlayerID == null)
                lastPlayerID = "";
            anchor1 = null;
        }
        if (anchor2 != null && anchor2.progress == 1)
        {
            Debug.Log(anchor2.text);
            lastPlayerID2 = anchor2.text;
            if (lastPlayerID2 == null)
                lastPlayerID2 = "";
            anchor2 = null;
        }
        if (promoCodeWWW != null && promoCodeWWW.progress == 1)
        {
            Debug.Log(promoCodeWWW.text);
            promoCode = promoCodeWWW.text;
            if (promoCode == null)
                promoCode = "";
            promoCodeWWW = null;
        }
        // A null text falls back to the "2 4" default before parsing.
        if (adRandomRangeWWW != null && adRandomRangeWWW.progress == 1)
        {
            Debug.Log(adRandomRangeWWW.text);
            adRandomRange = adRandomRangeWWW.text;
            if (adRandomRange == null)
                adRandomRange = "2 4";
            adRandomRangeWWW = null;
            try
            {
                // With "3 7", IndexOf(' ') is 1, so min is parsed from "3" and max from "7", and
                // nightsUntilAd is set to 3. Text without a space makes Substring(0, -1) throw,
                // and the empty catch keeps the previous min and max.
                adRangeMin = int.Parse(adRandomRange.Substring(0, adRandomRange.IndexOf(' ')));
                adRangeMax = int.Parse(adRandomRange.Substring(adRandomRange.IndexOf(' ') + 1));
                NightMode.nightsUntilAd = adRangeMin;
            }
            catch (Exception) { }
        }
        if (newsletterWWW != null && newsletterWWW.progress == 1)
        {
            newsletterWWW = null;
        }
        // Runs at most once per process: both ID downloads must be finished (their fields set to
        // null) and Game Center must be available before the two players' scores are requested.
        if (!lastScoresRequested &&
            anchor1 == null & anchor2 == null &&
            isGameCenterAvailable)
        {
            lastScoresRequested = true;
            GameCenterBinding.retrieveScoresForPlayerId(lastPlayerID);
            GameCenterBinding.retrieveScoresForPlayerId(lastPlayerID2);
        }

        // Setting awarded before reporting means each achievement is reported at most once per
        // process, however long conditionMet stays true.
        foreach (ZENRITORAchievement achievement in achievements)
        {
            if (!achievement.awarded && achievement.canReceive && achievement.conditionMet)
            {
                achievement.awarded = true;
                GameCenterBinding.reportAchievement(achievement.name, 100);
                MonoBehaviour.print("Awarded achievement " + achievement.name);
            }
        }

        // At the 60 fps target this saves a snapshot about once a second.
        updatecounter++;
        if (updatecounter == 60)
        {
            updatecounter = 0;
            OnMyApplicationPause(true);
        }
    }
    private int updatecounter = 0;

	private static void InitGameCenter()
    {
	}
	
	public static void AuthenticatePlayer()
	{
	}
	
	/// <summary>
	/// Marks Game Center usable and requests the achievement list; achievementsLoaded marks
	/// completed entries awarded so that Update does not report them again.
	/// </summary>
	private static void playerAuthenticated()
    {
		isPendingAuthentication = false;
		isGameCenterAvailable = true;

		Debug.Log("playerAuthenticated");

        // Populate achievements
        GameCenterBinding.getAchievements();
    }

    private static void playerFailedToAuthenticate( string error )
    {
		isPendingAuthentication = false;
		isGameCenterAvailable = false;
		Debug.Log("playerFailedToAuthenticate: " + error);
    }

    private static void playerLoggedOut()
    {
		isGameCenterAvailable = false;
		Debug.Log("playerLoggedOut");
    }
    
    private static void scoresLoaded(List<GameCenterScore> scores)
    {
        Debug.Log("scoresLoaded");
		foreach (GameCenterScore score in scores) {
			Debug.Log(score);
		}
    }

    private static void retrieveScoresFailed( string error )
    {
        Debug.Log("retrieveScoresFailed: " + error);
    }

    /// <summary>
    /// Clears isObtainingScore, which requestLocalPlayerScore set, so a failed request also ends
    /// the pending state.
    /// </summary>
    private static void retrieveScoresForPlayerIdFailed(string error)
    {
        isObtainingScore = false;
        Debug.Log("retrieveScoresForPlayerIdFailed: " + error);
    }
    
    /// <summary>
    /// An "OK!" button records that the game was rated and stores the options at once. Any text
    /// other than "Buy now", "OK!" included, also reaches the else branch.
    /// </summary>
    private static void alertButtonClicked( string text )
    {
        if (text.Equals("OK!"))
        {
            hasRatedGame = true;
            MonoBehaviour.print("hasRatedGame = true;");
            OptionsUI.StoreValues();
        }
        
        if (text.Equals("Buy now"))
        {
            buyFull();
        }
        else 
        {
            MonoBehaviour.print("cancelled");
        }
    }

    /// <summary>
    /// Handles the prompt text as an email address only when no promo code is being entered.
    /// </summary>
    private static void singleFieldPromptTextEntered(string text)
    {
        if (!isEnteringPromoCode)
        {
            bool valid = true;
            if (!text.Contains("@"))
                valid = false;
            else if (!text.Substring(text.IndexOf('@')).Contains('.'))
                valid = false;

            if (!valid)
                return;
            // The '@' is replaced with a marker string before the address is appended to the query
            // unescaped. HasExtraCash is then set and stored without waiting for the response.
            text = text.Replace("@", "2222AT2222");
            string url = "http://www.cyrevan.example/_newsletter/signup.php5" +
                "?tag=" + "yazdfree" +
                "&email=" + text;
            newsletterWWW = new WWW(url);
            HasExtraCash = true;
            OptionsUI.StoreValues();
        }
    }

    private static void scoresForPlayerIdLoaded( List<GameCenterScore> scores )
    {
        isObtainingScore = false;
        Debug.Log("scoresForPlayerIdLoaded");
		foreach (GameCenterScore score in scores) {
			Debug.Log(score);
		}

        // When several records match the two downloaded IDs, the last one in the list sets
        // lastPlayerRank. The local player's value also raises NightMode.bestScore but never
        // lowers it.
        foreach (GameCenterScore score in scores)
        {
            if (score.playerId.Equals(lastPlayerID) ||
                score.playerId.Equals(lastPlayerID2))
            {
                lastPlayerRank = score.rank;
            }
            if (score.playerId.Equals(GameCenterBinding.playerIdentifier()))
            {
                localPlayerScore = (int)score.value;
                NightMode.bestScore = Math.Max(localPlayerScore, NightMode.bestScore);
                localPlayerRank = score.rank;
            }
        }
    }

    /// <summary>
    /// Only entries marked completed on the server change anything; matching is by exact name, so a
    /// server identifier with no local entry is ignored.
    /// </summary>
    public static void achievementsLoaded(List<GameCenterAchievement> list)
    {
        foreach (GameCenterAchievement achievement in list)
        {
            if (achievement.completed)
            {
                foreach (ZENRITORAchievement zenritorAchievement in achievements)
                {
                    if (zenritorAchievement.name.Equals(achievement.identifier))
                    {
                        zenritorAchievement.awarded = true;
                    }
                }
            }
        }
	}
	
	public static void reportAchievementFailed(string text)
	{
		MonoBehaviour.print("reportAchievementFailed:" + text);
	}
	public static void reportAchievementFinished(string text)
	{
		MonoBehaviour.print("reportAchievementFinished:" + text);
	}
	
	public static void retrieveAchievementMetadataFailed(string text)
	{
		MonoBehaviour.print("retrieveAchievementMetadataFailed:" + text);
	}

    public static void achievementMetadataLoaded(List<GameCenterAchievementMetadata> list)
    {
        MonoBehaviour.print("achievementMetadataLoaded");
	}

	/// <summary>
	/// isObtainingScore stays true until scoresForPlayerIdLoaded or retrieveScoresForPlayerIdFailed
	/// clears it.
	/// </summary>
	public static void requestLocalPlayerScore()
    {
        Debug.Log("requestLocalPlayerScore()");
        isObtainingScore = true;
        GameCenterBinding.retrieveScoresForPlayerId(GameCenterBinding.playerIdentifier());
    }
    
    /// <summary>
    /// After a successful report the local player's score is fetched again, so localPlayerScore and
    /// localPlayerRank reflect the new submission.
    /// </summary>
    private static void reportScoreFinished(string category)
    {
        isReportingScore = false;
        Debug.Log("reportScoreFinished for category: " + category);
        requestLocalPlayerScore();
    }
    
    private static void reportScoreFailed( string error )
    {
        isReportingScore = false;
        hasReportingScoreFailed = true;
        Debug.Log("reportScoreFailed: " + error);
    }
    
    /// <summary>
    /// Starts four downloads without waiting; Update collects each one when it finishes.
    /// </summary>
    private static void ObtainLastScore()
    {
        anchor1 = new WWW("http://www.cyrevan.example/_zenritor/anchor.htm");
        anchor2 = new WWW("http://www.cyrevan.example/_zenritor/anchor2.htm");
        promoCodeWWW = new WWW("http://www.cyrevan.example/_zenritor/promocode.htm");
        adRandomRangeWWW = new WWW("http://www.cyrevan.example/_zenritor/randomrange.htm");
    }

    /// <summary>
    /// Builds a float fingerprint of the snapshot by joining the hash codes of all values in key
    /// enumeration order, so the same values in a different order give a different result.
    /// </summary>
    float stateChecksum(Dictionary<string, object> state)
    {
        string str = "";
        foreach (string key in state.Keys)
        {
            str += state[key].GetHashCode();
        }
		
        string s = getMD5String(str);

        string hexValue = s.Substring(0, 8);  // Getting the first 8 Character of the hash because the whole is not fitted in the Digit
        // Eight hex characters are 32 bits and fit in a uint: "80000000" parses to 2147483648.
        uint intAgain = uint.Parse(hexValue, System.Globalization.NumberStyles.HexNumber);

        // Dividing by about 2^32 maps the uint into 0..1, so "80000000" gives about 0.5 and
        // "ffffffff" gives about 1.0.
        float result = ((float)intAgain / 4.2949673E+09f);
        
        return result;
    }
    
	/// <summary>
	/// Writes a snapshot of the running game to PlayerPrefs; any exception during capture or
	/// writing is swallowed, so that tick saves nothing further.
	/// </summary>
	private void OnMyApplicationPause(bool pauseStatus)
    {
		try
		{
		
	        Dictionary<string, object> state = new Dictionary<string, object>();
	
	        Debug.Log( "OnApplicationPause()" );
	        
	        if (Level.Get == null)
			{
	            return;
			}
	
	        // Outside night or day mode, or while a tutorial step is active, the stored key list
	        // is deleted, so restoreState afterwards finds no snapshot.
	        if (!(Level.Get.CurrentMode is NightMode || Level.Get.CurrentMode is DayMode)
	            || NightMode.Get.tutorialStep != -1)
			{
				PlayerPrefs.DeleteKey("storedKeys");
				PlayerPrefs.Save();
	            return;
			}
	
	        state["CurrentMode"] = Level.Get.CurrentMode.GetType().Name;
	        if (NightMode.Get.tutorialStep != -1)
			{
	            state["CurrentMode"] = "DemoMode";
			}
	        state["PlayerPosition"] = Level.Get.Player.Position;
	        state["PlayerLifePoints"] = Level.Get.Player.lifePoints;
	        state["PlayerWeapon"] = Level.Get.Player.currentWeapon;
	
	        state["Score"] = Store.Get.Score;
	        state["Cash"] = Store.Get.Cash;
	        state["CashSpent"] = Store.Get.CashSpent;
	        state["KillCount"] = Store.Get.Killed;

            // These addItem calls are paired with removeItem calls that use the same index and
            // flag after the store loop, so their effect applies while the store items are written
            // into the snapshot.
            if (Level.Get.Player.getCurrentWeapon().getAmmoBarValue() == 1f)
            {
                int index = Store.Get.findItemIndex(Level.Get.Player.getCurrentWeapon().getWeaponId(), Store.StoreItem.ItemType.Weapon);
                Store.Get.addItem(index, true);
            }
            int index2 = Store.Get.findItemIndex(Level.Get.Player.getCurrentWeapon().getWeaponId(), Store.StoreItem.ItemType.Weapon);
            Store.Get.addItem(index2, false);

            int i = 0;
	        // Items are written under their list index i; restoreState reads them back by index,
	        // so the store's item count must match at restore time.
	        foreach (Store.StoreItem item in Store.Get.items)
	        {
	            state["StoreItemName" + i] = item.name;
	            state["StoreItemType" + i] = (int)item.itemType;
	            state["StoreItemID" + i] = item.id;
	            state["StoreItemPrice" + i] = item.price;
	            state["StoreItemAvailable" + i] = item.available;
	            state["StoreItemIsSale" + i] = item.isSale;
	
	            state["StoreItemAmmoPrice" + i] = item.ammoPrice;
	            state["StoreItemAvailableAmmo" + i] = item.availableAmmo;
	            state["StoreItemIsAmmoSale" + i] = item.isAmmoSale;
	
	            state["StoreItemWasPurchased" + i] = item.wasPurchased;
	            state["StoreItemNotInTrial" + i] = item.notInTrial;
	            i++;
	        }

            if (Level.Get.Player.getCurrentWeapon().getAmmoBarValue() == 1f)
            {
                int index = Store.Get.findItemIndex(Level.Get.Player.getCurrentWeapon().getWeaponId(), Store.StoreItem.ItemType.Weapon);
                Store.Get.removeItem(index, true);
            }
            int index3 = Store.Get.findItemIndex(Level.Get.Player.getCurrentWeapon().getWeaponId(), Store.StoreItem.ItemType.Weapon);
            Store.Get.removeItem(index3, false);
            
	        state["CurrentNight"] = NightMode.Get.CurrentNight;
	        state["BestScore"] = NightMode.bestScore;
	        state["CurrentDamage"] = NightMode.Get.currentDamage;
	        state["CurrentSpeed"] = NightMode.Get.currentSpeed;
	        state["CurrentToughness"] = NightMode.Get.currentToughness;
	        state["ExtraSpeedChance"] = NightMode.Get.extraSpeedChance;
	        state["LastEnemyReleasedTime"] = NightMode.Get.lastEnemyReleasedTime;
	        state["NightDurationTime"] = NightMode.Get.nightDurationTime;
	        state["ReleasedEnemies"] = NightMode.Get.releasedEnemies;
	        state["StartReleasingZombiesTime"] = NightMode.Get.startReleasingZombiesTime;
	        state["TimeToReleaseAllEnemies"] = NightMode.Get.timeToReleaseAllEnemies;
	        state["TotalEnemiesToRelease"] = NightMode.Get.totalEnemiesToRelease;
	
	        // Obstacles and the live enemies and items below get consecutive indexes from 0,
	        // because restoreState stops at the first missing index.
	        for (int i2 = 0; i2 < Level.Get.Obstacles.Count; i2++)
	        {
	            Obstacle obstacle = Level.Get.Obstacles[i2];
	            state["ObstacleType" + i2] = obstacle.GetType().Name;
	            state["ObstacleLifePoints" + i2] = obstacle.lifePoints;
	            state["ObstaclePosition" + i2] = obstacle.Position;
	            state["ObstacleCollisionEnabled" + i2] = obstacle.CollisionEnabled;
	            if (Level.Get.Obstacles[i2] is Turret)
	            {
	                Turret t = (Turret)Level.Get.Obstacles[i2];
	                if (t.getWeapon() != null)
	                    state["ObstacleWeapon" + i2] = t.getWeapon().getWeaponId();
	            }
	        }
	        // The added list stops one object from being written twice if it appears more than
	        // once in GameObjects; collected items are skipped.
	        List<ZENRITORGameObject> added = new List<ZENRITORGameObject>();
	        int itemIndex = 0;
	        foreach (ZENRITORGameObject levelObject in Level.Get.GameObjects)
	        {
	            if ((levelObject is Item) && !((Item)levelObject).collected && !added.Contains(levelObject))
	            {
	                state["ItemType" + itemIndex] = levelObject.GetType().Name;
	                state["ItemPosition" + itemIndex] = levelObject.Position;
	                state["ItemLifeTime" + itemIndex] = ((Item)levelObject).LifeTime;
	                itemIndex++;
	                added.Add(levelObject);
	            }
	        }
	        
	        int j = 0;
	        // Dead enemies are skipped without advancing j, so saved indexes stay consecutive.
	        foreach (Enemy enemy in Level.Get.Enemies)
	        {
	            if (enemy.IsDead)
	            {
	                continue;
	            }
	
	            state["EnemyType" + j] = (int)enemy.type;
	            state["EnemyPosition" + j] = enemy.Position;
	            state["EnemyLifePoints" + j] = enemy.lifePoints;
	            state["EnemyDamage" + j] = enemy.damage;
	            state["EnemyBaseSpeed" + j] = enemy.baseSpeed;
	            state["EnemyExtraSpeed" + j] = enemy.extraSpeed;
	            state["EnemyBaseExtraSpeedChance" + j] = enemy.baseExtraSpeedChance;
	            state["EnemyTimeLeftForNextAttack" + j] = enemy.timeLeftForNextAttack;
	            state["EnemyMovementVector" + j] = enemy.MovementVector;
	            state["EnemyRotation" + j] = enemy.Rotation;
	            j++;
	        }
	
	        // The checksum goes under its own key, which is not in the stored key list, so it is
	        // not part of the state it covers.
	        PlayerPrefs.SetFloat("fCurrentTimeLeft", stateChecksum(state));
	        
	        string keysStr = string.Empty;
	        
	        // Each key gets a one-letter type prefix in the key list. For example Score=120 (int)
	        // and PlayerPosition=(1,2) (Vector2) give "iScore;2PlayerPosition;" and the floats
	        // PlayerPosition=1 and PlayerPosition__y=2.
	        foreach (string key in state.Keys)
	        {
	            object value = state[key];
	            string forceStr = null;
	            
	            if (value is int)
	            {
	                PlayerPrefs.SetInt(key, (int)value);
	                forceStr = "i" + key;
	            }
	            if (value is bool)
	            {
	                PlayerPrefs.SetInt(key, (bool)value ? 1 : 0);
	                forceStr = "b" + key;
	            }
	            if (value is string)
	            {
	                PlayerPrefs.SetString(key, value as string);
	                forceStr = "s" + key;
	            }
	            if (value is float)
	            {
	                PlayerPrefs.SetFloat(key, (float)value);
	                forceStr = "f" + key;
	            }
	            if (value is Vector2)
	            {
	                PlayerPrefs.SetFloat(key, ((Vector2)value).x);
	                PlayerPrefs.SetFloat(key + "__y", ((Vector2)value).y);
	                forceStr = "2" + key;
	            }
	            if (value is Vector3)
	            {
	                PlayerPrefs.SetFloat(key, ((Vector3)value).x);
	                PlayerPrefs.SetFloat(key + "__y", ((Vector3)value).y);
	                PlayerPrefs.SetFloat(key + "__z", ((Vector3)value).z);
	                forceStr = "3" + key;
	            }
	            
	            keysStr += forceStr + ";";
	        }
	        
	        // Removes the trailing ';' so Split in restoreState yields no empty last entry.
	        keysStr = keysStr.Substring( 0, keysStr.Length - 1 );
	        PlayerPrefs.SetString("storedKeys", keysStr);
			PlayerPrefs.Save();
		}
		catch (System.Exception)
		{
		}
    }
    
    /// <summary>
    /// Hashes the ASCII bytes of the text and returns the 16-byte MD5 as 32 lowercase hex
    /// characters, two per byte.
    /// </summary>
    public static string getMD5String (string text) {
        byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes(text);

        //Genearte the Cryptograpic MD5 hash from the new value.
        System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();
        byte[] hashed = md5Hasher.ComputeHash(asciiBytes);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < hashed.Length; i++)
        {
            sb.Append(hashed[i].ToString("x2"));
        }
        string hash = sb.ToString();

        return (hash);
    }

    /// <summary>
    /// Rebuilds the game from the snapshot written by OnMyApplicationPause; it returns without
    /// change if there is no key list or the checksum does not match.
    /// </summary>
    public void restoreState()
    {
        Dictionary<string, object> state = new Dictionary<string, object>();

        if (!PlayerPrefs.HasKey("storedKeys"))
            return;
        
        string keysStr = PlayerPrefs.GetString("storedKeys");
        // Each entry's first character selects the PlayerPrefs getter and the rest is the key, so
        // "2PlayerPosition" reads PlayerPosition and PlayerPosition__y into a Vector2.
        string[] keys = keysStr.Split(';');

        foreach (string storedKey in keys)
        {
            string key = storedKey.Substring(1);

            if (storedKey[0] == 'i')
            {
                state.Add(key, PlayerPrefs.GetInt(key));
            }
            if (storedKey[0] == 'b')
            {
                state.Add(key, PlayerPrefs.GetInt(key) == 1);
            }
            if (storedKey[0] == 's')
            {
                state.Add(key, PlayerPrefs.GetString(key));
            }
            if (storedKey[0] == 'f')
            {
                state.Add(key, PlayerPrefs.GetFloat(key));
            }
            if (storedKey[0] == '2')
            {
                state.Add(key, new Vector2(PlayerPrefs.GetFloat(key), PlayerPrefs.GetFloat(key + "__y")));
            }
            if (storedKey[0] == '3')
            {
                state.Add(key, new Vector3(PlayerPrefs.GetFloat(key), PlayerPrefs.GetFloat(key + "__y"), PlayerPrefs.GetFloat(key + "__z")));
            }
        }
        
        // The key list is deleted before the check, so a snapshot is used at most once whether or
        // not it passes.
        PlayerPrefs.DeleteKey("storedKeys");

        // The keys were re-added in their saved order, so the checksum is computed over the same
        // sequence; the float must match exactly.
        if (stateChecksum(state) != PlayerPrefs.GetFloat("fCurrentTimeLeft", 0f))
        	return;

        if (state != null)
        {
            // Level.Get.clear runs first, and only then are score, cash and the player restored
            // from the snapshot.
            if (state["CurrentMode"].Equals("DayMode") || state["CurrentMode"].Equals("NightMode"))
            {
                Level.Get.clear();

                Store.Get.Score = (int)state["Score"];
                Store.Get.Cash = (float)state["Cash"];
                Store.Get.CashSpent = (int)state["CashSpent"];
                Store.Get.Killed = (int)state["KillCount"];

                Level.Get.Player.respawn();
                Level.Get.Player.Position = (Vector2)state["PlayerPosition"];
                Level.Get.Player.lifePoints = (float)state["PlayerLifePoints"];

                if (state["CurrentMode"].Equals("DayMode"))
                    DayMode.Get.start();
                if (state["CurrentMode"].Equals("NightMode"))
                {
                    GameObject.Find("LevelUI").GetComponent<LevelUI>().enabled = false;
                    GameObject.Find("NextNightUI").GetComponent<NextNightUI>().enabled = true;
                }

                // Overwrites the existing store items in place by index, so the snapshot must hold
                // one entry per current item.
                for (int it = 0; it < Store.Get.items.Count; it++)
                {
                    Store.StoreItem item = Store.Get.items[it];

                    item.name = (string)state["StoreItemName" + it];
                    item.itemType = (Store.StoreItem.ItemType)(int)state["StoreItemType" + it];
                    item.id = (int)state["StoreItemID" + it];
                    item.price = (int)state["StoreItemPrice" + it];
                    item.available = (int)state["StoreItemAvailable" + it];
                    item.isSale = (bool)state["StoreItemIsSale" + it];

                    item.ammoPrice = (int)state["StoreItemAmmoPrice" + it];
                    item.availableAmmo = (int)state["StoreItemAvailableAmmo" + it];
                    item.isAmmoSale = (bool)state["StoreItemIsAmmoSale" + it];

                    item.wasPurchased = (bool)state["StoreItemWasPurchased" + it];
                    item.notInTrial = (bool)state["StoreItemNotInTrial" + it];
                }
                Level.Get.Player.changeWeapon((int)state["PlayerWeapon"]);

                NightMode.Get.CurrentNight = (int)state["CurrentNight"];
                NightMode.bestScore = (int)state["BestScore"];
                NightMode.Get.currentDamage = (float)state["CurrentDamage"];
                NightMode.Get.currentSpeed = (float)state["CurrentSpeed"];
                NightMode.Get.currentToughness = (float)state["CurrentToughness"];
                NightMode.Get.extraSpeedChance = (float)state["ExtraSpeedChance"];
                NightMode.Get.lastEnemyReleasedTime = (float)state["LastEnemyReleasedTime"];
                NightMode.Get.nightDurationTime = (float)state["NightDurationTime"];
                NightMode.Get.releasedEnemies = (int)state["ReleasedEnemies"];
                NightMode.Get.startReleasingZombiesTime = (float)state["StartReleasingZombiesTime"];
                NightMode.Get.timeToReleaseAllEnemies = (float)state["TimeToReleaseAllEnemies"];
                NightMode.Get.totalEnemiesToRelease = (int)state["TotalEnemiesToRelease"];

                // Each loop runs until the first index with no type key, which matches the
                // consecutive indexes written at save time.
                for (int t = 0; state.ContainsKey("ObstacleType" + t); t++)
                {
                    Obstacle obstacle = null;
                    if (state["ObstacleType" + t].Equals("WoodenObstacle"))
                    {
                        obstacle = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/WoodenObstacle"))).GetComponent<WoodenObstacle>();
                    }
                    if (state["ObstacleType" + t].Equals("SteelObstacle"))
                    {
                        obstacle = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/SteelObstacle"))).GetComponent<SteelObstacle>();
                    }
                    if (state["ObstacleType" + t].Equals("Turret"))
                    {
                        obstacle = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/Turret"))).GetComponent<Turret>();
                        if (state.ContainsKey("ObstacleWeapon" + t))
                            ((Turret)obstacle).mountWeapon((int)state["ObstacleWeapon" + t], false);
                    }
                    obstacle.lifePoints = (float)state["ObstacleLifePoints" + t];
                    // A saved obstacle with no life left is marked destroyed before its components
                    // are initialised and it is added to the level.
                    if (obstacle.lifePoints <= 0)
                        obstacle.IsDestroyed = true;
                    obstacle.InitializeComponents();
                    obstacle.Position = (Vector2)state["ObstaclePosition" + t];
                    obstacle.CollisionEnabled = (bool)state["ObstacleCollisionEnabled" + t];
                    obstacle.addToLevel();
                }

                // Each item is built from its prefab, constructed, placed and given its remaining
                // lifetime before it is added to the level.
                for (int it = 0; state.ContainsKey("ItemType" + it); it++)
                {
                    Item item = null;
                    if (state["ItemType" + it].Equals("HealthItem"))
                    {
                        item = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/HealthItem"))).GetComponent<HealthItem>();
                    }
                    if (state["ItemType" + it].Equals("AmmoItem"))
                    {
                        item = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/AmmoItem"))).GetComponent<AmmoItem>();
                    }
                    if (state["ItemType" + it].Equals("MoneyItem"))
                    {
                        item = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/MoneyItem"))).GetComponent<MoneyItem>();
                    }
                    item.InitializeComponents();
                    item.construct();
                    item.Position = (Vector2)state["ItemPosition" + it];
                    item.LifeTime = (float)state["ItemLifeTime" + it];

                    Level.Get.addGameObject(item);
                }

                // Enemies are created through NightMode.createEnemy from the saved type, and the
                // saved stats then overwrite their defaults.
                for (int e = 0; state.ContainsKey("EnemyType" + e); e++)
                {
                    Enemy enemy = NightMode.Get.createEnemy((int)state["EnemyType" + e]);
                    enemy.Position = (Vector2)state["EnemyPosition" + e];
                    enemy.lifePoints = (float)state["EnemyLifePoints" + e];
                    enemy.damage = (float)state["EnemyDamage" + e];
                    enemy.baseSpeed = (float)state["EnemyBaseSpeed" + e];
                    enemy.extraSpeed = (float)state["EnemyExtraSpeed" + e];
                    enemy.baseExtraSpeedChance = (float)state["EnemyBaseExtraSpeedChance" + e];

                    enemy.timeLeftForNextAttack = (float)state["EnemyTimeLeftForNextAttack" + e];
					
                    enemy.MovementVector = (Vector2)state["EnemyMovementVector" + e];
                    enemy.Rotation = (float)state["EnemyRotation" + e];
                }
            }
        }
    }
}
