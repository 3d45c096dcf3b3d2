/*
 * Builds and refreshes the in-level heads-up display: a top bar with score and cash, a bottom
 * panel with health, reload and weapon readouts, two on-screen control pads, hidden tutorial
 * images and short-lived floating labels. Start creates every element once under Root, and later
 * calls only move, resize or hide them. Update is skipped while the level is paused; it reads the
 * player and the store each frame, resizes the bars and moves the pad knobs. LateUpdate
 * re-projects the floating labels from world space every frame and removes each one after its
 * drift ends. ProcessAction turns taps on the weapon icon, arrow areas and top bar into weapon
 * changes or a pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * Interfaz de juego.
 */
public class LevelUI : UIMenuComponent
{
	/// <summary>
	/// Tap radius for both arrow proxies, used in Start and again in IsOverWeaponChangeArea, so
	/// both agree on the same area.
	/// </summary>
	private const int arrowRadius = 45;
	private D2Text score;
	private D2Text money;
	public D2Image bottomInterface;
	private D2Image weaponIcon;
	private D2Image missingHealthBar;
	private D2Image healthBar;
	private D2Image reloadBar;
	private D2Text weaponAmmo;
	private D2Image interfaceBase;

	public D2Image controlBaseLeft;
	public D2Image controlBaseRight;
	public D2Image controlButtonLeft;
	public D2Image controlButtonRight;
	/// <summary>
	/// Weapon icons indexed by the player's currentWeapon, so the order loaded in Start must match
	/// the weapon order: index 0 is the pistol and index 8 the laser gun.
	/// </summary>
	private List<Texture2D> itemImages = new List<Texture2D>();
	
	public override void Start()
	{
		base.Start();

		// Created first, so the floating labels sit under every element added after it.
		floatingStringsGroup = new D2Group(Root);

		interfaceBase = new D2Image(Root, Level.LoadResource("GUI/Interface_Base_01") as Texture2D);
		interfaceBase.AlignToCenter();
		interfaceBase.VerticalAlignment = D2Element.VerticalAlignmentType.Top;			
		interfaceBase.Position = new Vector2(0, 0);
		// A tap within 30 units of the top bar raises "pause", which ProcessAction honours only
		// while the bar is visible.
		AddAction(interfaceBase, 30, "pause");

		score = new D2Text(Root);
		score.AlignToCenter();
		score.TextVerticalAlignment = D2Element.VerticalAlignmentType.Top;
		score.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		score.Position = new Vector2(-100.0f, 20.0f);

		money = new D2Text(Root);
		money.AlignToCenter();
		money.TextVerticalAlignment = D2Element.VerticalAlignmentType.Top;
		money.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		money.Position = new Vector2(100.0f, 20.0f);
		
		bottomInterface = new D2Image(Root, Level.LoadResource("GUI/Interface_02_Back") as Texture2D);
		bottomInterface.AlignToCenter();
		bottomInterface.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;

		missingHealthBar = new D2Image(bottomInterface, Level.LoadResource("GUI/Interface_02_Missing") as Texture2D);
		missingHealthBar.AlignToCenter();
		missingHealthBar.Position = new Vector2(-175.0f, 40.0f);
				
		healthBar = new D2Image(bottomInterface, Level.LoadResource("GUI/Interface_02_HealthBar") as Texture2D);
		healthBar.AlignToCenter();		
		healthBar.Position = new Vector2(-175.0f, 40.0f);
		
		reloadBar = new D2Image(bottomInterface, Level.LoadResource("GUI/Interface_02_ReloadBar") as Texture2D);
		reloadBar.AlignToCenter();
		reloadBar.Position = new Vector2(167.0f, 40.0f);
				
		D2Image itemBase = new D2Image(bottomInterface, Level.LoadResource("GUI/Interface_02_Front") as Texture2D);
		itemBase.AlignToCenter();
		
		// The shotgun texture is only a starting image; Update replaces it from itemImages on the
		// first unpaused frame.
		weaponIcon = new D2Image(bottomInterface, Level.LoadResource("GUI/Interface_02_WeaponIcon_Shotgun") as Texture2D);		
		weaponIcon.AlignToCenter();
		weaponIcon.Position = new Vector2(-4, 0);
		AddAction(weaponIcon, 40.0f, "right");
		
		weaponAmmo = new D2Text(bottomInterface, "10");
		weaponAmmo.SetFont("black");
		weaponAmmo.SetText("10");
		weaponAmmo.AlignToCenter();
		weaponAmmo.Position = new Vector2(-35.0f,28.0f);

		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_Pistol") as Texture2D);
		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_Uzi") as Texture2D);
		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_Shotgun") as Texture2D);
		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_FlameThrower") as Texture2D);
		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_MachineGun") as Texture2D);
		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_SniperRifle") as Texture2D);
		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_RocketLauncher") as Texture2D);
		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_TeslaCannon") as Texture2D);
		itemImages.Add(Level.LoadResource("GUI/Interface_02_WeaponIcon_LaserGun") as Texture2D);
				
		controlBaseLeft = new D2Image(Root, Level.LoadResource("GUI/Interface_Control_Base") as Texture2D);
		controlBaseLeft.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
		controlBaseLeft.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
		controlBaseLeft.Position = new Vector2(50.0f, -70.0f);

		controlButtonLeft = new D2Image(controlBaseLeft, Level.LoadResource("GUI/Interface_Control_Btn_01") as Texture2D);
		controlButtonLeft.AlignToCenter();
		controlButtonLeft.Position = new Vector2(1.0f, 0.0f);

		// Invisible tap targets 100 units either side of the weapon icon. The code changes only
		// IsHidden, and IsOverWeaponChangeArea tests their radius without checking it.
		arrowLeftProxy = new D2Image(bottomInterface, "GUI/Shop_Item_02");
		arrowLeftProxy.AlignToCenter();
		arrowLeftProxy.Position = new Vector2(-100.0f, 0.0f);
		AddAction(arrowLeftProxy, arrowRadius, "left");
		arrowLeftProxy.IsHidden = true;

		arrowRightProxy = new D2Image(bottomInterface, "GUI/Shop_Item_02");
		arrowRightProxy.AlignToCenter();
		arrowRightProxy.Position = new Vector2(100, 0.0f);
		AddAction(arrowRightProxy, arrowRadius, "right");
		arrowRightProxy.IsHidden = true;

		controlBaseRight = new D2Image(Root, Level.LoadResource("GUI/Interface_Control_Base") as Texture2D);
		controlBaseRight.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
		controlBaseRight.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
		controlBaseRight.Position = new Vector2(-50.0f, -70.0f);

		controlButtonRight = new D2Image(controlBaseRight, Level.LoadResource("GUI/Interface_Control_Btn_02") as Texture2D);
		controlButtonRight.AlignToCenter();
		controlButtonRight.Position = new Vector2(1.0f, 0.0f);	

		tutorialArrowLeft = new D2Image(controlBaseLeft, Level.LoadResource("GUI/finger1") as Texture2D);
		tutorialArrowLeft.AlignToCenter();
		tutorialArrowLeft.IsHidden = true;
		tutorialArrowLeftDown = new D2Image(controlBaseLeft, Level.LoadResource("GUI/finger1") as Texture2D);
		tutorialArrowLeftDown.AlignToCenter();
		tutorialArrowLeftDown.IsHidden = true;

		tutorialArrowUp = new D2Image(controlBaseLeft, Level.LoadResource("GUI/finger1") as Texture2D);
		tutorialArrowUp.AlignToCenter();
		tutorialArrowUp.IsHidden = true;

		tutorialArrowRight = new D2Image(controlBaseLeft, Level.LoadResource("GUI/finger1") as Texture2D);
		tutorialArrowRight.AlignToCenter();
		tutorialArrowRight.IsHidden = true;

		tutorialArrowLeft2 = new D2Image(controlBaseRight, Level.LoadResource("GUI/finger3") as Texture2D);
		tutorialArrowLeft2.AlignToCenter();
		tutorialArrowLeft2.IsHidden = true;

		tutorialArrowUp2 = new D2Image(controlBaseRight, Level.LoadResource("GUI/finger3") as Texture2D);
		tutorialArrowUp2.AlignToCenter();
		tutorialArrowUp2.IsHidden = true;

		tutorialArrowRight2 = new D2Image(controlBaseRight, Level.LoadResource("GUI/finger3") as Texture2D);
		tutorialArrowRight2.AlignToCenter();
		tutorialArrowRight2.IsHidden = true;

		// Loads "GUI/tutorial1" through "GUI/tutorial10" into indices 0 to 9, and tutorialText
		// starts on the first.
		for( int i = 0; i < 10; ++i )
			tutorialTextures.Add( Level.LoadResource( "GUI/tutorial" + (i+1) ) as Texture2D );
		tutorialText = new D2Image( Root, tutorialTextures[0] );		
		tutorialText.IsHidden = true;

		// On browser builds both pads are moved far off screen rather than hidden, so
		// SetBottomInterfaceVisible can still toggle them without bringing them back.
		if( TheGame.IsBrowser )
		{
			controlBaseRight.Position = new Vector2( -2000.0f, -2000.0f );
			controlBaseLeft.Position = new Vector2( -2000.0f, -2000.0f );
		}
	}

	/// <summary>
	/// Starts at -1, which no ammo count matches, so the first Update always writes the ammo text.
	/// </summary>
	private int previousAmmoValue = -1;

	public override void Update()
	{
		// Returning before base.Update means no input or HUD refresh happens while paused.
		if( Level.Get.isPaused )
			return;

		base.Update();
		
		score.Text.Clear();
		score.Text.Append(Store.Get.Score);
		score.ProcessText();
				
		money.Text.Clear();
		money.Text.Append('$');
		money.Text.Append(Store.Get.Cash);
		money.ProcessText();

		weaponIcon.Image = itemImages[Level.Get.Player.currentWeapon];
		// Finds the store entry for the held weapon by its id and weapon type, and reads its
		// remaining ammo from there.
		int ammo = Store.Get.items[Store.Get.findItemIndex(Level.Get.Player.weapons[Level.Get.Player.currentWeapon].getWeaponId(), Store.StoreItem.ItemType.Weapon)].availableAmmo;
		// The text is rebuilt only when the count changes, not every frame.
		if (ammo != previousAmmoValue)
		{
			previousAmmoValue = ammo;
			weaponAmmo.SetText(ammo.ToString());

			// Weapon slot 0 shows no ammo count, but the cached value is still stored, so the text
			// stays empty until the count changes.
			if (Level.Get.Player.currentWeapon == 0)
				weaponAmmo.SetText(string.Empty);
		}
		
		// Bars are 188 by 28 units at full value, and width is the fraction times 188: 0.5 gives
		// 94.
		reloadBar.Size = new Vector2(Level.Get.Player.AmmoBarValue * 188.0f, 28.0f);
		// Shifts the bar left by half its missing width so its left edge stays fixed: at width 94
		// the shift is -(188-94)/2 = -47.
		reloadBar.PositionModifier = new Vector2(-(188.0f - reloadBar.Size.x) / 2.0f, 0.0f);
		healthBar.Size = new Vector2((Level.Get.Player.lifePoints / Level.Get.Player.MaxLifePoints) * 188.0f, 28.0f);
		healthBar.PositionModifier = new Vector2(-(188.0f - healthBar.Size.x) / 2.0f, 0.0f);
		// The missing-health bar shrinks at 30 units per second but never below the health bar.
		// After a hit it shows the lost part draining; when health rises it snaps to the new
		// width.
		missingHealthBar.Size = new Vector2(Math.Max(missingHealthBar.Size.x - 30.0f * Time.deltaTime, healthBar.Size.x), healthBar.Size.y);
		missingHealthBar.PositionModifier = new Vector2(-(188.0f - missingHealthBar.Size.x) / 2.0f, 0.0f);
		
		if (!Application.isEditor)
		{
			// The move input's y is negated and scaled to at most 53 units of knob travel around
			// the left pad.
			Vector2 move = Level.Get.Player.controller.Move.multiply(new Vector2(1, -1)) * 53;
			controlButtonLeft.PositionModifier = move;
			
			Vector2 targetVector = Level.Get.Player.controller.TargetVector;
			// Aim vectors longer than 1 are cut to unit length so the right knob stays within 53
			// units; shorter ones keep their length.
			if (targetVector.sqrMagnitude > 1.0f)
				targetVector.Normalize();

			if (controlButtonRight != null)
			{
				// The aim vector's x is negated for the right knob, which is reset to centre while
				// mouse button 0 is not held.
				Vector2 targetVectorPos = targetVector.multiply(new Vector2(-1, 1)) * 53;
				if (!Input.GetMouseButton(0)) targetVectorPos = Vector2.zero;
				controlButtonRight.PositionModifier = targetVectorPos;
			}
		}
	}

	/// <summary>
	/// Only hides the labels; LateUpdate still moves them and removes each one when its drift ends.
	/// </summary>
	public void HideFloatingStrings()
	{
		for (int i = 0; i < floatingStrings.Count; ++i)
		{
			var text = floatingStrings[i];
			text.IsHidden = true;
		}
	}

	public void LateUpdate()
	{
		for (int i = 0; i < floatingStrings.Count; ++i)
		{
			var text = floatingStrings[i];
			
			// Each label is projected every frame from its stored world position, so it follows
			// that point as the camera moves.
			text.Position = Level.Get.levelCamera.WorldToScreenPoint(floatingStringsInitPositions[i]).toVector2();
			// Converts screen pixels, origin bottom-left, to this UI's frame: y is flipped, the
			// origin moved to the screen centre, then 30 units subtracted from y.
			text.Position = new Vector2(text.Position.x, Screen.height - text.Position.y) - new Vector2(Screen.width, Screen.height) / 2.0f +
				new Vector2(0.0f, -30.0f); //far label approach fix

			// The drift builds up in PositionModifier, which the re-projection above does not
			// reset.
			text.PositionModifier += new Vector2(0.0f, -50.0f * Time.deltaTime);
			
			// At 50 units per second the drift passes -100 after about two seconds, and the label
			// is then removed.
			if (text.PositionModifier.y < -100.0f)
			{
				Root.RemoveChild(text);
				floatingStrings.RemoveAt(i);
				floatingStringsInitPositions.RemoveAt(i);
				// The three lists share indices, so all three lose the same entry and i steps back
				// to read the item that moved into this slot.
				--i;
			}
		}
	}

	public void SetBottomInterfaceVisible(bool visible)
	{
		bottomInterface.IsHidden = !visible;
		controlBaseLeft.IsHidden = !visible;
		if (controlBaseRight != null)
			controlBaseRight.IsHidden = !visible;

		// Brings the left pad back to its place, for example after SetForBuilding; browser builds
		// keep it off screen.
		if( !TheGame.IsBrowser )
			controlBaseLeft.Position = new Vector2(50.0f, -70.0f);

		// Whatever the argument, the top bar, score and cash are shown again, reversing
		// SetForBuilding.
		interfaceBase.IsHidden = false;
		score.IsHidden = false;
		money.IsHidden = false;
	}

	/// <summary>
	/// Hiding the top bar also turns off the pause tap, which ProcessAction checks, and the left
	/// knob is centred.
	/// </summary>
	public void SetForBuilding()
	{
		controlButtonLeft.PositionModifier = Vector2.zero;
		interfaceBase.IsHidden = true;
		score.IsHidden = true;
		money.IsHidden = true;
	}

	/// <summary>
	/// The label starts with no drift; position is kept in a list at the same index so LateUpdate
	/// can project it every frame.
	/// </summary>
	public void AddFloatingString(string text, Vector2 position)
	{
		var label = new D2Text(floatingStringsGroup);
		label.SetText(text);
		label.AlignToCenter();
		
		floatingStrings.Add(label);
		floatingStringsInitPositions.Add(position);
	}

	protected override void ProcessAction(string action)
	{
		base.ProcessAction(action);

		// Weapon switching works only while the player is armed: "left" gives -1 and "right" +1 to
		// changeWeapon.
		if (action.Equals("left") || action.Equals("right"))
		{
			if (Level.Get.Player.IsArmed)
			{
				int change = action.Equals("left") ? -1 : 1;
				Level.Get.Player.changeWeapon(change);
				MenuUI.ItemSelected();
			}
		}
		
		if (action.Equals("pause") && !interfaceBase.IsHidden)
		{
			Level.Get.Pause();
			MenuUI.ItemSelected();
		}
	}
	
	/// <summary>
	/// Nothing is drawn while paused, matching Update.
	/// </summary>
	public override void Draw(Vector2 screenOffset)
	{
		if( Level.Get.isPaused )
			return;

		base.Draw(screenOffset);
	}
	
	private D2Group floatingStringsGroup;
	private List<D2Text> floatingStrings = new List<D2Text>();
	private List<Vector2> floatingStringsInitPositions = new List<Vector2>();
	private D2Image arrowLeftProxy;
	private D2Image arrowRightProxy;

	public D2Image tutorialArrowRight;
	public D2Image tutorialArrowLeft;
	public D2Image tutorialArrowUp;
	public D2Image tutorialArrowLeftDown;

	public D2Image tutorialArrowRight2;
	public D2Image tutorialArrowLeft2;
	public D2Image tutorialArrowUp2;

	public List<Texture2D> tutorialTextures = new List<Texture2D>();
	public D2Image tutorialText;

	/// <summary>
	/// Uses the same radii registered in Start (45 for the arrows, 40 for the icon), so it reports
	/// exactly the areas that switch weapons.
	/// </summary>
	public bool IsOverWeaponChangeArea()
	{
		if (arrowLeftProxy.IsWithinRadius(UIMousePosition(), arrowRadius))
			return true;
		if (arrowRightProxy.IsWithinRadius(UIMousePosition(), arrowRadius))
			return true;
		if (weaponIcon.IsWithinRadius(UIMousePosition(), 40))
			return true;
		return false;
	}
}
