/*
 * Runs the daytime shop phase between nights. The static Get returns whichever DayMode was
 * constructed last. start prepares the shop screen, heals the player and every obstacle, and
 * queues destroyed obstacles in obstaclesToRemove; onLeave then marks that queue for removal and
 * empties it, so the two calls must come in that order. Each frame, Update blends the lighting,
 * handles purchases of the selected store item and advances the build, dragging, store and arm
 * tutorials. Those tutorials are gated by flags on TheGame and drawn through NightMode's tutorial
 * helpers. newGame resets the store to its starting stock.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class DayMode : GameMode {
	
	private static DayMode instance;
	/// <summary>
	/// Seconds spent in the current day; start resets it and Update advances it.
	/// </summary>
	private float dayDurationTime;
	
	private bool dayModeMusicPlayed;
	
	/// <summary>
	/// Index into Store.Get.Items of the selected item, read by CurrentItem and by the purchase
	/// code in Update.
	/// </summary>
	private int currentItemIndex;
	private float currentOffset;
	private float buyAmmoRepeatedTime;
	public static Texture2D arrowLeft;
	public static Texture2D arrowRight;
	
	/// <summary>
	/// Accumulates seconds while an unarmed turret exists; onLeave raises it to 60 if one still
	/// remains when the day ends.
	/// </summary>
	private float instructionShownTime;
	
	/// <summary>
	/// Destroyed obstacles collected in start. They stay in the level through the day and are only
	/// flagged for removal in onLeave.
	/// </summary>
	private List<Obstacle> obstaclesToRemove = new List<Obstacle>();
	
	
	public DayMode() {
		instance = this;
	}
	
	
	/// <summary>
	/// True if any turret that is not destroyed has no weapon; an empty obstacle list gives false.
	/// </summary>
	private bool shouldDisplayInstruction() {
		foreach (Obstacle obstacle in Level.Get.Obstacles) {
			if (obstacle is Turret && !obstacle.IsDestroyed) {
				Turret turret = (Turret)obstacle;
				if (turret.getWeapon() == null) {
					return true;
				}
			}
		}
		return false;
	}
	
	public static DayMode Get {
	    get {
	        return instance;
	    }
	}
	
	
	
	/// <summary>
	/// Clears stock, ammo and the purchase flag of every store item, then grants the pistol and
	/// flamethrower large stock and ammo and marks them purchased. Resetting currentItemIndex to 0
	/// requires Store.Get.Items to be non-empty before CurrentItem is read.
	/// </summary>
	public void newGame() {
		currentItemIndex = 0;
		currentOffset = 0;
		
		foreach (Store.StoreItem item in Store.Get.Items) {
			item.available = 0;
			item.availableAmmo = 0;
			item.wasPurchased = false;
		}
		
		Store.StoreItem pistol = Store.Get.findItem(Weapon.Pistol, Store.StoreItem.ItemType.Weapon);
		pistol.available = 99;
		pistol.availableAmmo = 99999999;
		pistol.wasPurchased = true;
		
		Store.StoreItem flamethrower = Store.Get.findItem(Weapon.Flamethrower, Store.StoreItem.ItemType.Weapon);
		flamethrower.available = 99;
		flamethrower.availableAmmo = 99999999;
		flamethrower.wasPurchased = true;
		
		Store.Get.Score = 0;
		Store.Get.Killed = 0;
		Store.Get.CashSpent = 0;
	}
	
	
	private Store.StoreItem CurrentItem {
		get {
			return Store.Get.Items[currentItemIndex];
		}
	}
	
	
	/// <summary>
	/// False only for a weapon that is already available; other item types can always be bought
	/// here. After newGame the pistol has available 99, so canBuy is false and only its ammo path
	/// applies.
	/// </summary>
	private bool canBuy() {
		return !(CurrentItem.available > 0 && CurrentItem.itemType == Store.StoreItem.ItemType.Weapon);
	}
	
	
	private bool canMountWeapon() {
		return false;
	}
	
	
	private bool optionPicked(int option) {
		return false;
	}
	
	
	/// <summary>
	/// Returns at once while the level is paused, so base.Update, the timers and tutorial progress
	/// all freeze.
	/// </summary>
	public override void Update () {
		if (Level.Get.isPaused) {
			return;
		}
		
		base.Update();
		
		SoundManager.Get.playContinuousSound(TheGame.Get.menuMusic, 0.8f);
		SoundManager.Get.setClipSoundVolume(TheGame.Get.menuMusic, 0.8f);
		
		float time = Time.deltaTime;
		
		Level.Get.blendToLighting(true, time);
		
		dayDurationTime += time;
			
		updateDayMusic();
		
		browseItems(time);
		
		Store.StoreItem currentItem = Store.Get.Items[currentItemIndex];		
		// Captured before any purchase, so buying the weapon this frame does not also change which
		// option buys ammo in the block below.
		bool wasBuyEnabled = canBuy();
		if (optionPicked(1) && Store.Get.canBuyItem(currentItemIndex, false) && canBuy()) {
			Store.Get.buyItem(currentItemIndex, false);
		}
		if (currentItem.itemType == Store.StoreItem.ItemType.Weapon) {
			if (currentItem.wasPurchased) {
				// For an owned weapon, option 1 buys ammo once the weapon itself can no longer be
				// bought, otherwise option 2 does. buyAmmoRepeatedTime above 0.4 also triggers a
				// purchase, and each purchase lowers it by 0.05.
				if ((optionPicked(1) && !wasBuyEnabled) || (optionPicked(2) && wasBuyEnabled) || buyAmmoRepeatedTime > 0.4f) {
					if (Store.Get.canBuyItem(currentItemIndex, true)) {
						Store.Get.buyItem(currentItemIndex, true);
						buyAmmoRepeatedTime = buyAmmoRepeatedTime - 0.05f;
					}
				}
				if (canMountWeapon() && optionPicked(2)) {
				}
			}
		}
		
		
		// The build tutorial starts only after a barricade or turret has been bought. It uses text
		// 4 for a barricade and 5 otherwise, and ends as soon as the level holds any obstacle.
		if (!TheGame.wasBuildTutorialShown) {
			if (Store.Get.HasBoughtBarricade || Store.Get.HasBoughtTurret) {
				NightMode.Get.tutorialTime += time;
				
				if (Store.Get.HasBoughtBarricade) {
					NightMode.Get.showTutorialText(4,
						new Vector2(20, 70), 
						D2Element.HorizontalAlignmentType.Left,
						D2Element.VerticalAlignmentType.Top,
						Level.Get.buildUI.tutorialText);
				} else {
					NightMode.Get.showTutorialText(5,
						new Vector2(20, 70), 
						D2Element.HorizontalAlignmentType.Left,
						D2Element.VerticalAlignmentType.Top,
						Level.Get.buildUI.tutorialText);
				}
				
				NightMode.Get.animMarker(Level.Get.buildUI.tutorialArrowUp3,
					new Vector2(-420 + 194, 216 - 256),
					new Vector2(-126, 216 - 456));
				
				if (Level.Get.Obstacles.Count > 0) {
					TheGame.wasBuildTutorialShown = true;
					NightMode.Get.tutorialTime = 0;
					Level.Get.buildUI.tutorialText.IsHidden = true;
					Level.Get.buildUI.tutorialArrowUp3.IsHidden = true;
					NightMode.Get.tutorialTime = 0;
				}
			}
		}
		
		// Shown every frame once the build tutorial is done, until
		// TheGame.wasDraggingTutorialShown becomes true.
		if (TheGame.wasBuildTutorialShown && !TheGame.wasDraggingTutorialShown) {
			NightMode.Get.showTutorialText(9,
				new Vector2(20, 70), 
				D2Element.HorizontalAlignmentType.Left,
				D2Element.VerticalAlignmentType.Top,
				Level.Get.buildUI.tutorialText);
		}
		
		
		// The shop's exit button stays hidden until the store tutorial is flagged as shown.
		if (!TheGame.wasStoreTutorialShown) {
			NightMode.Get.showTutorialText(8,
						new Vector2(-20, -20), 
						D2Element.HorizontalAlignmentType.Right,
						D2Element.VerticalAlignmentType.Bottom,
						Level.Get.shopUI.tutorialText);

			Level.Get.shopUI.exitShop.IsHidden = true;	
		} else {
			Level.Get.shopUI.exitShop.IsHidden = false;
		}
		
		
		if (!TheGame.wasArmTutorialShown && TheGame.wasDraggingTutorialShown) {
			
			Turret turret = null;
			// The loop keeps overwriting turret, so the arm tutorial points at the last turret in
			// the obstacle list.
			foreach (Obstacle obstacle in Level.Get.Obstacles) {
				if (obstacle is Turret) {
					turret = (Turret) obstacle;
				}
			}
			
			if (turret != null) {
				// WorldToScreenPoint measures y from the bottom of the screen; subtracting it from
				// Screen.height gives a top-down y that can be compared with the UI rectangle.
				Vector2 turretPosition =  new Vector2((Level.Get.levelCamera.WorldToScreenPoint(turret.transform.position)).x, Screen.height - (Level.Get.levelCamera.WorldToScreenPoint(turret.transform.position)).y);
				
				Vector2 dif = turretPosition - Level.Get.levelUI.bottomInterface.targetRectangle.center;
				
				int weaponSlot = -1;
				// Picks the last displayed build item whose store entry is a weapon, as the
				// arrow's starting point.
				for (int i = 0; i < Level.Get.buildUI.displayedItems.Count; i++) {
					if (Store.Get.Items[Level.Get.buildUI.displayedItems[i]].itemType == Store.StoreItem.ItemType.Weapon) {
						weaponSlot = i;
					}
				}
				
				// Progress advances at 200 / max(100, |dif.y|) times the frame time. A turret 400
				// pixels away vertically advances at half speed, and anything within 100 pixels
				// advances at double speed.
				NightMode.Get.tutorialTime += time * 1 / (Math.Max(100, Math.Abs(dif.y)) / 200);
				NightMode.Get.showTutorialText(6,
					new Vector2(20, 70), 
					D2Element.HorizontalAlignmentType.Left,
					D2Element.VerticalAlignmentType.Top,
					Level.Get.buildUI.tutorialText);
				
				NightMode.Get.animMarker(Level.Get.buildUI.tutorialArrowUp3,
					Level.Get.buildUI.itemImages[weaponSlot].Position + new Vector2(20, -55),
					dif + new Vector2(13, 0));
				
				// Hides the arrow once the turret is less than 60 pixels above the bottom
				// interface centre, or is below it.
				if (dif.y > -60) {
					Level.Get.buildUI.tutorialArrowUp3.IsHidden = true;
				}
				
				if (turret.getCurrentWeapon() != null) {
					TheGame.wasArmTutorialShown = true;
					NightMode.Get.tutorialTime = 0;
					Level.Get.buildUI.tutorialText.IsHidden = true;
					Level.Get.buildUI.tutorialArrowUp3.IsHidden = true;
				}
			}	
		}
		
		if (shouldDisplayInstruction()) {
			instructionShownTime += time;
		}
	}
	
	
	private void browseItems(float time) {
	}
	
	
	
	private void updateDayMusic() {
		if (dayDurationTime > 3) {
			if (!dayModeMusicPlayed) {
				dayModeMusicPlayed = true;
			}
		}
	}
	
	
	/// <summary>
	/// Enables the shop UI, hides the bottom interface and the night overlay, disarms the player
	/// and blocks the perfect achievement for this day.
	/// </summary>
	public override void start() {
		Get.enter();
		GameObject.Find("ShopUI").GetComponent<ShopUI>().enabled = true;
		GameObject.Find("LevelUI").GetComponent<LevelUI>().SetBottomInterfaceVisible(false);
		GameObject.Find("Night").GetComponent<OTSprite>().visible = false;
		GameObject.Find("StreetLight").GetComponent<OTSprite>().frameIndex = 5;
		GameObject.Find("StreetLight-1").GetComponent<OTSprite>().frameIndex = 6;
		
		TheGame.achievements[(int)TheGame.AchievementID.perfect].canReceive = false;
		Level.Get.Player.IsArmed = false;
		
		
		dayModeMusicPlayed = false;
		dayDurationTime = 0;
		
		// Queues each destroyed obstacle for removal and adds a destroyed turret's weapon back to
		// the store; every obstacle, destroyed or not, is then healed.
		foreach (ZENRITORGameObject gameObject in Level.Get.GameObjects) {
			if (gameObject is Obstacle && ((Obstacle)gameObject).IsDestroyed) {
				obstaclesToRemove.Add((Obstacle)gameObject);
				if (gameObject is Turret) {
					Turret turret = (Turret) gameObject;
					Weapon w = turret.getWeapon();
					if (w != null) {
						Store.Get.addItem(Store.Get.findItemIndex(w.getWeaponId(), Store.StoreItem.ItemType.Weapon), false);
					}
				}
			}
			if (gameObject is Obstacle) {
				((Obstacle)gameObject).heal();
			}
		}
		Level.Get.Player.heal();
		// Forces a garbage collection during the mode switch.
		GC.Collect();
	}
	
	/// <summary>
	/// Formats with group separators and no decimals, so 1234567 becomes "1,234,567" in a culture
	/// that groups with commas.
	/// </summary>
	public static String formatPrice(float price) {
		if (price == 0) {
			return "0";
		} else {
			return String.Format("{0:#,0}", price);
		}
	}
	
	
	public override void onLeave() {
		base.onLeave();
		// Queued obstacles are flagged only now, and the queue is cleared so the next start begins
		// empty.
		foreach (Obstacle gameObject in obstaclesToRemove) {
			gameObject.MarkedForRemove = true;
		}
		obstaclesToRemove.Clear();
		if (shouldDisplayInstruction()) {
			instructionShownTime = 60f;
		}
	}
}
