/*
 * Exercises the menu scenes through Play. Each test starts a fresh game, advances it with frame,
 * mouse and click commands, and then inspects three things: the printed screen, the draw list in
 * Engine.Drawn, or objects in the scene. Play.Click aims at the centre of the last image drawn
 * with a texture, so a few frames must run before any click to fill the draw list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuShowsItsButtonsPlaysMusicAndTurnsTheBackground()
    {
        Play.Start();
        Play.Do("frames 30");
        string screen = Play.Screen();
        // The screen dump names every drawn texture with its GUI/ prefix, so a substring check is
        // enough to prove each image was drawn.
        foreach (string image in new[] { "MainMenu_Front", "MainMenu_Logo", "Btn_Txt_Contact", "MainMenu_Btn_Txt_PlayGame", "MainMenu_Btn_Txt_Options" })
            Assert.Contains("GUI/" + image, screen);
        // the Play button pulses, and its text with it
        Assert.Equal(Engine.Drawn.Last(d => d.texture == "GUI/MainMenu_Btn_01").rect, Engine.Drawn.Last(d => d.texture == "GUI/MainMenu_Btn_Txt_PlayGame").rect);
        // Any audio source playing the menu clip passes; which source carries the music is not
        // fixed.
        Assert.Contains(SoundManager.Get.AudioSources, source => source.isPlaying && source.clip == TheGame.Get.menuMusic);
        // Only some turn away from zero is required after 30 frames, not a particular speed.
        Assert.True(GameObject.Find("MenuBackground").transform.eulerAngles.z > 0);
    }

    [Fact]
    public void OptionsStepVolumesByTenPercentWithinBoundsAndRestoreThemAtTheNextStart()
    {
        Play.Start();
        Play.Do("frames 3");
        Play.Click("GUI/MainMenu_Btn_02");
        // Arrows are kept in draw order; the restored volumes below, 10 and 0, show that arrows[1]
        // raises music and arrows[2] lowers sound.
        Drawn[] arrows = Engine.Drawn.Where(d => d.texture == "GUI/Left" || d.texture == "GUI/Right").ToArray();
        // Seven ten-percent steps each way are expected to reach the bounds, and the labels must
        // then rest at exactly 100% and 0%.
        for (int i = 0; i < 7; i++)
        {
            Play.Click(arrows[1]);
            Play.Click(arrows[2]);
        }
        // One frame redraws the labels after the clicks.
        Play.Do("frames 1");
        Assert.Contains("text \"100%\"", Play.Screen());
        Assert.Contains("text \"0%\"", Play.Screen());
        Play.Click("GUI/MainMenu_Btn_Txt_Back");
        Assert.Contains("GUI/MainMenu_Logo", Play.Screen());

        // Restarting with the same prefs file makes the game read back what the options screen
        // stored, so 100% comes back as 10 and 0% as 0.
        Play.Start("MainMenu", Play.Prefs);
        Play.Do("frames 1");
        Assert.Equal(10, TheGame.MusicVolume);
        Assert.Equal(0, TheGame.SoundVolume);
    }

    [Fact]
    public void CreditsShowFourPicturesWithoutTheLogoAndGoBack()
    {
        Play.Start();
        Play.Do("frames 3");
        Play.Click("GUI/Btn_Txt_Contact");
        string screen = Play.Screen();
        // The pictures are credits_0 to credits_3.
        for (int i = 0; i < 4; i++) Assert.Contains("GUI/credits_" + i, screen);
        Assert.DoesNotContain("MainMenu_Logo", screen);
        Play.Click("GUI/MainMenu_Btn_Txt_Back");
        Assert.Contains("GUI/MainMenu_Logo", Play.Screen());
    }

    [Fact]
    public void PlayShowsLoadingThenLoadsTheLevel()
    {
        Play.Start();
        // Down and up a frame apart make a press spread over frames, unlike the one-step click
        // command.
        Play.Do("frames 3", "mouse 512 553", "down", "frames 1", "up");
        Assert.Contains("GUI/Loading2", Play.Screen());
        // The loading picture shows first; only the following frame finishes loading the level.
        Play.Do("frames 1");
        Assert.Equal("MainScene2", Application.loadedLevelName);
        Assert.NotNull(Level.Get);
    }

    [Fact]
    public void iTweenSampleMovesTurnsAndOpensItsLink()
    {
        Play.Start(Scenes.SampleScene);
        Play.Do("frames 40");
        Assert.NotEqual(Vector3.zero, GameObject.Find("MoveSample").transform.position);
        Assert.NotEqual(Vector3.zero, GameObject.Find("RotateSample").transform.eulerAngles);
        Assert.Contains("label \"iTween works with C#", Play.Screen());
        // The sample draws exactly one button, and the text its click prints is captured from the
        // console.
        string printed = Play.Printed(() => Play.Click(Engine.Drawn.Single(d => d.button)));
        Assert.Contains("OpenURL: http://itween.pixelplacement.com", printed);
    }
}
