/*
 * Runs the main menu, which is also the resume menu inside a level: Start builds the buttons, and
 * ProcessAction answers their actions by starting play, resuming, changing scene or handing
 * control to the options or credits component. Choosing play shows a loading image, and the next
 * Update loads the game scene. On its first Draw of the application run it checks PlayerPrefs for
 * a saved game and, if one exists, marks the level to restore it and relabels the play button.
 */
using UnityEngine;

/*
 * Interfaz del menú principal.
 */
public class MenuUI : UIMenuComponent
{
	/// <summary>
	/// Static, so the save check runs once per application run and not again when the menu scene is
	/// loaded later.
	/// </summary>
	private static bool startupSavegameCheck = false;

	private D2Image playButton;
	private D2Image loading;
	private float time;

	private void Awake()
	{
		// Fonts are set up in Awake, which Unity runs before any Start.
		Fonts.Initialize();
	}

	public override void Start()
	{
		base.Start();
		// Enabled at once only outside a level; in a level it waits until enabled.
		enabled = !TheGame.isLevel;

		// Credits ---
		D2Image contactButton = CreateButton(Root, "Gui/Btn_Txt_Contact", "GUI/MainMenu_Btn_03");
		contactButton.Position = new Vector2(-220.0f, 170.0f);
		AddAction(contactButton, 100, "credits");
		
		// Jugar Juego ---
		playButton = CreateButton(Root, TheGame.isLevel ? "Gui/MainMenu_Btn_Txt_Resume" : "Gui/MainMenu_Btn_Txt_PlayGame", "GUI/MainMenu_Btn_01");
		playButton.Position = new Vector2(0, 170.0f);
		AddAction(playButton, 100, TheGame.isLevel ? "resume" : "playGame");
		
		// Shares the play button's position; once shown it also blocks all actions in
		// ProcessAction and makes Update load the game scene.
		loading = new D2Image(Root, "GUI/Loading2");
		loading.AlignToCenter();
		loading.Position = new Vector2(0, 170.0f);
		loading.IsHidden = true;
		
		// Opciones ---
		D2Image optionsButton = CreateButton(Root, "Gui/MainMenu_Btn_Txt_Options", "GUI/MainMenu_Btn_02");
		optionsButton.Position = new Vector2(220.0f, 170.0f);
		AddAction(optionsButton, 100, "options");

		// MainMenu ---
		if (TheGame.isLevel)
		{
			D2Image mainMenuButton = CreateButton(Root, "Gui/Btn_Txt_MainMenu2", "GUI/MainMenu_Btn_03");
			mainMenuButton.Position = new Vector2(-340f, -180f);
			AddAction(mainMenuButton, 100, "mainMenu");
		}
	}
	
	/// <summary>
	/// Returns the background with the label image as its first child, which is how Draw later
	/// finds the play button's label.
	/// </summary>
	public static D2Image CreateButton(D2Group Root, string textPath, string bgPath)
	{
		var bg = new D2Image(Root, Level.LoadResource(bgPath) as Texture2D);
		bg.AlignToCenter();
		
		var text = new D2Image(bg, Level.LoadResource(textPath) as Texture2D);
		return bg;
	}
	
	// Static Functions -------------------------------------------------------

	public static void UpdateMusic()
	{
		if (SoundManager.Get != null)
		{
			// In-game music plays while the NightMode object is active, the menu music otherwise,
			// both at volume 0.8.
			if (NightMode.Get != null && NightMode.Get.gameObject.active)
			{
				SoundManager.Get.playContinuousSound(Level.Get.ingameMusic, 0.8f);
				SoundManager.Get.setClipSoundVolume(Level.Get.ingameMusic, 0.8f);
			}
			else
			{
				SoundManager.Get.playContinuousSound(TheGame.Get.menuMusic, 0.8f);
				SoundManager.Get.setClipSoundVolume(TheGame.Get.menuMusic, 0.8f);
			}
		}
	}

	public static void ItemSelected()
	{
		SoundManager.Get.playSingleSound(TheGame.Get.selection, 1.0f);
	}

	// Gamecore Functions ----------------------------------------------------- 

	public override void Update()
	{
		if (!loading.IsHidden)
		{
			// Called on every frame while the loading image is visible.
			Application.LoadLevel("MainScene2");
		}

		base.Update();
		UpdateMusic();
		time += Time.deltaTime;
		// Pulses the play button between scale 0.95 and 1.05, one cycle about every 1.26 seconds
		// (2π/5).
		playButton.Scale = 1.0f + (float)System.Math.Sin(time * 5) * 0.05f;
	}

	public override void Draw(Vector2 screenOffset)
	{
		base.Draw(screenOffset);

		if( !startupSavegameCheck )
		{
			startupSavegameCheck = true;

			// A saved game only changes the label image; the action stays "playGame", with the
			// Level flags asking the new scene to restore the save.
			if( PlayerPrefs.HasKey( "storedKeys" ) )
			{
				Level.restoreFromSave = true;
				Level.hideLevelStart = true;

				((D2Image)playButton.Children[ 0 ]).Image = Level.LoadResource( "Gui/MainMenu_Btn_Txt_Resume" ) as Texture2D;
			}
		}
	}

	protected override void ProcessAction(string action)
	{
		base.ProcessAction(action);

		// Once loading has started every action is ignored, so play cannot be started twice.
		if (loading.IsHidden)
		{
			if (action.Equals("playGame"))
			{
				ItemSelected();
				loading.IsHidden = false;
				playButton.IsHidden = true;
			}

			if (action.Equals("mainMenu"))
			{
				ItemSelected();
				Application.LoadLevel("MainMenu");
			}

			if (action.Equals("resume"))
			{
				Level.Get.Unpause();
				ItemSelected();
			}

			if (action.Equals("options"))
			{
				// This menu turns itself off before the component found by name takes over.
				enabled = false;
				GameObject.Find("OptionsUI").GetComponent<OptionsUI>().enabled = true;
				ItemSelected();
			}

			if (action.Equals("credits"))
			{
				enabled = false;
				GameObject.Find("CreditsUI").GetComponent<CreditsUI>().enabled = true;
				ItemSelected();
			}

			if (action.Equals("leaderboards"))
			{
				ItemSelected();
			}
			
			if (action.Equals("achievements"))
			{
				ItemSelected();
			}

			if (action.Equals("buy"))
			{
				TheGame.buyFull();
			}
		}
	}
}
