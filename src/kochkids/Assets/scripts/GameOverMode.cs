/*
 * Runs the game-over phase. start() enters the mode, turns off night mode, swaps the level UI for
 * the game-over UI and fills in its values, reports the score through GameCenterBinding and resets
 * the timers and flags. Update then measures elapsed time from start(): it polls for the local
 * player's score while that score trails the current one, marks the ad as shown once after 3 s,
 * and calls maybeSaveNow after 4 s. ProcessResponse fills in playerRank and playersCount from a
 * web reply.
 */
using UnityEngine;
using System.IO;
using System;
using System.Net;

public class GameOverMode : GameMode
{
    const float gameOverInfoBlendTime = 4f;

	/// <summary>
	/// Set by the constructor, so Get returns the most recently constructed GameOverMode, or null
	/// before any exists.
	/// </summary>
	private static GameOverMode instance;
	private float requestScoreWaitTime;
	private float GameOverDurationTime;
	private bool wasSaved;
	private bool scoreSubmitted;
	private bool isTrial;
	private bool wasAdShown;
	private float timeWaitingForResponse;
	private int playerRank;
	private int playersCount;
	private WebRequest wreq;
	
	
	public GameOverMode()
	{
		instance = this;
	}
	
	public static GameOverMode Get
	{
		get
		{
			return instance;
		}
	}

    /// <summary>
    /// Async callback: reads the whole reply, drops non-ASCII characters and overwrites rank and
    /// player count only when the first integer equals 7327. Any exception is swallowed, so the
    /// values keep their earlier state, which is -1 after start().
    /// </summary>
    void ProcessResponse(IAsyncResult asyncResult)
    { 
        try
        {
            WebResponse webResponse = wreq.EndGetResponse(asyncResult);
            using (Stream receiveStream = webResponse.GetResponseStream())
            using (StreamReader readStream = new StreamReader(receiveStream))
            {


                string buff = HighscoresMenu.asciiOnly(readStream.ReadToEnd());
                int key = 7327;
                if (CommonTools.readInt(ref buff) == key)
                {
                    playerRank = CommonTools.readInt(ref buff);
                    playersCount = CommonTools.readInt(ref buff);
                }


                receiveStream.Close();
                readStream.Close();
            }
            // Clamps the rank to the player count, for example rank 12 with count 10 becomes 10.
            // When both are -1, nothing changes.
            if (playerRank > playersCount)
                playerRank = playersCount;
        }
        catch (Exception)
        {
        }
    }

	public override void Update()
	{
		base.Update();

		float dt = Time.deltaTime;
        GameOverDurationTime += dt;
		// This countdown starts at 2 in start() and goes back to 4 after each request. The first
		// score request therefore comes about 2 s in, and later ones at most every 4 s.
		requestScoreWaitTime -= dt;

		// Requests the score only when no report or fetch is in flight, the last report has not
		// failed, and the fetched score is still below this game's score.
		if (!TheGame.isReportingScore && !TheGame.hasReportingScoreFailed && !TheGame.isObtainingScore && TheGame.localPlayerScore < Store.Get.Score && requestScoreWaitTime < 0f)
		{	
			requestScoreWaitTime = 4f;
			TheGame.requestLocalPlayerScore();
		}

        // start() does not reset wasAdShown, so this fires at most once for this instance.
        if (!TheGame.hasPremium && GameOverDurationTime > 3f && !wasAdShown)
        {
            Debug.Log("HZInterstitialAd.show();");
            wasAdShown = true;
        }

		// On the first frame of a non-trial game, scoreSubmitted latches true and the response
		// timer restarts at zero. From then on the timer grows by dt every frame.
		if (!isTrial && !scoreSubmitted)
		{
			scoreSubmitted = true;
			timeWaitingForResponse = 0;
			try
			{
			}
			catch (Exception)
			{
			}
		}
		
		if (scoreSubmitted)
		{
			timeWaitingForResponse += dt;
		}
	
		 
		

        if (GameOverDurationTime > 1f)
        {
            bool repeatLevel = false;
            bool repeatNight = false;
            bool mainMenu = false;
            if (repeatLevel)
            {
                maybeSaveNow();
                NightMode.Get.newGame();
                NightMode.Get.start();
               
            }
            if (repeatNight)
            {
                maybeSaveNow();
            }
            if (mainMenu)
            {
            }
        }
		
		
		if (GameOverDurationTime > 4f && !wasSaved)
		{
			maybeSaveNow();
		}
	}

    public void setupMenu()
    {

    }

	public override void start()
	{
		Get.enter();
        NightMode.Get.gameObject.active = false;

        TheGame.localPlayerRank = -1;


        GameObject.Find("LevelUI").GetComponent<LevelUI>().enabled = false;
        GameObject.Find("GameOverUI").GetComponent<GameOverUI>().enabled = true;

        GameObject.Find("GameOverUI").GetComponent<GameOverUI>().SetValues();

		TheGame.timesPlayed ++;
		OptionsUI.StoreValues();

		// isReportingScore is set before reporting, which keeps Update from requesting the local
		// score until the report has finished.
		TheGame.isReportingScore = true;
		TheGame.hasReportingScoreFailed = false;
		
        GameCenterBinding.reportScore(Store.Get.Score, "score");
		
		requestScoreWaitTime = 2f;
		wasSaved = false;
		foreach (Enemy enemy in Level.Get.Enemies)
		{
			enemy.BaseSpeed = 1f;
		}
		
		// Resets the elapsed time so the 3 s and 4 s thresholds in Update count from this call.
		GameOverDurationTime = 0;
		scoreSubmitted = false;
		playerRank = playersCount = -1;
		if (!isTrial)
		{
		}
	}
	
	public override void playerDied(Player player)
	{
		base.playerDied(player);
	}
	
	public override void onLeave()
	{
		base.onLeave();
	}
	
	/// <summary>
	/// Latches wasSaved, so calls from Update and from GameOverUI's play-again action take effect
	/// once per game over, until start() clears the flag.
	/// </summary>
	public void maybeSaveNow()
	{
		if (!wasSaved)
		{
			wasSaved = true;
		}
	}
}
