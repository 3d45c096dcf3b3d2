/*
 * Runs the build-mode item bar and drag-and-drop placement during a level. Each Update first
 * refills up to five slots from the store items that still have stock. It then tracks one mouse
 * drag at a time. The drag is either an icon pulled off the bar (placedItemIndex), which on
 * release creates an obstacle or turret or mounts a weapon on a turret, or an obstacle picked up
 * in the level (movedItem), which is dropped onto a new cell or sent back. wasDragging holds last
 * frame's button state, so presses and releases are detected as edges. The ready button hands
 * control back to LevelUI and ShopUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildUI : UIMenuComponent
{
	private D2Image ready;	
	/// <summary>
	/// Number of visible slots; Update runs one extra hidden pass to learn whether another stocked
	/// item exists.
	/// </summary>
	private int numSlots = 5;
	/// <summary>
	/// Number of stocked items skipped before the first slot; only the left and right actions
	/// change it.
	/// </summary>
	private int currentOffset;
	/// <summary>
	/// Set by the latest Update when at least one stocked item lies past the last slot; the right
	/// action checks it.
	/// </summary>
	private bool canScrollRight;
	
	/// <summary>
	/// Indexed by store item index, so its order must match Store.Get.items one to one.
	/// </summary>
	private List<Texture2D> itemTextures = new List<Texture2D>();
	public List<D2Image> itemImages = new List<D2Image>();
	public List<D2Text> itemCounts = new List<D2Text>();
	private List<Vector2> baseItemPositions = new List<Vector2>();
	/// <summary>
	/// Maps each filled slot to its index in Store.Get.items; rebuilt every Update.
	/// </summary>
	public List<int> displayedItems = new List<int>();
	
	private bool wasDragging;
	/// <summary>
	/// Bar slot currently being dragged, or -1 when none; reset to -1 whenever the mouse button is
	/// up.
	/// </summary>
	private int placedItemIndex;
	
	/// <summary>
	/// Level obstacle being dragged; it stays out of the collision grid until it is dropped.
	/// </summary>
	private Obstacle movedItem;
	private Vector2 movedItemInitialPosition;
	public D2Image tutorialArrowUp3;
	public D2Image tutorialText;
	
	/// <summary>
	/// Shown when a drop lands outside the buildable radius.
	/// </summary>
	private D2Image noBuild;

	public override void Start()
	{
		base.Start();
		
		ready = ShopUI.CreateButton(Root, "GUI/Btn_Txt_Back");
		ready.HorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
		ready.VerticalAlignment = D2Element.VerticalAlignmentType.Top;
		ready.Position = new Vector2(10,-10);
		
		
		D2Image buildModeControl = new D2Image(Root, "GUI/Interface_BuildMode");
		buildModeControl.AlignToCenter();
		buildModeControl.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
		
		noBuild = new D2Image(Root, "GUI/nobuild");
		noBuild.VerticalAlignment = D2Element.VerticalAlignmentType.Top;
		noBuild.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
		noBuild.Position = new Vector2(-20,55);
		noBuild.IsHidden = true;
		
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_SteelBaricade"));
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_WoodenBaricade"));	
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_AutoRurret"));	
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_Pistol"));
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_Uzi"));
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_Shotgun"));
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_FlameThrower"));
		
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_MachineGun"));
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_SniperRifle"));
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_RocketLauncher"));
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_TeslaCannon"));
		itemTextures.Add((Texture2D)Level.LoadResource("GUI/Interface_02_WeaponIcon_LaserGun"));
		
		// Slots are 126 units apart starting at -251, so icon x runs -251, -125, 1, 127, 253; each
		// count label sits 30 units left of and 30 below its icon.
		for(int i = 0; i < numSlots; i++)
		{
			D2Image image = new D2Image(buildModeControl, itemTextures[0]);
			itemImages.Add(image);
			image.AlignToCenter();
			image.Position = new Vector2(-251 + 126 * i, 27);
			
			D2Text text = new D2Text(buildModeControl, string.Empty);
			text.Position = new Vector2(-251 + 126 * i - 30, 57);
			text.AlignToCenter();
			text.SetFont("black");
			itemCounts.Add(text);
		}

		D2Image leftButton = new D2Image(Root, "GUI/Interface_Control_Btn_02");
		leftButton.AlignToCenter();
		leftButton.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
		leftButton.Position = new Vector2(-390, 0);
		// The arrows stay hidden but are still bound to the "left" and "right" actions.
		AddAction(leftButton, 70, "left");
		leftButton.IsHidden = true;
		
		D2Image rightButton = new D2Image(Root, "GUI/Interface_Control_Btn_02");
		rightButton.AlignToCenter();
		rightButton.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
		rightButton.Position = new Vector2(390, 0);
		AddAction(rightButton, 70, "right");
		rightButton.IsHidden = true;
		
		tutorialArrowUp3 = new D2Image(Root, (Texture2D)Level.LoadResource("GUI/finger2"));
		tutorialArrowUp3.AlignToCenter();
		tutorialArrowUp3.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;		
		tutorialArrowUp3.IsHidden = true;
		
		tutorialText = new D2Image(Root, (Texture2D)Level.LoadResource("GUI/finger2"));
		tutorialText.IsHidden = true;
	}
	
	public override void Update ()
	{
		if(Level.Get.isPaused)
			return;

		// Ready fires only while no drag is in progress, and returning here skips all other input
		// for that frame.
		if(ready.IsInside(UIMousePosition(), 30) && Input.GetMouseButton(0) && placedItemIndex == -1 && movedItem == null)
		{
			ProcessAction("ready");
			return;
		}

		displayedItems.Clear();
		int itemIndex = 0;
		int itemOffset = currentOffset;
		canScrollRight = false;
		
		// Walks the store once across all passes: itemIndex never resets, so each pass resumes
		// after the previous slot's item. With currentOffset 1 and stock [0, 3, 0, 1], the offset
		// is spent on item 1 and slot 0 shows item 3. A match on the sixth pass only sets
		// canScrollRight.
		for(int i = 0; i < numSlots + 1; i++)
		{
			for(; itemIndex < Store.Get.items.Count; itemIndex++)
			{
				if(Store.Get.items[itemIndex].available > 0)
				{
 					if(itemOffset == 0)
					break;
					itemOffset--;
				}
			}
			
			if(itemIndex < Store.Get.items.Count)
			{
				if(i < numSlots)
				{
					displayedItems.Add(itemIndex);
					itemImages[i].Image = itemTextures[itemIndex];
					itemImages[i].IsHidden = false;
					
					// Weapons show no count; other items show their remaining stock.
					if(Store.Get.items[itemIndex].itemType != Store.StoreItem.ItemType.Weapon)
					{
						itemCounts[i].SetText(Store.Get.items[itemIndex].available.ToString());
					}
					else
					{
						itemCounts[i].SetText(string.Empty);
					}
				}
				else
				{
					canScrollRight = true;
				}
			
				itemIndex++;
			}
			else if(i < numSlots)
			{
				itemImages[i].IsHidden = true;
				itemCounts[i].SetText(string.Empty);
			}
		}		
		
		base.Update();

				
		// Captured once, after the base layout has given the icons real rectangles; these rest
		// positions are what the drag offset is measured from.
		if(baseItemPositions.Count == 0 && itemImages[0].targetRectangle.center != Vector2.zero)
		{
			for(int i = 0; i < numSlots; i++)
			{
				baseItemPositions.Add(itemImages[i].targetRectangle.center);	
			}
		}
	
		Vector2 touchedPosition = DrawableObject.UnityToGame(Level.Get.levelCamera.ScreenToWorldPoint(
																	new Vector3(Input.mousePosition.x,Input.mousePosition.y, Level.Get.levelCamera.transform.position.z)));
		
		bool isDragging = Input.GetMouseButton(0);
		
		// A locked player controller blocks every drag, both here and for wasDragging below.
		if(Level.Get.Player.controller.Locked)
		{
			isDragging = false;
		}
		
		// On a fresh press, picks the bar slot within 60 units of the cursor; if several qualify,
		// the last one wins.
		if(isDragging && !wasDragging && movedItem == null)
		{
			for(int i = 0; i < displayedItems.Count; i++)
			{
				if(itemImages[i].IsWithinRadius(UIMousePosition(), 60))
				{
					placedItemIndex = i;
				}
			}
		}		
		
		// A press that hit no slot tries to pick up a placed obstacle, but only right of the
		// leftmost 30% of the screen. It probes the touch point first, then half a unit left,
		// right, up and down.
		if(placedItemIndex == -1 && movedItem == null && isDragging && !wasDragging)
		{
			if(Input.mousePosition.x > Screen.width * 0.3f)
			{
				movedItem = Level.Get.getObstacle(touchedPosition);
				
				if(movedItem == null)
					movedItem = Level.Get.getObstacle(touchedPosition + new Vector2(-0.5f, 0));
				if(movedItem == null)
					movedItem = Level.Get.getObstacle(touchedPosition + new Vector2(0.5f, 0));
				if(movedItem == null)
					movedItem = Level.Get.getObstacle(touchedPosition + new Vector2(0f, 0.5f));
				if(movedItem == null)
					movedItem = Level.Get.getObstacle(touchedPosition + new Vector2(0f, -0.5f));
				
				if(movedItem != null)
				{
					// The held obstacle leaves the collision grid; every release branch below adds
					// it back at its floored position.
					Level.Get.removeFromCollisionGrid(movedItem, movedItem.Position);
					movedItemInitialPosition = movedItem.Position;
				}
			}
		}

		
		
		if(movedItem != null)
		{
			// Zeroes player movement and the left control's offset so the drag doesn't also steer
			// the player.
			Level.Get.Player.controller.Move = Vector2.zero;
			Level.Get.levelUI.controlButtonLeft.PositionModifier = Vector2.zero;
			
			if(isDragging)
			{
				movedItem.Position = touchedPosition;
			}
			else
			{
				// Drops more than 8 units from (15, 15) are refused and show noBuild; drops that
				// canPlaceItem rejects go back silently. Accepted drops snap to the cell centre,
				// so (12.7, 14.2) becomes (12.5, 14.5).
				if((touchedPosition - new Vector2(15, 15)).magnitude > 8f)			
				{
					noBuild.IsHidden = false;
					movedItem.Position = movedItemInitialPosition;
					Level.Get.addToCollisionGrid(movedItem, Extensions.floor(movedItem.Position));
				}
				else if(Level.Get.canPlaceItem(touchedPosition))
				{
					noBuild.IsHidden = true;
					MenuUI.ItemSelected();
					movedItem.Position = Extensions.floor(touchedPosition) + new Vector2(0.5f, 0.5f);
					Level.Get.addToCollisionGrid(movedItem, Extensions.floor(movedItem.Position));
					if(!TheGame.wasDraggingTutorialShown)
					{
						TheGame.wasDraggingTutorialShown = true;
						tutorialText.IsHidden = true;
					}
				}
				else
				{
					movedItem.Position = movedItemInitialPosition;
					Level.Get.addToCollisionGrid(movedItem, Extensions.floor(movedItem.Position));
				}
			
				movedItem = null;
			}
		}		
		
		if(wasDragging && placedItemIndex != -1)
		{
			Level.Get.Player.controller.Move = Vector2.zero;
			Level.Get.levelUI.controlButtonLeft.PositionModifier = Vector2.zero;
			Level.Get.levelUI.controlButtonLeft.PreUpdate();
			
			if(baseItemPositions.Count > 0)
			{
				// Moves the icon with the cursor, offset by 90 scaled units in y; dividing by
				// Root.Scale turns screen pixels back into unscaled UI units.
				itemImages[placedItemIndex].PositionModifier = (UIMousePosition() - baseItemPositions[placedItemIndex] + new Vector2(0,-90 * Root.Scale))/Root.Scale;
			}
		}
		
		wasDragging = Input.GetMouseButton(0);
		
		if(Level.Get.Player.controller.Locked)
		{
			wasDragging = false;
		}
		
		if(!wasDragging)
		{
			if(placedItemIndex != -1)
			{
				// A release counts as a drop only when the icon's modifier y is below -120;
				// otherwise the icon just snaps back.
				if(itemImages[placedItemIndex].PositionModifier.y < -120)
				{
					Store.StoreItem item = Store.Get.items[displayedItems[placedItemIndex]];
					// Samples the level 60 scaled pixels above the cursor rather than at it.
					Vector2 itemUnderMouse = DrawableObject.UnityToGame(Level.Get.levelCamera.ScreenToWorldPoint(
																	new Vector3(Input.mousePosition.x,Input.mousePosition.y + 60 * Root.Scale, Level.Get.levelCamera.transform.position.z)));
					if(item.itemType != Store.StoreItem.ItemType.Weapon)
					{
						// Non-weapons use a 7-unit radius around (15, 15). A successful drop
						// consumes one unit of stock and clears the no_barricades achievement.
						if((itemUnderMouse - new Vector2(15, 15)).magnitude > 7f)			
						{
							noBuild.IsHidden = false;							
						}
						else if(Level.Get.canPlaceItem(itemUnderMouse))
						{
							MenuUI.ItemSelected();
							TheGame.achievements[(int)TheGame.AchievementID.no_barricades].canReceive = false;							
							Obstacle newObstacle = null;
							
							if(item.itemType == Store.StoreItem.ItemType.Obstacle)
							{
								// Obstacle id 1 builds a wooden obstacle and id 0 a steel one; any
								// non-weapon item that is not an obstacle builds a turret.
								if(item.id == 1)
								{
									newObstacle = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/WoodenObstacle"))).GetComponent<WoodenObstacle>();
								}
								
								if(item.id == 0)
								{
									newObstacle = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/SteelObstacle"))).GetComponent<SteelObstacle>();
								}
							}
							else
							{
								newObstacle = ((GameObject)GameObject.Instantiate(Level.LoadResource("Prefabs/Turret"))).GetComponent<Turret>();
							}
							
							newObstacle.Position = Extensions.floor(itemUnderMouse) + new Vector2(0.5f, 0.5f);
							newObstacle.addToLevel();
							newObstacle.CollisionEnabled = false;
							newObstacle.InitializeComponents();
							item.available--;
							noBuild.IsHidden = true;
						}
					}
					else
					{
						// Weapons are mounted on the turret found at the sampled point; stock is
						// not changed here.
						if(Level.Get.canMountWeapon(itemUnderMouse))
						{
							Turret turret = Level.Get.getTurret(itemUnderMouse);
							turret.mountWeapon(item.id, true);
							MenuUI.ItemSelected();
						}
					}
				}
				
				itemImages[placedItemIndex].PositionModifier = Vector2.zero;
			}		
					
			placedItemIndex = -1;	
		}
		
		int armedTurrets = 0;
				
		// Four or more turrets carrying a weapon meet the turrets achievement; this is rechecked
		// every frame.
		foreach(Obstacle o in Level.Get.Obstacles)
		{
			if((o is Turret) && (o as Turret).getWeapon() != null)
				armedTurrets++;
		}
		
		if(armedTurrets >= 4)
		{
			TheGame.achievements[(int)TheGame.AchievementID.turrets].conditionMet = true;
		}
	}
	
	public override void Draw(Vector2 screenOffset)
	{
		// Nothing is drawn while paused, matching Update's early return.
		if(Level.Get.isPaused)
			return;

		base.Draw(screenOffset);
	}
	
	protected override void ProcessAction (string action)
	{
		base.ProcessAction (action);
		
		if(action.Equals("left"))
		{
			// Left never takes the offset below 0; right needs canScrollRight from the latest
			// Update.
			if(currentOffset > 0)
			{
				currentOffset--;
				MenuUI.ItemSelected();
			}
		}
		
		if(action.Equals("right"))
		{
			if(canScrollRight)
			{
				currentOffset++;
    			MenuUI.ItemSelected();
			}
		}
		
		if(action.Equals("ready"))
		{
			// Finds the menus by scene object name, so objects named BuildUI, LevelUI and ShopUI
			// must exist.
			GameObject.Find("BuildUI").GetComponent<BuildUI>().enabled = false;
			GameObject.Find("LevelUI").GetComponent<LevelUI>().enabled = true;
			GameObject.Find("ShopUI").GetComponent<ShopUI>().enabled = true;
			GameObject.Find("LevelUI").GetComponent<LevelUI>().SetBottomInterfaceVisible(false);
			MenuUI.ItemSelected();
		}
	}
}
