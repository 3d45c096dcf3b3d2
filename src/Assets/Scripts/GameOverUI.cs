using System.Globalization;
using UnityEngine;

public class GameOverUI : UIMenuComponent
{
    private D2Text cashText;
    private D2Text killsText;
    private D2Text bestScoreText;
    private D2Text scoreText;
    private D2Text nightText;
    private D2Text worldRankText;
    private D2Image loading;
    private D2Image top;
    private D2Image notAvailable;
    private D2Image bonusCash;
    private float time;
    private int numDots;
    private float loadingTime;
    private bool wasRateMeShown;
    private float worldRankShownTime;
    private bool rankFailReasonPrinted;
    private float bonusCashBounceCountdown;
    public override void Start()
    {
        base.Start();

        D2Image half = new D2Image(this.Root, (Texture2D)Level.LoadResource("GUI/LevelFailed_Panel"));
        half.AlignToCenter();
        half.Position = new Vector2(0, -80);

        D2Image play = ShopUI.CreateButton(Root, "GUI/Btn_Txt_PlayAgain");
        play.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        play.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
        AddAction(play, 100, "playAgain");
        play.Position = new Vector2(10, -10);
        play.Children[0].Position = new Vector2(0, -1);


        D2Image main = ShopUI.CreateButton(Root, "GUI/Btn_Txt_MainMenu");
        main.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
        main.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
        AddAction(main, 100, "mainMenu");
        main.Position = new Vector2(-10, -10);
        main.Children[0].Position = new Vector2(0, -1);

        D2Image share = new D2Image(this.Root, "GUI/share");
        share.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
        share.VerticalAlignment = D2Element.VerticalAlignmentType.Center;
        share.Position = new Vector2(-10, -45);

        D2Image fbLnk = ShopUI.CreateButton(Root, "GUI/Facebook");
        fbLnk.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
        fbLnk.VerticalAlignment = D2Element.VerticalAlignmentType.Center;
        AddAction(fbLnk, 40, "facebook");
        fbLnk.Position = new Vector2(-10, 45);
        fbLnk.Children[0].AlignToCenter();

        D2Image fbLnk1 = new D2Image(fbLnk, "GUI/Facebook");
        fbLnk1.IsHidden = true;
        fbLnk1.Position = new Vector2(-80, 0);
        this.AddAction(fbLnk1, 40, "facebook");

        D2Image fbLnk2 = new D2Image(fbLnk, "GUI/Facebook");
        fbLnk2.IsHidden = true;
        fbLnk2.Position = new Vector2(80, 0);
        this.AddAction(fbLnk2, 40, "facebook");

        D2Image twLnk = ShopUI.CreateButton(Root, "GUI/Twitter");
        twLnk.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
        twLnk.VerticalAlignment = D2Element.VerticalAlignmentType.Center;
        AddAction(twLnk, 40, "twitter");
        twLnk.Position = new Vector2(-10, 140);
        twLnk.Children[0].AlignToCenter();
        twLnk.Children[0].Position = new Vector2(-3, 0);

        D2Image twLnk1 = new D2Image(twLnk, "GUI/twitter");
        twLnk1.IsHidden = true;
        twLnk1.Position = new Vector2(-80, 0);
        this.AddAction(twLnk1, 40, "twitter");

        D2Image twLnk2 = new D2Image(twLnk, "GUI/twitter");
        twLnk2.IsHidden = true;
        twLnk2.Position = new Vector2(80, 0);
        this.AddAction(twLnk2, 40, "twitter");

        D2Image panel = new D2Image(half, (Texture2D)Level.LoadResource("GUI/SummaryText"));
        panel.AlignToCenter();
        panel.Position = new Vector2(-130, 140);

        this.scoreText = new D2Text(panel);
        this.scoreText.SetFont("big");
        this.scoreText.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.scoreText.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.scoreText.Position = new Vector2(200, 3);

        this.bestScoreText = new D2Text(panel);
        this.bestScoreText.SetFont("medium");
        this.bestScoreText.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.bestScoreText.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.bestScoreText.Position = new Vector2(276, 60);

        this.nightText = new D2Text(panel);
        this.nightText.SetFont("medium");
        this.nightText.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.nightText.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.nightText.Position = new Vector2(380, 149);

        this.killsText = new D2Text(panel);
        this.killsText.SetFont("medium");
        this.killsText.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.killsText.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.killsText.Position = new Vector2(276, 182);

        this.cashText = new D2Text(panel);
        this.cashText.SetFont("medium");
        this.cashText.HorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.cashText.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Left;
        this.cashText.Position = new Vector2(276, 215);

        bonusCashBounceCountdown = 3;
    }

    public override void Update()
    {
        base.Update();
        this.bestScoreText.SetText(NightMode.formatScore(NightMode.bestScore));
        this.time += Time.deltaTime;
        if (this.time > 0.4f)
        {
            this.time = 0;
            this.numDots++;
            if (this.numDots > 3)
                this.numDots = 1;
        }
        this.loadingTime += Time.deltaTime;
    }

    public void SetValues()
    {
        this.scoreText.SetText(NightMode.formatScore(Store.Get.Score));
        this.bestScoreText.SetText(NightMode.formatScore(NightMode.bestScore));
        this.nightText.SetText(NightMode.Get.CurrentNight.ToString(CultureInfo.InvariantCulture));
        this.killsText.SetText(Store.Get.Killed.ToString(CultureInfo.InvariantCulture));
        this.cashText.SetText(DayMode.formatPrice(Store.Get.CashSpent));

        loadingTime = 0;
        worldRankShownTime = 0;
        wasRateMeShown = false;
        rankFailReasonPrinted = false;
    }


    protected override void ProcessAction(string action)
    {
        base.ProcessAction(action);
        if (action.Equals("playAgain"))
        {
            MenuUI.ItemSelected();
            GameOverMode.Get.maybeSaveNow();
            NightMode.Get.newGame();
            NightMode.Get.start();
            Level.Get.clear();
#if UNITY_EDITOR
            Application.LoadLevel("MainScene2");
#else
            Application.LoadLevel("MainScene2");
#endif
        }
        if (action.Equals("mainMenu"))
        {
            MenuUI.ItemSelected();
            Application.LoadLevel("MainMenu");
        }
        if (action.Equals("facebook"))
        {
            string url = "http://www.facebook.com/examplegamesfb";
            Application.ExternalEval("window.open('" + url + "','examplegamesfb')");
        }
        if (action.Equals("twitter"))
        {
            string url = "http://twitter.com/ExampleGamesStudio";
            Application.ExternalEval("window.open('" + url + "','twitter')");
        }
        if (action.Equals("bonusCash"))
        {
            Debug.Log("bonusCash");
        }
    }
}
