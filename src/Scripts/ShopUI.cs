/*
 * Drives a three-card shop carousel. The center card shows the selected item (currentItem) and the
 * side cards show its neighbours; UpdateItems and SetItemInfo rebuild their texts and images from
 * the Store every frame. Start builds every element once and registers click areas through
 * AddAction. Clicks arrive as action strings in ProcessAction, which moves the selection, buys
 * items or ammo, switches to build mode or leaves the shop. Update also greys out buttons and
 * repeats ammo purchases while the button is held. UI indices 0–10 index itemImages directly, but
 * Store indices always pass through storeItemIndex first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopUI : UIMenuComponent
{
	/// <summary>
	/// Index into itemImages of the center card, kept within 0..itemImages.Count-1 by
	/// ProcessAction; starting at 1 means both side cards are visible on first open.
	/// </summary>
	int currentItem = 1;
		
	/// <summary>
	/// Icons in UI order, filled in Start with 11 entries; Count bounds the carousel in UpdateItems
	/// and ProcessAction, so a new item needs an icon here and a matching store entry.
	/// </summary>
	List<Texture2D> itemImages = new List<Texture2D>();
	/// <summary>
	/// Card backgrounds chosen by SetItemInfo: 01 for weapons, 02 for obstacles and turrets, 03 for
	/// items neither available nor purchased.
	/// </summary>
	Texture2D background01;
	Texture2D background02;
	Texture2D background03;
	Texture2D buyAmmoTexture;
	Texture2D buildTexture;
	/// <summary>
	/// Label image inside the ammo button, swapped each Update between the buy-ammo and build
	/// textures according to the selected item's type.
	/// </summary>
	D2Image buyAmmoText;
	
	D2Image displayedLeft;
	D2Image displayedCenter;
	D2Image displayedRight;

	/// <summary>
	/// Overlays shown on a card only when the item has notInTrial set and the game is a trial.
	/// </summary>
	D2Image paidOnlyLeft;
	D2Image paidOnlyCenter;
	D2Image paidOnlyRight;

	D2Text priceLeft;
	D2Text priceRight;
	D2Text priceCenter;

	D2Text ammoPriceLeft;
	D2Text ammoPriceRight;
	D2Text ammoPriceCenter;

	D2Text storeLeft;
	D2Text storeRight;
	D2Text storeCenter;

	D2Text ammoLeft;
	D2Text ammoRight;
	D2Text ammoCenter;

	D2Image leftItemBg;
	D2Image centerItemBg;
	D2Image rightItemBg;

	D2Image leftItemSale;
	D2Image centerItemSale;
	D2Image rightItemSale;

	D2Image leftItemAmmoSale;
	D2Image centerItemAmmoSale;
	D2Image rightItemAmmoSale;

	public D2Image exitShop;
    public D2Image tutorialText;

	D2Image buttonBuy;
	D2Image buttonBuyAmmo;

	public ShopUI()
	{

	}
	public override void Start()
	{
		base.Start();
        // Vertical shift applied to all three cards and the button panel: -14 normally, -70 when
        // TheGame.is43() is true.
        float yOffset = !TheGame.is43() ? -14 : -70;

		greyedOutButtonTx = (Texture2D)Level.LoadResource(@"GUI/Btn_Base_Inactive");
		activeButton = (Texture2D)Level.LoadResource(@"GUI/Btn_Base");

		background01 = (Texture2D)Level.LoadResource(@"GUI/Shop_Item_01");
		background02 = (Texture2D)Level.LoadResource(@"GUI/Shop_Item_02");
		background03 = (Texture2D)Level.LoadResource(@"GUI/Shop_Item_03");

		buyAmmoTexture = (Texture2D)Level.LoadResource(@"GUI/Btn_Txt_BuyAmmo");
		buildTexture = (Texture2D)Level.LoadResource(@"GUI/Build");

		// Each of the three cards gets the same children at the same offsets: price, sale badge,
		// ammo price, ammo sale badge and two count texts.
		leftItemBg = new D2Image(Root, @"GUI/Shop_Item_01");
		leftItemBg.AlignToCenter();
		leftItemBg.Position = new Vector2(-170, yOffset + 25);
		
		priceLeft = new D2Text(leftItemBg, "$500");
		priceLeft.AlignToCenter();
		priceLeft.Position = new Vector2(0, -142);

		leftItemSale = new D2Image(leftItemBg, "GUI/Sale");
		leftItemSale.AlignToCenter();
		leftItemSale.Position = new Vector2(40,-153);

		ammoPriceLeft = new D2Text(leftItemBg, "$50");
		ammoPriceLeft.AlignToCenter();
		ammoPriceLeft.Position = new Vector2(29, 55);

		leftItemAmmoSale = new D2Image(leftItemBg, "GUI/Sale");
		leftItemAmmoSale.AlignToCenter();
		leftItemAmmoSale.Position = new Vector2(60,44);

		storeLeft = new D2Text(leftItemBg, "5");
		storeLeft.AlignToCenter();
		storeLeft.SetFont("black");
		storeLeft.Position = new Vector2(40, 103);

		ammoLeft = new D2Text(leftItemBg, "5");
		ammoLeft.AlignToCenter();
		ammoLeft.SetFont("black");
		ammoLeft.Position = new Vector2(4, 130);

		// Hidden click area beyond the left card, mapped to the "left" action with radius 170; the
		// right side mirrors it at x = 300.
		D2Image itemLeft = new D2Image(Root, @"GUI/Shop_Item_02");
		itemLeft.AlignToCenter();
		itemLeft.Position = new Vector2(-300, yOffset + 25);
		AddAction(itemLeft, 170, "left");
		itemLeft.IsHidden = true;

		rightItemBg = new D2Image(Root, @"GUI/Shop_Item_01");
		rightItemBg.AlignToCenter();
		rightItemBg.Position = new Vector2( 170, yOffset + 25);
		
		priceRight = new D2Text(rightItemBg, "$500");
		priceRight.AlignToCenter();
		priceRight.Position = new Vector2(0, -142);

		rightItemSale = new D2Image(rightItemBg, "GUI/Sale");
		rightItemSale.AlignToCenter();
		rightItemSale.Position = new Vector2(40,-153);

		storeRight = new D2Text(rightItemBg, "5");
		storeRight.AlignToCenter();
		storeRight.SetFont("black");
		storeRight.Position = new Vector2(40, 103);

		ammoRight = new D2Text(rightItemBg, "5");
		ammoRight.AlignToCenter();
		ammoRight.SetFont("black");
		ammoRight.Position = new Vector2(4,130);

		ammoPriceRight = new D2Text(rightItemBg, "$20");
		ammoPriceRight.AlignToCenter();
		ammoPriceRight.Position = new Vector2(29, 55);

		rightItemAmmoSale = new D2Image(rightItemBg, "GUI/Sale");
		rightItemAmmoSale.AlignToCenter();
		rightItemAmmoSale.Position = new Vector2(60,44);

		D2Image itemRight = new D2Image(Root, @"GUI/Shop_Item_02");
		itemRight.AlignToCenter();
		itemRight.Position = new Vector2( 300, yOffset + 25);
		AddAction(itemRight, 170, "right");
		itemRight.IsHidden = true;

		D2Image buttonBg = new D2Image(Root, @"GUI/Shop_Panel");
		buttonBg.AlignToCenter();
		buttonBg.Position = new Vector2(0, yOffset);

		buttonBuy = CreateButton(Root, @"GUI/Btn_Txt_Buy");
		buttonBuy.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
		buttonBuy.Position = new Vector2(30, -10);
		// Click radius drops from 140 to 50 when TheGame.is43() is true; the ammo button uses the
		// same rule.
		AddAction(buttonBuy, !TheGame.is43() ? 140 : 50, "buy");

		// Grey overlay on the buy button; Update shows it only while the selected item is a weapon
		// with stock left.
		greyedOutButton = new D2Image(buttonBuy, greyedOutButtonTx);
		greyedOutButton.IsHidden = true;

		buttonBuyAmmo = CreateButton(Root, @"GUI/Btn_Txt_BuyAmmo");
		buttonBuyAmmo.HorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
        // Relies on CreateButton adding the text label as the button's first child; the grey
        // overlay is added later, so it is not Children[0].
        buyAmmoText = (D2Image)buttonBuyAmmo.Children[0];
		AddAction(buttonBuyAmmo, !TheGame.is43() ? 140 : 50, "buyAmmo");
		buttonBuyAmmo.Position = new Vector2(10, -10);

		greyedOutButtonAmmo = new D2Image(buttonBuyAmmo, greyedOutButtonTx);
		greyedOutButtonAmmo.IsHidden = true;

		// On 4:3, the ammo button moves above the buy button, and four extra hidden buttons
		// register "buyAmmo" and "buy" areas at x = -40 and x = 100 on both rows.
		if(TheGame.is43())
		{
			buttonBuyAmmo.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
			buttonBuyAmmo.Position = new Vector2(30, -125);

			D2Image buttonLeftAmmo = CreateButton(Root, @"GUI/Btn_Txt_BuyAmmo");
			buttonLeftAmmo.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
			AddAction(buttonLeftAmmo, 50, "buyAmmo");
			buttonLeftAmmo.Position = new Vector2(-40, -125);
			buttonLeftAmmo.IsHidden = true;

			D2Image buttonRightAmmo = CreateButton(Root, @"GUI/Btn_Txt_BuyAmmo");
			buttonRightAmmo.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
			AddAction(buttonRightAmmo, 50, "buyAmmo");
			buttonRightAmmo.Position = new Vector2(100, -125);
			buttonRightAmmo.IsHidden = true;

			D2Image buttonLeft = CreateButton(Root, @"GUI/Btn_Txt_BuyAmmo");
			buttonLeft.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
			AddAction(buttonLeft, 50, "buy");
			buttonLeft.Position = new Vector2(-40, -10);
			buttonLeft.IsHidden = true;

			D2Image buttonRight = CreateButton(Root, @"GUI/Btn_Txt_BuyAmmo");
			buttonRight.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
			AddAction(buttonRight, 50, "buy");
			buttonRight.Position = new Vector2(100, -10);
			buttonRight.IsHidden = true;
		}

		// ProcessAction handles "exitShop" only while this element is not hidden.
		exitShop = CreateButton(Root, @"GUI/Btn_Txt_ExitShop");
		exitShop.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
		AddAction(exitShop, 140, "exitShop");
		exitShop.Position = new Vector2(-10, -10);

		centerItemBg = new D2Image(Root, @"GUI/Shop_Item_01");
		centerItemBg.AlignToCenter();
		centerItemBg.Position = new Vector2(0, yOffset + 25);
		// Clicking the center card does not buy anything; it only bounces the buy button through
		// the "bounceBuy" action.
		AddAction(centerItemBg, 80, "bounceBuy");
		
		priceCenter = new D2Text(centerItemBg, "$500");
		priceCenter.AlignToCenter();
		priceCenter.Position = new Vector2(0, -142);

		centerItemSale = new D2Image(centerItemBg,"GUI/Sale");
		centerItemSale.AlignToCenter();
		centerItemSale.Position = new Vector2(40,-153);

		storeCenter = new D2Text(centerItemBg, "5");
		storeCenter.AlignToCenter();
		storeCenter.SetFont("black");
		storeCenter.Position = new Vector2(40, 103);
		
		ammoCenter = new D2Text(centerItemBg, "5");
		ammoCenter.AlignToCenter();
		ammoCenter.SetFont("black");
		ammoCenter.Position = new Vector2(4, 130);

		ammoPriceCenter = new D2Text(centerItemBg, "$10");
		ammoPriceCenter.AlignToCenter();
		ammoPriceCenter.Position = new Vector2(29, 55);

		centerItemAmmoSale = new D2Image(centerItemBg, "GUI/Sale");
		centerItemAmmoSale.AlignToCenter();
		centerItemAmmoSale.Position = new Vector2(60,44);

		// All three icons start with the same texture; SetItemInfo replaces them on the first
		// Update.
		int itemOffset=41;

		displayedLeft = new D2Image(leftItemBg, @"GUI/Shop_Icon_FlameThrower");
		displayedLeft.Position = new Vector2(0, itemOffset);
		
		displayedCenter = new D2Image(centerItemBg, @"GUI/Shop_Icon_FlameThrower");
		displayedCenter.Position = new Vector2(0, itemOffset);
		
		displayedRight = new D2Image(rightItemBg, @"GUI/Shop_Icon_FlameThrower");
		displayedRight.Position = new Vector2(0, itemOffset);

		paidOnlyCenter = new D2Image(centerItemBg, @"GUI/PaidOnly");
		paidOnlyCenter.IsHidden = true;

		paidOnlyLeft = new D2Image(leftItemBg, @"GUI/PaidOnly");
		paidOnlyLeft.IsHidden = true;

		paidOnlyRight = new D2Image(rightItemBg, @"GUI/PaidOnly");
		paidOnlyRight.IsHidden = true;

		// The order of these Adds defines UI indices 0–10, as used by currentItem and SetItemInfo.
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_SteelBaricade"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_WoodenBaricade"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_AutoTurret"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_Uzi"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_Shotgun"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_FlameThrower"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_MachineGun"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_SniperRifle"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_RocketLauncher"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_TeslaCannon"));
		itemImages.Add((Texture2D)Level.LoadResource(@"GUI/Shop_Icon_LaserGun"));

        // Starts hidden; ProcessAction hides it through Level.Get.shopUI on the first item change.
        tutorialText = new D2Image(Root, (Texture2D)Level.LoadResource(@"GUI/Up"));
        tutorialText.IsHidden = true;
	}

    /// <summary>
    /// Builds a centered, bottom-aligned base button whose only child is the text image, which
    /// callers such as Start read back as Children[0].
    /// </summary>
    public static D2Image CreateButton(D2Group Root, string textPath)
    {
        D2Image button = new D2Image(Root, (Texture2D)Level.LoadResource(@"GUI/Btn_Base"));
	    button.AlignToCenter();
	    button.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;

        D2Image buttonText = new D2Image(button, (Texture2D)Level.LoadResource(textPath));

        return button;
    }

	Texture2D greyedOutButtonTx;
	Texture2D activeButton;

	D2Image greyedOutButton;
	D2Image greyedOutButtonAmmo;

	/// <summary>
	/// Seconds left until the next repeated ammo purchase while the ammo button is held; reset to
	/// 0.4 whenever the hold stops.
	/// </summary>
	float buyAmmoCountdown;
    /// <summary>
    /// Set by the first ProcessAction call and cleared at the start of Update, so ProcessAction
    /// handles at most one action between two Update resets.
    /// </summary>
    bool wasActionThisFrame;

	public override void Update()
	{
		if (Level.Get.isPaused)
			return;

        // Cleared before anything in this frame can reach ProcessAction, including the hold-repeat
        // below.
        wasActionThisFrame = false;
		base.Update();
		
    	UpdateItems();

		bool somethingIsInStock = false;

		// True if any of store indices 0–2 has been purchased (storeItemIndex leaves UI items 0–2
		// unchanged); this lets non-weapon items keep the build button active.
		for(int i=0;i<3;i++) {
			if(Store.Get.items[storeItemIndex(i)].wasPurchased) {
				somethingIsInStock = true;
				break;
	     	}
		}

		Store.StoreItem item = Store.Get.items[ storeItemIndex(currentItem)];

		if(item.itemType == Store.StoreItem.ItemType.Weapon) {
			buyAmmoText.Image = buyAmmoTexture;
		}
		else {
			buyAmmoText.Image = buildTexture;
		}

		// The ammo/build button greys when the item has no stock, was never purchased, and is a
		// weapon or none of items 0–2 was bought. Example: an unbought obstacle with available 0
		// stays usable once item 0 was purchased.
		if(item.available == 0 && !item.wasPurchased && (item.itemType==Store.StoreItem.ItemType.Weapon || !somethingIsInStock)) {
			greyedOutButtonAmmo.IsHidden = false;
		} else {
			greyedOutButtonAmmo.IsHidden = true;
			
			// Holding the mouse within 140 of the label repeats "buyAmmo" for weapons, first after
			// 0.4 s and then every 0.11 s; a 0.62 s hold buys at about 0.4, 0.51 and 0.62 s.
			if(buyAmmoText.IsWithinRadius(UIMousePosition(), 140.0f) && Input.GetMouseButton(0) && item.itemType==Store.StoreItem.ItemType.Weapon) {
				
				buyAmmoCountdown -= Time.deltaTime;
				
				if(buyAmmoCountdown <= 0 ) {
					buyAmmoCountdown = 0.11f;
					ProcessAction("buyAmmo");
					
				}
			} else {
				buyAmmoCountdown = 0.4f;
			}
		}

		greyedOutButton.IsHidden = !( item.itemType == Store.StoreItem.ItemType.Weapon && item.available > 0);
		// Zeroes the player's movement every frame, so the player stays still while the shop
		// updates.
		Level.Get.Player.controller.Move = Vector2.zero;
	}

	public void UpdateItems()
	{
		// The left card exists only when currentItem > 0 and the right one only when currentItem <
		// Count-1; at index 10 the right card is hidden.
		if(currentItem > 0)
		{
			SetItemInfo(leftItemBg, displayedLeft, priceLeft,ammoPriceLeft, ammoLeft, storeLeft, paidOnlyLeft, currentItem-1, leftItemSale, leftItemAmmoSale);
			leftItemBg.IsHidden = false;
		}
		else
		{
			leftItemBg.IsHidden = true;
		}
		
		SetItemInfo(centerItemBg, displayedCenter, priceCenter, ammoPriceCenter, ammoCenter, storeCenter, paidOnlyCenter, currentItem, centerItemSale, centerItemAmmoSale);

		if(currentItem < itemImages.Count-1)
		{
			SetItemInfo(rightItemBg, displayedRight, priceRight,ammoPriceRight, ammoRight, storeRight, paidOnlyRight, currentItem+1, rightItemSale, rightItemAmmoSale);
			rightItemBg.IsHidden = false;
		}
		else
		{
			rightItemBg.IsHidden = true;
		}
	}

	//Jump over NULL store item  - awful
	private int storeItemIndex(int itemIndex) {
		// Example: UI indices 0–2 stay 0–2, UI 3 becomes store 4 and UI 10 becomes 11, so store
		// index 3 is never reached from this screen.
		return itemIndex>=3? itemIndex+1 : itemIndex;
	}

	/// <summary>
	/// Fills one card for UI index itemIndex from the Store entry at storeItemIndex(itemIndex).
	/// UpdateItems passes the ammo* text as stored and the store* text as ammo, so the available
	/// count goes to the element at (4,130) and availableAmmo to the one at (40,103).
	/// </summary>
	public void SetItemInfo(D2Image background,  D2Image itemImage,D2Text price, D2Text ammoPrice, D2Text stored, D2Text ammo, D2Image paidOnly, int itemIndex, D2Image itemSale, D2Image ammoSale)
	{
		itemImage.Image = itemImages[itemIndex];


		Store.StoreItem item = Store.Get.Items[storeItemIndex(itemIndex)];
		// The second argument of getItemPrice selects the ammo price; false here gives the item
		// price.
		price.SetText("$" + Store.Get.getItemPrice(storeItemIndex(itemIndex), false));
		itemSale.IsHidden = !item.isSale;

		paidOnly.IsHidden = !(item.notInTrial && TheGame.IsTrial());

		// No stock and never purchased: locked background and no ammo details.
		if(item.available == 0 && !item.wasPurchased)
		{
				background.Image = background03;

				ammoPrice.IsHidden = true;
				stored.IsHidden = true;
				ammo.IsHidden = true;
			ammoSale.IsHidden = true;
		}
		else
		{
			stored.IsHidden = false;
			stored.SetText(item.available + "");
			// Obstacles and turrets show only their count, with no ammo price or ammo count.
			if(item.itemType == Store.StoreItem.ItemType.Obstacle || item.itemType == Store.StoreItem.ItemType.Turret)
			{
				background.Image = background02;
				ammoPrice.IsHidden = true;
				stored.IsHidden = false;
				ammo.IsHidden = true;
				ammoSale.IsHidden = true;
			}
			else
			{
				background.Image = background01;
				ammoPrice.SetText("$" + Store.Get.getItemPrice(storeItemIndex(itemIndex), true));
				ammoPrice.IsHidden = false;
				ammo.IsHidden = false;

				ammo.SetText(item.availableAmmo + "");
				ammoSale.IsHidden = !item.isAmmoSale;
			}
		}
	}

	protected override void ProcessAction(string action)
	{
		// base runs before the once-per-frame guard, so it sees every call even when this method
		// then returns.
		base.ProcessAction(action);


		bool changedItem = false;

        // Button press causing multiple invokation protection
        if (wasActionThisFrame)
            return;
        wasActionThisFrame = true;

		if(action.Equals("left"))
		{
			if(currentItem > 0) {
				currentItem--;
				changedItem = true;
				MenuUI.ItemSelected();
			}
		}
		if(action.Equals("right"))
		{
			if(currentItem < itemImages.Count-1) {
				currentItem++;
				changedItem = true;
				MenuUI.ItemSelected();
			}
		}

		// The first successful left/right move marks the store tutorial shown and hides its
		// overlay; ItemSelected is then called a second time in the same call.
		if(!TheGame.wasStoreTutorialShown && changedItem) {
			TheGame.wasStoreTutorialShown = true;
			Level.Get.shopUI.tutorialText.IsHidden = true;
			MenuUI.ItemSelected();
		}


		if(action.Equals("buy"))
		{
			// In a trial, only items without notInTrial can be bought.
			if(!TheGame.IsTrial() || !Store.Get.items[storeItemIndex(currentItem)].notInTrial)
			{
				if(Store.Get.canBuyItem(storeItemIndex(currentItem), false))
				{
					// available is read before buyItem, so the ammo button bounces only when the
					// bought item had no stock.
					if(Store.Get.items[storeItemIndex(currentItem)].available == 0)
					{
						Bounce(buttonBuyAmmo);
					}

					Store.Get.buyItem(storeItemIndex(currentItem), false);
					MenuUI.ItemSelected();
				}
				else
				{
					// Purchase refused and nothing in stock: bounce the price text instead.
					if(Store.Get.items[storeItemIndex(currentItem)].available == 0)
					{
						Bounce(priceCenter);
					}
				}
			}
		}

		if(action.Equals("buyAmmo"))
		{
			// Uses the same greying rule Update applies, so clicks and held repeats are ignored
			// while the button is grey.
			if(greyedOutButtonAmmo.IsHidden)
			{
				if(Store.Get.items[storeItemIndex( currentItem)].itemType == Store.StoreItem.ItemType.Weapon) {
					// Ammo needs both canBuyItem with the ammo flag and a previously purchased
					// weapon.
					if(Store.Get.canBuyItem(storeItemIndex(currentItem), true) && Store.Get.items[storeItemIndex(currentItem)].wasPurchased)
					{
						Store.Get.buyItem(storeItemIndex(currentItem), true);
						MenuUI.ItemSelected();
					}
				} else {
					// Non-weapons open build mode instead; before the build tutorial has been
					// shown, the player is first placed at (13, 15.5).
					if(!TheGame.wasBuildTutorialShown) {
						Level.Get.Player.Position = new Vector2(13,15.5f); ;
					}
					
					// GameObject.Find only finds active objects with these exact names; if one is
					// missing, the GetComponent call throws a NullReferenceException.
					GameObject.Find("BuildUI").GetComponent<BuildUI>().enabled = true;
					GameObject.Find("ShopUI").GetComponent<ShopUI>().enabled = false;
					Level.Get.Player.controller.Locked = true;

					GameObject.Find("LevelUI").GetComponent<LevelUI>().SetForBuilding();

					MenuUI.ItemSelected();
				}
			}
		}

		if (action.Equals("exitShop") && !exitShop.IsHidden)
		{
			Level.hideLevelStart = false;
			Level.Get.tipUI.Show();

            // Disabling this component stops Unity calling its Update, including the per-frame
            // movement reset.
            enabled = false;
			GameObject.Find("LevelUI").GetComponent<LevelUI>().enabled = false;

			MenuUI.ItemSelected();
		}

		if(action.Equals("bounceBuy"))
		{
			Bounce(buttonBuy);
		}
	}

	public override void Draw(Vector2 screenOffset)
	{
		// Nothing is drawn while the level is paused, matching the early return in Update.
		if (Level.Get.isPaused)
			return;

		base.Draw(screenOffset);
	}
}
