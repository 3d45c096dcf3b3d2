using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    [Fact]
    public void TopBarPausesAndThePauseMenuResumesOrGoesToTheMainMenu()
    {
        Play.StartLevel();
        Play.Do("frames 10");
        Play.Click("GUI/Interface_Base_01");
        Assert.True(Level.Get.isPaused);
        string menu = Play.Screen();
        foreach (string image in new[] { "Game_Paused", "MainMenu_Btn_Txt_Resume", "MainMenu_Btn_Txt_Options", "Btn_Txt_MainMenu2" })
            Assert.Contains("GUI/" + image, menu);
        Vector2 player = Level.Get.Player.Position;
        // Holding D for 30 frames while paused must leave the player where it stood.
        Play.Do("key D", "frames 30", "keyup D");
        Assert.Equal(player, Level.Get.Player.Position);
        Play.Click("GUI/MainMenu_Btn_Txt_Resume");
        Assert.False(Level.Get.isPaused);
        Assert.Contains("GUI/Interface_Base_01", Play.Screen());

        Play.Click("GUI/Interface_Base_01");
        Play.Click("GUI/Btn_Txt_MainMenu2");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void DeathShowsTheSummaryReportsTheScoreAndPlayAgainStartsAtNightOne()
    {
        // The value given to StartLevel is expected on the summary as "50,000"; 1800 frames give
        // the death time to reach the summary.
        Play.StartLevel(50000);
        Play.Fight(600);
        Level.Get.Player.lifePoints = 0.01f;
        string printed = Play.Printed(() => Play.Do("frames 1800"));
        Assert.True(GameOverMode.Get.gameObject.active);
        int score = Store.Get.Score, kills = Store.Get.Killed;
        Assert.Contains("GameCenter reportScore: " + score + " on score", printed);
        string summary = Play.Screen();
        Assert.Contains("GUI/LevelFailed_Panel", summary);
        Assert.Contains("text \"" + NightMode.formatScore(score) + "\"", summary);
        Assert.Contains("text \"50,000\"", summary);
        Assert.Contains("text \"" + kills + "\"", summary);

        printed = Play.Printed(() =>
        {
            Play.Click("GUI/Facebook");
            Play.Click("GUI/Twitter");
        });
        Assert.Contains("window.open('http://www.facebook.com/examplegamesfb','examplegamesfb')", printed);
        Assert.Contains("window.open('http://twitter.com/ExampleGamesStudio','twitter')", printed);

        // Play again is expected to revive the player and reset the night to 1 and the score to 0.
        Play.Click("GUI/Btn_Txt_PlayAgain");
        Play.Do("frames 2");
        Assert.False(Level.Get.Player.IsDead);
        Assert.Equal(1, NightMode.Get.CurrentNight);
        Assert.Equal(0, Store.Get.Score);
        Assert.Contains("GUI/Interface_Base_01", Play.Screen());

        Level.Get.Player.lifePoints = 0.01f;
        Play.Do("frames 2400");
        Play.Click("GUI/Btn_Txt_MainMenu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void GameInProgressIsSavedAndComesBackAfterARestart()
    {
        Play.StartLevel();
        // The Uzi and shotgun are stocked by hand, and changeWeapon(1) is expected to select the
        // Uzi, which is what the reload checks.
        Store.StoreItem uzi = Store.Get.findItem(Weapon.Uzi, Store.StoreItem.ItemType.Weapon);
        uzi.available = 1;
        uzi.wasPurchased = true;
        uzi.availableAmmo = 50;
        Store.StoreItem shotgun = Store.Get.findItem(Weapon.Shotgun, Store.StoreItem.ItemType.Weapon);
        shotgun.available = 1;
        shotgun.wasPurchased = true;
        Level.Get.Player.changeWeapon(1);
        Play.Fight(600);
        Play.Do("frames 400");
        // Runs single frames until the game prints its OnApplicationPause() call, so the save has
        // been made before the state is read and the game quits.
        while (!Play.Printed(() => Play.Do("frames 1")).Contains("OnApplicationPause()")) { }
        Engine.Quit();
        int score = Store.Get.Score, zombies = Level.Get.Enemies.Count(e => !e.IsDead);
        float cash = Store.Get.Cash;
        Vector2 player = Level.Get.Player.Position;
        Assert.True(score > 0 && zombies > 0);

        Play.Start("MainMenu", Play.Prefs);
        Play.Do("frames 2");
        Assert.Contains("GUI/MainMenu_Btn_Txt_Resume", Play.Screen());
        Play.Click("GUI/MainMenu_Btn_01");
        Play.Do("frames 2");
        Assert.Equal(score, Store.Get.Score);
        Assert.Equal(cash, Store.Get.Cash);
        Assert.Equal(zombies, Level.Get.Enemies.Count(e => !e.IsDead));
        Assert.Equal(1, NightMode.Get.CurrentNight);
        // The position is compared with a 0.2 margin, not exactly.
        Assert.True(Vector2.Distance(player, Level.Get.Player.Position) < 0.2f);
        Assert.Equal(Weapon.Uzi, Level.Get.Player.getCurrentWeapon().getWeaponId());

        // A bought weapon saved with no clips left is taken with its clip count at 0.
        Play.Do("key RightBracket", "frames 2", "keyup RightBracket", "frames 120");
        Assert.Equal(Weapon.Shotgun, Level.Get.Player.getCurrentWeapon().getWeaponId());
        Assert.Equal(0, Store.Get.findItem(Weapon.Shotgun, Store.StoreItem.ItemType.Weapon).availableAmmo);
    }

    [Fact]
    public void BestScoreAndSettingsLastBetweenRuns()
    {
        Play.Start();
        // A best score of 1 is beaten by any real score, so the fight must raise it.
        PlayerPrefs.SetInt("BestScore", 1);
        Play.Do("frames 2");
        Play.Click("GUI/MainMenu_Btn_02");
        // One click on the options' right arrow is expected to leave the volume at 6 after the
        // restart.
        Play.Click(Engine.Drawn.Last(d => d.texture == "GUI/Right"));
        Play.Click("GUI/MainMenu_Btn_Txt_Back");
        Play.Click("GUI/MainMenu_Btn_01");
        Play.Do("frames 500");
        Play.Fight(900);
        int best = NightMode.bestScore;
        Assert.True(best > 1);
        Engine.Quit();

        Play.Start("MainMenu", Play.Prefs);
        Play.Do("frames 2");
        Assert.Equal(best, NightMode.bestScore);
        Assert.Equal(6, TheGame.SoundVolume);
    }
}
