/*
 * Options menu that lets the player step music and sound volume between 0 and 10, shows each as a
 * percentage, and returns to the main menu through a pulsing back button. Start builds the rows
 * under Root and registers named actions on the arrows and back button. ProcessAction reacts to
 * those names, writes the new level into TheGame and saves it at once. StoreValues and
 * RestoreValues are static and map the saved TheGame and NightMode settings to PlayerPrefs keys,
 * so they can be called without a menu instance. The component disables itself at the end of
 * Start, and the back action disables it again and re-enables the MenuUI component.
 */
using UnityEngine;

public class OptionsUI : UIMenuComponent {
    private D2Text musicVolumeValue;
    private D2Text soundVolumeValue;
    private D2Image vibrationsValue;
    private D2Image buttonBack;
    private float time;
    #region MenuComponent methods
    public OptionsUI() {}
    public override void Start() {
        base.Start();

        // Rows are laid out from startY = 170 and startX = -160, so the music row lands at (-235,
        // 105) and the sound row at (-160, 175).
        int startY = -10;
        startY +=  180;
        float startX = -160;

        // music volume row
        D2Image row1 = new D2Image(Root, (Texture2D)Level.LoadResource("GUI/Music_Volume"));
        row1.AlignToCenter();
        row1.Position = new Vector2(startX - 75, startY - 65);

        // The value label is a child of its row, so its position (255, -14) is relative to the row
        // image; "100%" is only the first text until Update replaces it.
        musicVolumeValue = new D2Text(row1);
        musicVolumeValue.AlignToCenter();
        musicVolumeValue.SetFont("big");
        musicVolumeValue.SetText("100%");
        musicVolumeValue.Position = new Vector2(255, -14);
        musicVolumeValue.Scale = 0.9f;
        musicVolumeValue.ProcessText();

        D2Image arrow = new D2Image(row1, (Texture2D)Level.LoadResource("GUI/Left"));
        // Each action name carries both the channel and the direction, and ProcessAction parses it
        // by substring. A new arrow therefore needs a name containing "music" or "sound", plus
        // "Up" for an increase.
        AddAction(arrow, 40, "musicDown");
        arrow.Position = new Vector2(295, 0);

        arrow = new D2Image(row1, (Texture2D)Level.LoadResource("GUI/Right"));
        AddAction(arrow, 40, "musicUp");
        arrow.Position = new Vector2(455, 0);

        // Sound volume row
        D2Image row2 = new D2Image(Root, (Texture2D)Level.LoadResource("GUI/Sound_Volume"));
        row2.AlignToCenter();
        row2.Position = new Vector2(startX, startY + 5);

        soundVolumeValue = new D2Text(row2);
        soundVolumeValue.AlignToCenter();
        soundVolumeValue.SetFont("big");
        soundVolumeValue.SetText("100%");
        soundVolumeValue.Position = new Vector2(255, -14);
        soundVolumeValue.Scale = 0.9f;
        soundVolumeValue.ProcessText();

        arrow = new D2Image(row2, (Texture2D)Level.LoadResource("GUI/Left"));
        AddAction(arrow, 40, "soundDown");
        arrow.Position = new Vector2(319, 0);

        arrow = new D2Image(row2, (Texture2D)Level.LoadResource("GUI/Right"));
        AddAction(arrow, 40, "soundUp");
        arrow.Position = new Vector2(479, 0);

        // Back
        buttonBack = MenuUI.CreateButton(Root, "Gui/MainMenu_Btn_Txt_Back",  "GUI/MainMenu_Btn_03");
        buttonBack.Position = new Vector2(340, 170);
        AddAction(buttonBack, 60, "back");


        // The menu starts disabled, and the back action below turns it off again and hands control
        // to the MenuUI object.
        this.enabled = false;
    }
    public override void Update() {
        // The labels are refreshed every frame from TheGame, so volume changes made elsewhere also
        // show here.
        updateValues();
        base.Update();
        time += Time.deltaTime;
        // The back button's scale oscillates between 0.95 and 1.05 with a period of 2π/5, about
        // 1.26 seconds.
        buttonBack.Scale = 1+(float)System.Math.Sin(time*5)*0.05f;
    }
    private void updateValues() {
        // Volumes are stored as steps from 0 to 10 and shown times ten, so a MusicVolume of 7
        // reads "70%".
        musicVolumeValue.SetText((TheGame.MusicVolume*10).ToString()+"%");
        soundVolumeValue.SetText((TheGame.SoundVolume*10).ToString()+"%");
    }
    #endregion

    #region Menu Actions

    /*
     * Menu Actions
     */
    protected override void ProcessAction(string action) {
        base.ProcessAction(action);
        Debug.Log(action);

        // Example: "musicUp" contains "music" and "Up", so a MusicVolume of 10 becomes 11 and is
        // clamped back to 10. "soundDown" lacks "Up" and lowers SoundVolume by one, never below 0.
        if (action.Contains("sound") || action.Contains("music")) {

            bool isMusic = action.Contains("music");
            int value = action.Contains("Up") ? 1 : -1;

            int previousValue = isMusic ? TheGame.MusicVolume : TheGame.SoundVolume;
            previousValue += value;
            previousValue = Mathf.Clamp(previousValue, 0, 10);
            if(isMusic) {
                TheGame.MusicVolume = previousValue;
                MenuUI.ItemSelected();
                updateValues();
            } else {
                TheGame.SoundVolume = previousValue;
                MenuUI.ItemSelected();
                updateValues();
            }
            // Every volume step is written to PlayerPrefs immediately through StoreValues.
            StoreValues();
        }

        if (action.Equals("vibrations")) {
            MenuUI.ItemSelected();
            TheGame.Vibrations = !TheGame.Vibrations;
            updateValues();
            StoreValues();
        }
        if(action.Equals("promoCode")) {
            TheGame.isEnteringPromoCode = true;
        }
        // Back disables this menu, enables the MenuUI component found by object name, and clears
        // the promo code flag.
        if (action.Equals("back")) {
            this.enabled = false;
            GameObject.Find("MenuUI").GetComponent<MenuUI>().enabled = true;
            MenuUI.ItemSelected();
            TheGame.isEnteringPromoCode = false;
        }
    }
    #endregion

    #region PlayerPrefs Interface
    /// <summary>
    /// Booleans are stored as 1 or 0 ints, and PlayerPrefs.Save at the end of each call writes them
    /// out.
    /// </summary>
    public static void StoreValues() {
        PlayerPrefs.SetInt("Sound", TheGame.SoundVolume);
        PlayerPrefs.SetInt("Music", TheGame.MusicVolume);
        PlayerPrefs.SetInt("BestScore", NightMode.bestScore);
        PlayerPrefs.SetInt("Vibration", (TheGame.Vibrations)?1:0);
        PlayerPrefs.SetInt("HasExtraCash", (TheGame.HasExtraCash)?1:0);
        PlayerPrefs.SetInt("TimesPlayed", TheGame.timesPlayed);
        PlayerPrefs.SetInt("HintsShown", TheGame.hintsShown);
        PlayerPrefs.SetInt("HasRatedGame", TheGame.hasRatedGame?1:0);

        PlayerPrefs.SetInt("wasBuildTutorialShown", TheGame.wasBuildTutorialShown?1:0);
        PlayerPrefs.SetInt("wasWeaponTutorialShown", TheGame.wasWeaponTutorialShown?1:0);
        PlayerPrefs.SetInt("wasArmTutorialShown", TheGame.wasArmTutorialShown?1:0);
        PlayerPrefs.SetInt("wasStoreTutorialShown", TheGame.wasStoreTutorialShown?1:0);
        PlayerPrefs.SetInt("wasDraggingTutorialShown", TheGame.wasDraggingTutorialShown?1:0);
        PlayerPrefs.SetInt("HasPremium", TheGame.hasPremium?1:0);
        PlayerPrefs.SetInt("voted1", TheGame.voted1?1:0);
        PlayerPrefs.SetInt("voted2", TheGame.voted2?1:0);
        PlayerPrefs.SetInt("voted3", TheGame.voted3?1:0);
        PlayerPrefs.Save();
    }

    public static void RestoreValues() {
        // Defaults apply when a key is missing: both volumes start at 5, and counters and flags
        // start at 0 or false.
        TheGame.SoundVolume = PlayerPrefs.GetInt("Sound", 5);
        TheGame.MusicVolume = PlayerPrefs.GetInt("Music", 5);
        NightMode.bestScore = PlayerPrefs.GetInt("BestScore", 0);
        TheGame.Vibrations = PlayerPrefs.GetInt("Vibration", 0) == 1;
        TheGame.HasExtraCash = PlayerPrefs.GetInt("HasExtraCash", 0) == 1;
        TheGame.voted1 = PlayerPrefs.GetInt("voted1", 0) == 1;
        TheGame.voted2 = PlayerPrefs.GetInt("voted2", 0) == 1;
        TheGame.voted3 = PlayerPrefs.GetInt("voted3", 0) == 1;

        TheGame.timesPlayed = PlayerPrefs.GetInt("TimesPlayed", 0);
        TheGame.hintsShown = PlayerPrefs.GetInt("HintsShown", 0);
        TheGame.hasRatedGame = PlayerPrefs.GetInt("HasRatedGame", 0) == 1;

        TheGame.wasBuildTutorialShown = (PlayerPrefs.GetInt("wasBuildTutorialShown", 0) == 1);
        TheGame.wasWeaponTutorialShown = (PlayerPrefs.GetInt("wasWeaponTutorialShown", 0) == 1);
        TheGame.wasArmTutorialShown = (PlayerPrefs.GetInt("wasArmTutorialShown", 0) == 1);
        TheGame.wasStoreTutorialShown = (PlayerPrefs.GetInt("wasStoreTutorialShown", 0) == 1);
        TheGame.wasDraggingTutorialShown = (PlayerPrefs.GetInt("wasDraggingTutorialShown", 0) == 1);
        TheGame.hasPremium = (PlayerPrefs.GetInt("HasPremium", 0) == 1);

        // Prefs that hold a Sound key but no HasPremium key get hasPremium set to true.
        // StoreValues then writes HasPremium, so this branch does not repeat on later loads.
        if (!PlayerPrefs.HasKey("HasPremium") && PlayerPrefs.HasKey("Sound")) {
            TheGame.hasPremium = true;
            OptionsUI.StoreValues();
        }
    }
    #endregion

    protected  override void OnGUI() {
        base.OnGUI();
        // A label with the Game Center player identifier is drawn in the top-left corner only when
        // the player alias equals the fixed string here.
        if(GameCenterBinding.playerAlias() != null && GameCenterBinding.playerAlias().Equals("devplayer01")) {
            GUI.Label(new Rect(0, 0, 600, 30), GameCenterBinding.playerIdentifier());
        }
    }
}
