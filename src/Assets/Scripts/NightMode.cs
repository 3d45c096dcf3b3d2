/*
 * Runs the night phase of the game. Each frame, Update fades out the previous day's music and
 * overlay, then releases enemies at an even pace until the night's quota has spawned. Once every
 * enemy is dead and the quota is met, it waits, crossfades back to day and hands control to
 * DayMode. start switches the UI to night, moves the player off any obstacle tile and calls
 * nextNight, which advances the night counter and sets the difficulty values that createEnemy
 * reads. While tutorialStep is not -1, releases are blocked and updateTutorial walks through the
 * movement and shooting prompts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NightMode : GameMode {
	/// <summary>
	/// Update releases no new enemy while Level.Get.Enemies holds this many or more entries, dead
	/// ones included.
	/// </summary>
	public const int maxSimultaneousEnemies = 40;

	public const int TrialExpiredNight = 6;

	/// <summary>
	/// Set by the constructor and returned by Get, so the most recently constructed NightMode is
	/// the one Get returns.
	/// </summary>
	private static NightMode instance;

	/// <summary>
	/// Seconds since nextNight reset it. It drives the opening crossfade and the release delay.
	/// Finishing the tutorial sets it to 5, which puts it past both.
	/// </summary>
	public float nightDurationTime;

	/// <summary>
	/// Grows only on frames where every enemy is dead and the whole quota has been released. Past 2
	/// s the day crossfade begins, and at 5 s (2 s delay plus 3 s fade) DayMode can start.
	/// </summary>
	public float enemiesDeadTime;

	/// <summary>
	/// nextNight sets this to infinity, so the first enemy can appear as soon as
	/// startReleasingZombiesTime has passed.
	/// </summary>
	public float lastEnemyReleasedTime;

	/// <summary>
	/// Seconds of nightDurationTime that must pass before the first release.
	/// </summary>
	public float startReleasingZombiesTime;

	/// <summary>
	/// Span over which the quota is spread. The gap between releases is this divided by
	/// totalEnemiesToRelease; on night 2 that is 30 / 15 = 2 s.
	/// </summary>
	public float timeToReleaseAllEnemies = 1f;

	/// <summary>
	/// Copied into each new enemy's BaseExtraSpeedChance; soldier and exploding enemies have it
	/// multiplied by zero.
	/// </summary>
	public float extraSpeedChance;

	private List<Enemy> enemiesToRemove = new List<Enemy>();

	private int thresholdIndex = -1;

	/// <summary>
	/// Makes sure nightsUntilAd is decremented only once per night; start clears it.
	/// </summary>
	private bool hasAdBeenCounted;

	private bool nightModeMusicPlayed;

	public int totalEnemiesToRelease;

	public int releasedEnemies;

	private float controlsDisplayedTime;

	private float extraControlsDisplayedTime;

	/// <summary>
	/// Weapon held when the night ended; start hands it back to the player.
	/// </summary>
	private int previousNightEndWeapon;

	private int currentNight;

	/// <summary>
	/// Highest Store score seen across nights. While it is zero, Start treats the run as a first
	/// play and begins the tutorial.
	/// </summary>
	public static int bestScore;

	public bool scoreImproved;

	/// <summary>
	/// Counted down every frame; DayMode only starts once this is zero or below.
	/// </summary>
	private float showThresholdTimeLeft;

	private float currentTutorialStepTime;

	public int tutorialStep;

	/// <summary>
	/// Score milestones with their messages, listed from highest score to lowest.
	/// </summary>
	public static List<KeyValuePair<int, string>> thresholds;

	/// <summary>
	/// Nights left before the interstitial branch in Update fires; it is refilled with a random
	/// value from TheGame's ad range.
	/// </summary>
	public static int nightsUntilAd = 1;

	/// <summary>
	/// Shared clock for the tutorial arrows. animMarker wraps it back to 0 after 1.5 s, and step 7
	/// ends once it passes 6 s.
	/// </summary>
	public float tutorialTime;

	private Vector2 previousStepStartPosition;

	/// <summary>
	/// Latched with |= so a correct input on any frame counts, even if the arrow swing has not
	/// finished yet.
	/// </summary>
	private bool taskDone;

	/// <summary>
	/// Multiplier for enemy damage, set by nextNight and read by createEnemy, like currentSpeed and
	/// currentToughness below.
	/// </summary>
	public float currentDamage;

	private static Enemy[] enemiesToRemoveCopy = new Enemy[1];

	public float currentSpeed;

	public float currentToughness = 1f;

	private string text;

	/// <summary>
	/// Registers this object as the instance returned by Get.
	/// </summary>
	public NightMode() {
		instance = this;
	}

	public int CurrentNight {
		get { return this.currentNight; }
		set { this.currentNight = value; }
	}

	public int TotalEnemiesToRelease {
		get { return this.totalEnemiesToRelease; }
		set { this.totalEnemiesToRelease = value; }
	}

	public static NightMode Get {
		get { return instance; }
	}

	/// <summary>
	/// Fills the static milestone list; it must run before anything reads thresholds.
	/// </summary>
	public static void loadContent() {
		thresholds = new List<KeyValuePair<int, string>>();
		thresholds.Add(new KeyValuePair<int, string>(800000, "Never gonna give you up!"));
		thresholds.Add(new KeyValuePair<int, string>(500000, "All your base r belong to us"));
		thresholds.Add(new KeyValuePair<int, string>(350000, "OMG zombie rush!"));
		thresholds.Add(new KeyValuePair<int, string>(200000, "Damn, I'm good"));
		thresholds.Add(new KeyValuePair<int, string>(90000, "It's over ninety thousand!"));
		thresholds.Add(new KeyValuePair<int, string>(60000, "I can has brainssss?"));
		thresholds.Add(new KeyValuePair<int, string>(35000, "Come get some!"));
		thresholds.Add(new KeyValuePair<int, string>(20000, "You wanna piece of me?"));
		thresholds.Add(new KeyValuePair<int, string>(10000, "And I liked it, I liked it"));
		thresholds.Add(new KeyValuePair<int, string>(1000, "I killed a zombie"));
	}

	private bool displayExtraControls() {
		return false;
	}

	/// <summary>
	/// On a first play (bestScore 0), clears the one-time tutorial flags and starts the tutorial at
	/// step 0. In every case it resets achievement progress and sets starting cash to 2000 or 0,
	/// depending on TheGame.HasExtraCash.
	/// </summary>
	public void Start() {
		this.tutorialStep = -1;
		if (bestScore == 0) {
			TheGame.wasArmTutorialShown = false;
			TheGame.wasBuildTutorialShown = false;
			TheGame.wasDraggingTutorialShown = false;
			TheGame.wasStoreTutorialShown = false;
			TheGame.wasWeaponTutorialShown = false;
			this.tutorialStep = 0;
		}
		NightMode.ResetAchievements();
		Store.Get.Cash = (TheGame.HasExtraCash ? 2000 : 0);
	}

	/// <summary>
	/// Returns before anything else while the level is paused, so no timer advances and no enemy
	/// spawns during a pause.
	/// </summary>
	public override void Update() {
		if (Level.Get.isPaused) {
			return;
		}
		base.Update();
		SoundManager.Get.playContinuousSound(Level.Get.ingameMusic, 0.8f);
		SoundManager.Get.setClipSoundVolume(Level.Get.ingameMusic, 0.8f);
		float deltaTime = Time.deltaTime;
		this.nightDurationTime += deltaTime;
		// The fade length is 3 s in both branches. It is used for the opening fade, the closing
		// fade and the end-of-night timing.
		float musicFadeTime = (TheGame.Get.IsFinal ? 3f : 3f);
		// Night 1 skips the fade-in. From night 2 on, at 1.5 s the menu music is at volume 0.5,
		// the ingame music at 0.5 and the Night overlay at transparency 0.5.
		if (this.nightDurationTime < musicFadeTime && this.currentNight > 1) {
			SoundManager.Get.playContinuousSound(TheGame.Get.menuMusic, 0.8f);
			SoundManager.Get.setClipSoundVolume(TheGame.Get.menuMusic, 1f - this.nightDurationTime / musicFadeTime);
			SoundManager.Get.setClipSoundVolume(Level.Get.ingameMusic, this.nightDurationTime / musicFadeTime);
			GameObject.Find("Night").GetComponent<DrawableObject>().Transparency = this.nightDurationTime / musicFadeTime;
		}
		if (this.nightDurationTime > 3f) {
			if (!this.nightModeMusicPlayed) {
				this.nightModeMusicPlayed = true;
			}
		}
		if (NightMode.bestScore < Store.Get.Score) {
			NightMode.bestScore = Store.Get.Score;
			this.scoreImproved = true;
		}
		this.showThresholdTimeLeft -= deltaTime;
		// Stays true when the enemy list is empty, so a night with nothing spawned yet counts as
		// cleared as soon as the quota is met.
		bool allEnemiesDead = true;
		for (int i = 0; i < Level.Get.Enemies.Count; i++) {
			if (!Level.Get.Enemies[i].IsDead) {
				allEnemiesDead = false;
			}
		}
		// The night counts as cleared only when no enemy is alive and every scheduled enemy has
		// been released. The per-night achievement conditions are set on each frame in this state.
		if (allEnemiesDead && this.releasedEnemies == this.totalEnemiesToRelease) {
			this.enemiesDeadTime += deltaTime;
			if (this.currentNight == 6) {
				TheGame.achievements[(int)TheGame.AchievementID.no_buying].conditionMet = true;
			}
			if (this.currentNight == 10) {
				TheGame.achievements[(int)TheGame.AchievementID.no_barricades].conditionMet = true;
			}
			if (this.currentNight == 10) {
				TheGame.achievements[(int)TheGame.AchievementID.no_damage].conditionMet = true;
			}
			if (this.currentNight == 1) {
				TheGame.achievements[(int)TheGame.AchievementID.perfect].conditionMet = true;
			}
		}
		// During the tutorial no enemy is released, whatever the other timers say.
		bool canReleaseEnemy = Level.Get.Enemies.Count < maxSimultaneousEnemies && this.tutorialStep == -1;
		this.lastEnemyReleasedTime += deltaTime;
		// At most one enemy is released per frame. On night 1 the gap is 40 / 10 = 4 s. With a
		// quota of zero, the releasedEnemies test fails before the division is reached.
		if (canReleaseEnemy && this.nightDurationTime > this.startReleasingZombiesTime && this.releasedEnemies < this.totalEnemiesToRelease && this.lastEnemyReleasedTime >= this.timeToReleaseAllEnemies / this.totalEnemiesToRelease) {
			this.lastEnemyReleasedTime = 0f;
			this.releasedEnemies++;
			this.createEnemy(-1);
		}
		// Enemies that have faded out completely are flagged for removal, with transparency
		// clamped at zero.
		foreach (Enemy enemy in Level.Get.Enemies) {
			if (enemy.Transparency <= 0f) {
				enemy.MarkedForRemove = true;
				enemy.Transparency = 0f;
			}
		}
		if (Level.Get.Player.IsDead) {
			GameOverMode.Get.start();
		}
		// Seconds the cleared state must last before the day crossfade starts.
		float fadeDelay = 2f;
		if (this.enemiesDeadTime > fadeDelay) {
			// Counts an ad night once per night, one second into the crossfade; premium players
			// skip the count entirely.
			if (this.enemiesDeadTime > fadeDelay + 1f && !this.hasAdBeenCounted && !TheGame.hasPremium) {
				this.hasAdBeenCounted = true;
				NightMode.nightsUntilAd--;
				if (NightMode.nightsUntilAd <= 0) {
					Debug.Log("HZInterstitialAd.show();");
					NightMode.nightsUntilAd = UnityEngine.Random.Range(TheGame.adRangeMin, TheGame.adRangeMax);
				}
			}
			// Crossfade progress: at enemiesDeadTime 3.5 it is (3.5 - 2) / 3 = 0.5. It reaches 1
			// at 5 s and is not clamped after that.
			float dayFade = (this.enemiesDeadTime - fadeDelay) / musicFadeTime;
			SoundManager.Get.playContinuousSound(TheGame.Get.menuMusic, 0.8f);
			SoundManager.Get.setClipSoundVolume(TheGame.Get.menuMusic, dayFade);
			SoundManager.Get.setClipSoundVolume(Level.Get.ingameMusic, 1f - dayFade);
			GameObject.Find("Night").GetComponent<DrawableObject>().Transparency = 1f - dayFade;
		}
		// Hands over to the day 5 s after the night is cleared, provided the player is alive and
		// the threshold timer has run out. The weapon is stored first so start can give it back
		// next night.
		if (this.enemiesDeadTime >= musicFadeTime + fadeDelay && !Level.Get.Player.IsDead && this.showThresholdTimeLeft <= 0f) {
			this.previousNightEndWeapon = Level.Get.Player.currentWeapon;
			Level.Get.Player.changeWeapon(-this.previousNightEndWeapon);
			Level.Get.levelUI.HideFloatingStrings();
			DayMode.Get.start();
			Store.Get.randomizeSales();
		}
		// Hidden every frame so the tutorial text only shows on frames where updateTutorial or the
		// weapon hint below shows it again.
		Level.Get.levelUI.tutorialText.IsHidden = true;
		if (this.tutorialStep != -1) {
			this.updateTutorial(deltaTime);
		}
		// After another weapon has been bought, the weapon hint shows while enemies are alive,
		// until the player switches to a weapon index above 0.
		if (!TheGame.wasWeaponTutorialShown && Store.Get.HasBoughtOtherWeapon && !allEnemiesDead) {
			this.showTutorialText(7, new Vector2(0f, -125f), D2Element.HorizontalAlignmentType.Center, D2Element.VerticalAlignmentType.Bottom);
			if (Level.Get.Player.currentWeapon > 0) {
				TheGame.wasWeaponTutorialShown = true;
			}
		}
		this.controlsDisplayedTime += deltaTime;
		if (this.displayExtraControls()) {
			this.extraControlsDisplayedTime += deltaTime;
		}
		// Each milestone is checked on its own, so a large score sets every lower score
		// achievement in the same frame.
		if (Store.Get.Score >= 10000) {
			TheGame.achievements[(int)TheGame.AchievementID.score1].conditionMet = true;
		}
		if (Store.Get.Score >= 30000) {
			TheGame.achievements[(int)TheGame.AchievementID.score2].conditionMet = true;
		}
		if (Store.Get.Score >= 80000) {
			TheGame.achievements[(int)TheGame.AchievementID.score3].conditionMet = true;
		}
		if (Store.Get.Score >= 150000) {
			TheGame.achievements[(int)TheGame.AchievementID.score4].conditionMet = true;
		}
		if (Store.Get.Score >= 250000) {
			TheGame.achievements[(int)TheGame.AchievementID.score5].conditionMet = true;
		}
		if (Store.Get.Score >= 500000) {
			TheGame.achievements[(int)TheGame.AchievementID.score6].conditionMet = true;
		}
		if (Store.Get.Score >= 1000000) {
			TheGame.achievements[(int)TheGame.AchievementID.score7].conditionMet = true;
		}
	}

	/// <summary>
	/// Slides the marker from directionFrom to directionTo over the first second, eased by power
	/// 0.85 (at 0.5 s progress is about 0.555). It holds at the end until 1.3 s, then parks far off
	/// screen. Resetting the shared tutorialTime after 1.5 s loops the swing for every marker in
	/// the step.
	/// </summary>
	public void animMarker(D2Image marker, Vector2 directionFrom, Vector2 directionTo) {
		if (this.tutorialTime > 1.5f) {
			this.tutorialTime = 0f;
		}
		marker.IsHidden = false;
		float progress = Mathf.Pow(this.tutorialTime / 1f, 0.85f);
		marker.Position = new Vector2(Mathf.Lerp(directionFrom.x, directionTo.x, Math.Min(progress, 1f)), Mathf.Lerp(directionFrom.y, directionTo.y, Math.Min(progress, 1f)));
		if (this.tutorialTime > 1.3f) {
			marker.Position = new Vector2(-99999f, -99999f);
		}
	}

	/// <summary>
	/// Uses the level's shared tutorial text image.
	/// </summary>
	public void showTutorialText(int index, Vector2 position, D2Element.HorizontalAlignmentType alignH, D2Element.VerticalAlignmentType alignV) {
		this.showTutorialText(index, position, alignH, alignV, Level.Get.levelUI.tutorialText);
	}

	/// <summary>
	/// Shows entry index of levelUI.tutorialTextures on the given image, aligned and offset as
	/// requested.
	/// </summary>
	public void showTutorialText(int index, Vector2 position, D2Element.HorizontalAlignmentType alignH, D2Element.VerticalAlignmentType alignV, D2Image image) {
		image.IsHidden = false;
		image.HorizontalAlignment = alignH;
		image.VerticalAlignment = alignV;
		image.PositionModifier = position;
		image.Image = Level.Get.levelUI.tutorialTextures[index];
	}

	/// <summary>
	/// Resets the step clocks and the latched task, so the next step needs its own input and
	/// restarts the arrow swing.
	/// </summary>
	private void NextTutorialStep() {
		this.tutorialStep++;
		this.previousStepStartPosition = Level.Get.Player.Position;
		this.tutorialTime = 0f;
		this.taskDone = false;
		this.currentTutorialStepTime = 0f;
	}

	/// <summary>
	/// Hides every arrow and the text, then re-shows only what the current step needs. Steps 0-2
	/// ask for movement and steps 3-4 for shooting, each compared with a target angle within PI/4
	/// either side. Steps 5-6 ask for both at once, and step 7 shows a closing text. Steps 0-3 are
	/// separate ifs, so a step advanced here runs the next step's block in the same frame with
	/// taskDone cleared.
	/// </summary>
	private void updateTutorial(float time) {
		Level.Get.levelUI.tutorialText.IsHidden = true;
		Level.Get.levelUI.tutorialArrowUp.IsHidden = true;
		Level.Get.levelUI.tutorialArrowLeftDown.IsHidden = true;
		Level.Get.levelUI.tutorialArrowLeft.IsHidden = true;
		Level.Get.levelUI.tutorialArrowRight.IsHidden = true;
		Level.Get.levelUI.tutorialArrowUp2.IsHidden = true;
		Level.Get.levelUI.tutorialArrowLeft2.IsHidden = true;
		Level.Get.levelUI.tutorialArrowRight2.IsHidden = true;
		this.tutorialTime += time;
		this.currentTutorialStepTime += time;
		// Computed before animMarker can reset tutorialTime, so a step advances only on frames
		// late in a swing cycle, after 1.4 s.
		bool arrowSwingDone = this.tutorialTime > 1.4f;
		Vector2 moveArrowOrigin = new Vector2(-40f, 20f);
		Vector2 shootArrowOrigin = new Vector2(45f, 20f);
		if (this.tutorialStep == 0) {
			this.animMarker(Level.Get.levelUI.tutorialArrowRight, moveArrowOrigin + new Vector2(20f, 0f), moveArrowOrigin + new Vector2(80f, 0f));
			this.showTutorialText(0, new Vector2(20f, 70f), D2Element.HorizontalAlignmentType.Left, D2Element.VerticalAlignmentType.Top);
			// Passes when the player moves within PI/4 of angle 0. A zero movement vector is
			// excluded before any angle is taken.
			this.taskDone |= (Level.Get.Player.MovementVector != Vector2.zero && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.MovementVector), 0f) < CommonTools.PI / 4);
			if (this.taskDone && arrowSwingDone) {
				this.NextTutorialStep();
			}
		}
		if (this.tutorialStep == 1) {
			this.animMarker(Level.Get.levelUI.tutorialArrowUp, moveArrowOrigin + new Vector2(0f, -20f), moveArrowOrigin + new Vector2(0f, -80f));
			this.showTutorialText(0, new Vector2(20f, 70f), D2Element.HorizontalAlignmentType.Left, D2Element.VerticalAlignmentType.Top);
			this.taskDone |= (Level.Get.Player.MovementVector != Vector2.zero && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.MovementVector), -CommonTools.PI / 2) < CommonTools.PI / 4);
			if (this.taskDone && arrowSwingDone) {
				this.NextTutorialStep();
			}
		}
		if (this.tutorialStep == 2) {
			this.animMarker(Level.Get.levelUI.tutorialArrowLeftDown, moveArrowOrigin + new Vector2(-10f, 10f), moveArrowOrigin + new Vector2(-70f, 70f));
			this.showTutorialText(0, new Vector2(20f, 70f), D2Element.HorizontalAlignmentType.Left, D2Element.VerticalAlignmentType.Top);
			this.taskDone |= (Level.Get.Player.MovementVector != Vector2.zero && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.MovementVector), CommonTools.PI * 3 / 4) < CommonTools.PI / 4);
			if (this.taskDone && arrowSwingDone) {
				this.NextTutorialStep();
			}
		}
		if (this.tutorialStep == 3) {
			this.animMarker(Level.Get.levelUI.tutorialArrowRight2, shootArrowOrigin + new Vector2(20f, 0f), shootArrowOrigin + new Vector2(80f, 0f));
			this.showTutorialText(1, new Vector2(-20f, 70f), D2Element.HorizontalAlignmentType.Right, D2Element.VerticalAlignmentType.Top);
			this.taskDone |= (Level.Get.Player.wasShooting && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.getShootDirection(false)), 0f) < CommonTools.PI / 4);
			if (this.taskDone && arrowSwingDone) {
				this.NextTutorialStep();
			}
		} else if (this.tutorialStep == 4) {
			this.animMarker(Level.Get.levelUI.tutorialArrowUp2, shootArrowOrigin + new Vector2(0f, -20f), shootArrowOrigin + new Vector2(0f, -80f));
			this.showTutorialText(1, new Vector2(-20f, 70f), D2Element.HorizontalAlignmentType.Right, D2Element.VerticalAlignmentType.Top);
			this.taskDone |= (Level.Get.Player.wasShooting && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.getShootDirection(false)), -CommonTools.PI / 2) < CommonTools.PI / 4);
			if (this.taskDone && arrowSwingDone) {
				this.NextTutorialStep();
			}
		} else if (this.tutorialStep == 5) {
			this.animMarker(Level.Get.levelUI.tutorialArrowUp, moveArrowOrigin + new Vector2(0f, -20f), moveArrowOrigin + new Vector2(0f, -80f));
			this.animMarker(Level.Get.levelUI.tutorialArrowLeft2, shootArrowOrigin + new Vector2(-20f, 0f), shootArrowOrigin + new Vector2(-80f, 0f));
			this.showTutorialText(2, new Vector2(20f, 70f), D2Element.HorizontalAlignmentType.Left, D2Element.VerticalAlignmentType.Top);
			// Needs shooting near angle PI and moving near -PI/2 on the same frame; the latch
			// keeps the success once it happens.
			this.taskDone |= (Level.Get.Player.wasShooting && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.getShootDirection(false)), CommonTools.PI) < CommonTools.PI / 4 && Level.Get.Player.MovementVector != Vector2.zero && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.MovementVector), -CommonTools.PI / 2) < CommonTools.PI / 4);
			if (this.taskDone && arrowSwingDone) {
				this.NextTutorialStep();
			}
		} else if (this.tutorialStep == 6) {
			this.animMarker(Level.Get.levelUI.tutorialArrowLeft, moveArrowOrigin + new Vector2(-20f, 0f), moveArrowOrigin + new Vector2(-80f, 0f));
			this.animMarker(Level.Get.levelUI.tutorialArrowRight2, shootArrowOrigin + new Vector2(20f, 0f), shootArrowOrigin + new Vector2(80f, 0f));
			this.showTutorialText(2, new Vector2(20f, 70f), D2Element.HorizontalAlignmentType.Left, D2Element.VerticalAlignmentType.Top);
			this.taskDone |= (Level.Get.Player.wasShooting && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.getShootDirection(false)), 0f) < CommonTools.PI / 4 && Level.Get.Player.MovementVector != Vector2.zero && CommonTools.angleDistance(CommonTools.angleFrom(Level.Get.Player.MovementVector), CommonTools.PI) < CommonTools.PI / 4);
			if (this.taskDone && arrowSwingDone) {
				this.NextTutorialStep();
			}
		}
		if (this.tutorialStep == 7) {
			this.showTutorialText(3, new Vector2(20f, 70f), D2Element.HorizontalAlignmentType.Left, D2Element.VerticalAlignmentType.Top);
			// After 6 s the tutorial ends. nightDurationTime jumps to 5, which is past the 3 s
			// fade and the release delay, so enemies start coming right away.
			if (this.tutorialTime > 6f) {
				this.tutorialStep = -1;
				this.nightDurationTime = 5f;
				Level.Get.levelUI.tutorialText.IsHidden = true;
			}
		}
	}

	public void setupMenu() {
	}

	/// <summary>
	/// With type -1 the kind is random: 10% soldier from night 4 and 10% exploding from night 3.
	/// The exploding roll comes second, so it overrides a soldier result. Any other value is cast
	/// directly to EnemyType.
	/// </summary>
	public Enemy createEnemy(int type) {
		Enemy.EnemyType enemyType = Enemy.EnemyType.Default;
		if (type == -1) {
			if (this.CurrentNight > 3 && UnityEngine.Random.value < 0.1f) {
				enemyType = Enemy.EnemyType.Soldier;
			}
			if (this.CurrentNight > 2 && UnityEngine.Random.value < 0.1f) {
				enemyType = Enemy.EnemyType.Exploding;
			}
		} else {
			enemyType = (Enemy.EnemyType) type;
		}
		string prefabName = "Zombie01";
		if (enemyType == Enemy.EnemyType.Soldier) {
			prefabName = "Zombie03";
		}
		if (enemyType == Enemy.EnemyType.Exploding) {
			prefabName = "Zombie02";
		}
		// The prefab is loaded by name under Prefabs/ and added to the level's enemy list before
		// its stats are set.
		Enemy enemy = ((GameObject) UnityEngine.Object.Instantiate(Level.LoadResource("Prefabs/" + prefabName))).GetComponent<Enemy>();
		Level.Get.Enemies.Add(enemy);
		// On night 2 (toughness 1, damage 1, speed 1) a default enemy gets 1 life point, 0.05
		// damage and a speed of 1 to 1.2. A soldier doubles life and damage and adds 1.1 speed.
		enemy.MaxLifePoints = 1f * this.currentToughness;
		enemy.Damage = 0.05f * this.currentDamage;
		enemy.BaseSpeed = this.currentSpeed + UnityEngine.Random.value * 0.2f;
		enemy.BaseExtraSpeedChance = this.extraSpeedChance;
		enemy.type = enemyType;
		if (enemyType == Enemy.EnemyType.Soldier) {
			enemy.MaxLifePoints *= 2f;
			enemy.Damage *= 2f;
			enemy.BaseSpeed += 1.1f;
			enemy.BaseExtraSpeedChance *= 0f;
		}
		if (enemyType == Enemy.EnemyType.Exploding) {
			enemy.MaxLifePoints *= 2f;
			enemy.BaseExtraSpeedChance *= 0f;
		}
		// construct runs only after all stats are assigned.
		enemy.construct();
		// Picks one of the four level edges with equal odds, then a random point along it, as a
		// fraction of the level size. For example, 0.3 selects x = 0, the left edge.
		float edge = UnityEngine.Random.value;
		Vector2 edgePoint;
		if (edge < 0.25f) {
			edgePoint = new Vector2(UnityEngine.Random.value, 0f);
		} else if (edge < 0.5f) {
			edgePoint = new Vector2(0f, UnityEngine.Random.value);
		} else if (edge < 0.75f) {
			edgePoint = new Vector2(UnityEngine.Random.value, 1f);
		} else {
			edgePoint = new Vector2(1f, UnityEngine.Random.value);
		}
		enemy.Position = new Vector2(Level.Get.Size.x * edgePoint.x, Level.Get.Size.y * edgePoint.y);
		return enemy;
	}

	private void setupForCurrentLevel() {
	}

	/// <summary>
	/// Nights 1-10 use fixed values. Later nights scale the previous ones: toughness and damage by
	/// 1.2, speed by 1.1, each rounded up to a tenth. Night 11 toughness becomes ceil(2.2 * 1.2 *
	/// 10) / 10 = 2.7 and speed 1.9. Release time and start delay keep night 10's values.
	/// </summary>
	private void nextNight() {
		this.currentNight++;
		TheGame.submitStatistic("Reached night", this.currentNight);
		switch (this.currentNight) {
			case 1:
				this.currentToughness = 0.5f;
				this.currentDamage = 0.5f;
				this.currentSpeed = 0.8f;
				this.totalEnemiesToRelease = 10;
				this.timeToReleaseAllEnemies = 40f;
				this.startReleasingZombiesTime = 0f;
				this.extraSpeedChance = 0f;
				break;
			case 2:
				this.currentToughness = 1f;
				this.currentDamage = 1f;
				this.currentSpeed = 1f;
				this.totalEnemiesToRelease = 15;
				this.timeToReleaseAllEnemies = 30f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.01f;
				break;
			case 3:
				this.currentToughness = 1.2f;
				this.currentDamage = 1.1f;
				this.currentSpeed = 1f;
				this.totalEnemiesToRelease = 20;
				this.timeToReleaseAllEnemies = 40f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.01f;
				break;
			case 4:
				this.currentToughness = 1.2f;
				this.currentDamage = 1.2f;
				this.currentSpeed = 1.1f;
				this.totalEnemiesToRelease = 25;
				this.timeToReleaseAllEnemies = 50f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.015f;
				break;
			case 5:
				this.currentToughness = 1.3f;
				this.currentDamage = 1.3f;
				this.currentSpeed = 1.2f;
				this.totalEnemiesToRelease = 30;
				this.timeToReleaseAllEnemies = 40f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.015f;
				break;
			case 6:
				this.currentToughness = 1.4f;
				this.currentDamage = 1.3f;
				this.currentSpeed = 1.3f;
				this.totalEnemiesToRelease = 35;
				this.timeToReleaseAllEnemies = 35f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.02f;
				break;
			case 7:
				this.currentToughness = 1.55f;
				this.currentDamage = 1.4f;
				this.currentSpeed = 1.4f;
				this.totalEnemiesToRelease = 40;
				this.timeToReleaseAllEnemies = 35f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.02f;
				break;
			case 8:
				this.currentToughness = 1.75f;
				this.currentDamage = 1.6f;
				this.currentSpeed = 1.5f;
				this.totalEnemiesToRelease = 50;
				this.timeToReleaseAllEnemies = 35f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.03f;
				break;
			case 9:
				this.currentToughness = 1.95f;
				this.currentDamage = 1.85f;
				this.currentSpeed = 1.6f;
				this.totalEnemiesToRelease = 60;
				this.timeToReleaseAllEnemies = 40f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.03f;
				break;
			case 10:
				this.currentToughness = 2.2f;
				this.currentDamage = 2f;
				this.currentSpeed = 1.7f;
				this.totalEnemiesToRelease = 60;
				this.timeToReleaseAllEnemies = 40f;
				this.startReleasingZombiesTime = 3f;
				this.extraSpeedChance = 0.03f;
				break;
			default:
				this.currentToughness = (float) Math.Ceiling(this.currentToughness * 1.2f * 10f) / 10f;
				this.currentDamage = (float) Math.Ceiling(this.currentDamage * 1.2f * 10f) / 10f;
				this.currentSpeed = (float) Math.Ceiling(this.currentSpeed * 1.1f * 10f) / 10f;
				this.totalEnemiesToRelease = 80;
				this.extraSpeedChance += 0.005f;
				break;
		}
		// Per-night counters restart so the quota, the fades and the release timer begin again.
		this.releasedEnemies = 0;
		this.enemiesDeadTime = 0f;
		this.nightDurationTime = 0f;
		this.lastEnemyReleasedTime = float.PositiveInfinity;
		this.nightModeMusicPlayed = false;
	}

	/// <summary>
	/// Lets every achievement be earned again with its condition cleared, and zeroes the shotgun
	/// kill count.
	/// </summary>
	public static void ResetAchievements() {
		foreach (TheGame.ZENRITORAchievement achievement in TheGame.achievements) {
			achievement.canReceive = true;
			achievement.conditionMet = false;
		}
		Bullet.enemiesKilledWithShotgun = 0;
	}

	/// <summary>
	/// Sets currentNight to 0, so the nextNight call in the following start makes it night 1.
	/// </summary>
	public void newGame() {
		NightMode.ResetAchievements();
		Level.Get.Player.respawn();
		Level.Get.Player.IsArmed = true;
		this.enemiesToRemove.Clear();
		NightMode.enemiesToRemoveCopy = new Enemy[1];
		DayMode.Get.newGame();
		this.currentNight = 0;
		Level.Get.Player.changeWeapon(1);
		this.setupForCurrentLevel();
	}

	/// <summary>
	/// Order matters here: the UI is switched to night and collisions are enabled before the player
	/// is nudged. nextNight runs before NextNightUI.SetValues, so the screen shows the new night's
	/// values.
	/// </summary>
	public override void start() {
		Get.enter();
		this.hasAdBeenCounted = false;
		OptionsUI.StoreValues();
		GameObject.Find("ShopUI").GetComponent<ShopUI>().enabled = false;
		GameObject.Find("LevelUI").GetComponent<LevelUI>().SetBottomInterfaceVisible(true);
		GameObject.Find("LevelUI").GetComponent<LevelUI>().enabled = false;
		if (!Level.hideLevelStart) {
			GameObject.Find("NextNightUI").GetComponent<NextNightUI>().enabled = true;
		}
		GameObject.Find("Night").GetComponent<OTSprite>().visible = true;
		GameObject.Find("StreetLight").GetComponent<OTSprite>().frameIndex = 8;
		GameObject.Find("StreetLight-1").GetComponent<OTSprite>().frameIndex = 7;
		GameObject.Find("BuildUI").GetComponent<BuildUI>().enabled = false;
		GameObject.Find("GameOverUI").GetComponent<GameOverUI>().enabled = false;
		Level.Get.Player.IsArmed = false;
		Level.Get.Player.changeWeapon(this.previousNightEndWeapon);
		foreach (Obstacle obstacle in Level.Get.Obstacles) {
			obstacle.CollisionEnabled = true;
		}
		Player player = Level.Get.Player;
		bool onObstacle;
		// While the player's floored position matches an obstacle's floored position, shifts the
		// player by a random half vector and checks again.
		do {
			onObstacle = false;
			foreach (Obstacle obstacle in Level.Get.Obstacles) {
				if (player.Position.floor() == obstacle.Position.floor()) {
					onObstacle = true;
				}
			}
			if (onObstacle) {
				player.Position += CommonTools.randomHalfVector2();
			}
		} while (onObstacle);
		this.nextNight();
		this.previousStepStartPosition = Level.Get.Player.Position;
		GameObject.Find("NextNightUI").GetComponent<NextNightUI>().SetValues();
	}

	/// <summary>
	/// "0,0" groups thousands with the culture's separator but pads small values to two digits (5
	/// would show as "05"), so scores below 1000 use plain ToString.
	/// </summary>
	public static string formatScore(int score) {
		string text = string.Format("{0:0,0}", score);
		if (score < 1000) {
			text = score.ToString();
		}
		return text;
	}

	public override void playerDied(Player player) {
		base.playerDied(player);
	}

	/// <summary>
	/// Presets controlsDisplayedTime to 60 when leaving night mode.
	/// </summary>
	public override void onLeave() {
		base.onLeave();
		this.controlsDisplayedTime = 60f;
	}

	/// <summary>
	/// Marks the whole quota as released without spawning the rest, so the night ends once the
	/// enemies already present are dead.
	/// </summary>
	public void allReleasedNow() {
		this.releasedEnemies = this.totalEnemiesToRelease;
	}
}
