/*
 * Exercises game rules and helpers: night difficulty and the end of a night, the saved-game check,
 * D2 layout, text and colour, the back key, the click radius, angle and int helpers, and the
 * collision grid. The D2 tests call PreUpdate, GUI.BeginFrame and Draw themselves and read the
 * glyph rectangles from Engine.Drawn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void NightsGrowHarderAndEndOnlyWhenEveryZombieIsReleasedAndDead()
    {
        Play.StartLevel();
        NightMode night = NightMode.Get;
        Assert.Equal(1, night.CurrentNight);
        // Night 1 has toughness 0.5, damage 0.5, speed 0.8 and 10 zombies to release.
        Assert.Equal(new[] { 0.5f, 0.5f, 0.8f }, new[] { night.currentToughness, night.currentDamage, night.currentSpeed });
        Assert.Equal(10, night.TotalEnemiesToRelease);
        while (night.CurrentNight < 11) night.start();
        // Night 11 has toughness 2.7, damage 2.4, speed 1.9 and 80 zombies.
        Assert.Equal(new[] { 2.7f, 2.4f, 1.9f }, new[] { night.currentToughness, night.currentDamage, night.currentSpeed });
        Assert.Equal(80, night.TotalEnemiesToRelease);

        Play.StartLevel();
        // A start time of 1000 keeps any further zombie from being released, so releasedEnemies
        // stays at 1.
        NightMode.Get.startReleasingZombiesTime = 1000;
        Play.Do("frames 1");
        // Killing the only zombie does not end the night while more remain to be released.
        Level.Get.Enemies.Single().die();
        Play.Do("frames 400");
        Assert.Equal(1, NightMode.Get.releasedEnemies);
        Assert.True(NightMode.Get.gameObject.active);
        // Once all count as released, day begins between 290 and 310 frames later.
        NightMode.Get.allReleasedNow();
        Play.Do("frames 290");
        Assert.True(NightMode.Get.gameObject.active);
        Play.Do("frames 20");
        Assert.True(DayMode.Get.gameObject.active);
    }

    [Fact]
    public void SavedGameIsRefusedWhenAStoredValueWasChanged()
    {
        Play.StartLevel();
        Play.Fight(600);
        // Single frames run until one prints OnApplicationPause(); the score is changed in prefs
        // only after that.
        while (!Play.Printed(() => Play.Do("frames 1")).Contains("OnApplicationPause()")) { }
        Assert.True(Store.Get.Score > 0);
        PlayerPrefs.SetInt("Score", Store.Get.Score + 1000);
        Engine.Quit();

        // The restarted game reads the changed value and refuses the save, so the score resets to
        // 0 and storedKeys is deleted.
        Play.Start("MainMenu", Play.Prefs);
        Play.Do("frames 2");
        Play.Click("GUI/MainMenu_Btn_01");
        Play.Do("frames 2");
        Assert.Equal(0, Store.Get.Score);
        Assert.False(PlayerPrefs.HasKey("storedKeys"));
    }

    [Fact]
    public void TextWrapsToItsParentsWidthAndAlignsEachLine()
    {
        Play.Start();
        D2Group panel = new D2Group(null);
        panel.Size = new Vector2(50, 100);
        // Glyphs are 12 wide and spaces are not drawn, so "11 22 333" makes 7 glyphs on 3 lines.
        // Centring in 50 gives (50-24)/2 = 13 for the two-glyph lines and (50-36)/2 = 7 for "333".
        D2Text text = new D2Text(panel, "11 22 333");
        text.TextHorizontalAlignment = D2Element.HorizontalAlignmentType.Center;
        panel.PreUpdate();
        GUI.BeginFrame();
        panel.Draw(Vector2.zero);
        Rect[] glyphs = Engine.Drawn.Select(d => d.rect).ToArray();
        Assert.Equal(7, glyphs.Length);
        Assert.Equal(new float[] { 13, 25, 13, 25, 7, 19, 31 }, glyphs.Select(r => r.x));
        Assert.Equal(3, glyphs.Select(r => r.y).Distinct().Count());
        // A new font size waits for the next update; then the glyphs, the wrapping and the lines grow with it,
        // and a word wider than the box gets a line of its own.
        text.FontSize = 2;
        // Drawn before the next PreUpdate, the rectangles match the old size.
        GUI.BeginFrame();
        panel.Draw(Vector2.zero);
        Assert.Equal(glyphs, Engine.Drawn.Select(d => d.rect));
        panel.PreUpdate();
        GUI.BeginFrame();
        panel.Draw(Vector2.zero);
        glyphs = Engine.Drawn.Select(d => d.rect).ToArray();
        // At size 2 glyphs are 24 wide: two glyphs start at (50-48)/2 = 1, and "333" is 72 wide,
        // so it starts at (50-72)/2 = -11.
        Assert.Equal(new float[] { 1, 25, 1, 25, -11, 13, 37 }, glyphs.Select(r => r.x));
        Assert.All(glyphs, r => Assert.Equal(24, r.width));
    }

    [Fact]
    public void ElementsArePlacedByAlignmentPositionAndScale()
    {
        Play.Start();
        D2Group root = new D2Group(null);
        root.Size = new Vector2(1000, 800);
        D2Group box = new D2Group(root);
        box.Size = new Vector2(200, 100);
        root.PreUpdate();
        // Centring gives (1000-200)/2 = 400 and (800-100)/2 = 350, and the parent is marked
        // changed.
        box.AlignToCenter();
        Assert.True(root.hasChanged);
        Assert.Equal(new Vector2(400, 350), box.GetFinalPosition());
        box.HorizontalAlignment = D2Element.HorizontalAlignmentType.Right;
        box.VerticalAlignment = D2Element.VerticalAlignmentType.Bottom;
        box.Position = new Vector2(-10, -20);
        // Right and bottom alignment with an offset of -10,-20 give 1000-200-10 = 790 and
        // 800-100-20 = 680.
        Assert.Equal(new Vector2(790, 680), box.GetFinalPosition());
        root.Scale = 0.5f;
        D2Group inner = new D2Group(box);
        inner.Size = new Vector2(20, 20);
        inner.Position = new Vector2(10, 10);
        // Scale 0.5 halves sizes and offsets: 500-100-5 = 395 and 400-50-10 = 340, and inner adds
        // 10*0.5 to give 400,345.
        Assert.Equal(new Vector2(395, 340), box.GetFinalPosition());
        Assert.Equal(new Vector2(400, 345), inner.GetFinalPosition());
    }

    [Fact]
    public void AGroupsColourReachesItsTextAndItsChangesOutlastPostUpdate()
    {
        Play.Start();
        D2Group panel = new D2Group(null);
        new D2Text(panel, "1");
        panel.PreUpdate();
        panel.Color = new Color(1, 1, 1, 0);
        // A change made after PreUpdate survives PostUpdate, and the next PreUpdate passes the
        // zero alpha to the text, so nothing is drawn.
        panel.PostUpdate();
        Assert.True(panel.hasChanged);
        panel.PreUpdate();
        GUI.BeginFrame();
        panel.Draw(Vector2.zero);
        Assert.Empty(Engine.Drawn);
    }

    [Fact]
    public void BackKeyCountsOnceAPress()
    {
        Play.Start();
        Play.Do("key Escape");
        Controller.UpdateGestures();
        Assert.True(Controller.BackPressed());
        // With Escape still held, a second update no longer reports back.
        Controller.UpdateGestures();
        Assert.False(Controller.BackPressed());
    }

    [Fact]
    public void ActionsFireOnlyForClicksWithinTheirRadius()
    {
        Play.Start();
        Play.Do("frames 2");
        Play.Click("GUI/Btn_Txt_Contact");
        Vector2 back = Engine.Drawn.Last(d => d.texture == "GUI/MainMenu_Btn_Txt_Back").rect.center;
        // A click 62 px right of the Back centre misses, and one 58 px right hits, so the radius
        // lies between 58 and 62.
        Play.Do("click " + (int)(back.x + 62) + " " + (int)back.y);
        Assert.True(GameObject.Find("CreditsUI").GetComponent<CreditsUI>().enabled);
        Play.Do("click " + (int)(back.x + 58) + " " + (int)back.y);
        Assert.False(GameObject.Find("CreditsUI").GetComponent<CreditsUI>().enabled);
        Assert.True(GameObject.Find("MenuUI").GetComponent<MenuUI>().enabled);
    }

    [Fact]
    public void AnglesAreMeasuredNormalizedAndBlendedTheShortWay()
    {
        Assert.Equal(0, CommonTools.angleFrom(new Vector2(3, 0)));
        // Positive y gives a negative angle.
        Assert.Equal(-Mathf.PI / 2, CommonTools.angleFrom(new Vector2(0, 2)), 5);
        Assert.Equal(Mathf.PI / 2, CommonTools.angleFrom(new Vector2(0, -2)), 5);
        float angle = -Mathf.PI / 2;
        CommonTools.normalizeAngle(ref angle);
        // Normalising maps into 0..2π, so -π/2 becomes 3π/2.
        Assert.Equal(3 * Mathf.PI / 2, angle, 5);
        // Going the short way across 2π: 0.1 + (2π - 6.2) = 0.183185.
        Assert.Equal(0.183185f, CommonTools.angleDistance(0.1f, 6.2f), 4);
        Assert.Equal(0.05f, CommonTools.blendToAngle(0.1f, 6.2f, 0.05f), 5);
        // A step of 0.2 is larger than the 0.183 gap, so the blend stops on the target.
        Assert.Equal(0.1f, CommonTools.blendToAngle(6.2f, 0.1f, 0.2f), 5);
        Assert.Equal(1.5f, CommonTools.blendToAngle(1, 2, 0.5f), 5);
        // The blend moves by at most the step and never passes the target: a step of 3 from 1 ends
        // at 2.
        Assert.Equal(2f, CommonTools.blendToAngle(1, 2, 3), 5);
        Assert.Equal(8, CommonTools.positiveMod(-1, 9));
        // The result is always in 0..8 for modulus 9, so -1 gives 8 and -9 gives 0.
        Assert.Equal(0, CommonTools.positiveMod(-9, 9));
    }

    [Fact]
    public void IntsAreReadOneByOneUpToTheLast()
    {
        string reply = "7327 5 120";
        Assert.Equal(7327, CommonTools.readInt(ref reply));
        Assert.Equal(5, CommonTools.readInt(ref reply));
        Assert.Equal(120, CommonTools.readInt(ref reply));
        // Each read removes one number and its separator; after the last, the string is empty.
        Assert.Equal("", reply);
    }

    [Fact]
    public void CollisionGridFindsNeighboursAndObstaclesOnALine()
    {
        Play.StartLevel();
        Level level = Level.Get;
        WoodenObstacle wooden = Play.Place<WoodenObstacle>("WoodenObstacle", new Vector2(5.5f, 5.5f));
        Turret turret = Play.Place<Turret>("Turret", new Vector2(5.5f, 20.5f));
        Play.Do("frames 1");
        // The cell next to the obstacle still reports it, but 7.1 lies beyond that reach.
        Assert.Contains(wooden, level.getPossibleCollisions(new Vector2(6.9f, 4.1f)));
        Assert.DoesNotContain(wooden, level.getPossibleCollisions(new Vector2(7.1f, 5.5f)));
        Assert.Contains(wooden, level.getPossibleCollisions(new Vector2(9, 9), new Vector2(2, 2)));
        Assert.Contains(wooden, level.getPossibleCollisions(new Vector2(5.5f, 5.5f), new Vector2(5.5f, 5.5f)));
        Assert.True(level.lineContainsObstacles(new Vector2(5.5f, 1), new Vector2(5.5f, 10)));
        Assert.False(level.lineContainsObstacles(new Vector2(7.5f, 1), new Vector2(7.5f, 10)));
        // The turret does not block a line, unlike the wooden obstacle.
        Assert.False(level.lineContainsObstacles(new Vector2(5.5f, 18), new Vector2(5.5f, 23)));
        Assert.False(level.canPlaceItem(new Vector2(5.2f, 5.9f)));
        Assert.False(level.canPlaceItem(new Vector2(15.5f, 15.5f)));
        Assert.Same(turret, level.getTurret(new Vector2(5.9f, 20.1f)));
        // A hit of 10 destroys the obstacle, which clears the line and frees the cell for placing.
        wooden.getHit(10, Vector3.zero, Vector3.zero);
        Assert.False(level.lineContainsObstacles(new Vector2(5.5f, 1), new Vector2(5.5f, 10)));
        Assert.True(level.canPlaceItem(new Vector2(5.2f, 5.9f)));
        level.clear();
        // After clear, one frame removes the turret object from the scene.
        Play.Do("frames 1");
        Assert.Null(GameObject.Find("Turret(Clone)"));
    }
}
