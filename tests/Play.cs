using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the start does: the host's scenes and prefabs on the stand-in engine, driven by the
/// start's own commands. Each game begins with fresh statics and a PlayerPrefs file of its own.
/// </summary>
static class Play
{
    public static string Prefs;

    public static void Start(string scene = "MainMenu", string prefs = null)
    {
        // Every static is cleared and rebuilt so no state from the previous game leaks into this
        // one.
        foreach (Assembly assembly in new[] { typeof(Engine).Assembly, typeof(Level).Assembly, typeof(Commands).Assembly })
            foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsLiteral) field.SetValue(null, null);
                // Runs the static constructor again so fields get their initial values back after
                // being cleared.
                if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
            }
        // A fresh game deletes the previous temporary prefs file; a given path is kept so its
        // saved state loads.
        if (prefs == null && Prefs != null) File.Delete(Prefs);
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        // A fixed seed makes every run play out the same.
        Engine.Seed(1);
        Program.Start(scene, Prefs);
    }

    /// <summary>Starts the level itself, past the first game's tutorial unless the best score is 0.</summary>
    public static void StartLevel(int bestScore = 1000)
    {
        Start("MainScene2");
        PlayerPrefs.SetInt("BestScore", bestScore);
        Do("frames 1");
    }

    /// <summary>Fights the night through until the day begins.</summary>
    public static void ToDay()
    {
        // Gives up after 100 × 60 = 6000 frames and fails if day has not come.
        for (int i = 0; i < 100 && !DayMode.Get.gameObject.active; i++) Fight(60);
        Assert.True(DayMode.Get.gameObject.active);
    }

    /// <summary>Builds a barricade or turret from its prefab and puts it on the map, as the build bar does.</summary>
    public static T Place<T>(string prefab, Vector2 position) where T : Obstacle
    {
        // Instantiate returns an Object, so it is cast before the component is taken.
        T obstacle = ((GameObject)UnityEngine.Object.Instantiate(Level.LoadResource("Prefabs/" + prefab))).GetComponent<T>();
        obstacle.Position = position;
        obstacle.addToLevel();
        obstacle.InitializeComponents();
        return obstacle;
    }

    /// <summary>Runs the start's commands; an exception in the game fails the test.</summary>
    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Commands.Run(command, TextWriter.Null);
        // Only the first recorded game error is thrown.
        if (Engine.Errors.Count > 0) throw Engine.Errors[0];
    }

    public static string Screen()
    {
        StringWriter output = new StringWriter();
        Commands.PrintScreen(output);
        return output.ToString();
    }

    /// <summary>Aims the mouse at the nearest living zombie and holds the button, frame by frame, as a player would.</summary>
    public static void Fight(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Enemy target = Level.Get.Enemies.Where(e => !e.IsDead)
                .OrderBy(e => (e.Position - Level.Get.Player.Position).sqrMagnitude).FirstOrDefault();
            if (target == null) Do("up");
            else
            {
                // Aims a fixed offset above the zombie's transform rather than at the transform
                // itself.
                Vector3 aim = Level.Get.levelCamera.WorldToScreenPoint(target.transform.position + new Vector3(0, 35, 0));
                // Screen y is flipped because the mouse commands count from the top.
                Do("mouse " + (int)aim.x + " " + (int)(UnityEngine.Screen.height - aim.y), "down");
            }
            Do("frames 1");
        }
        // Releases the button so later commands do not start with it held.
        Do("up");
    }

    /// <summary>Clicks the middle of the image the GUI drew last with that texture.</summary>
    public static void Click(string texture) { Click(Engine.Drawn.Last(d => d.texture == texture)); }

    public static void Click(Drawn drawn) { Do("click " + (int)drawn.rect.center.x + " " + (int)drawn.rect.center.y); }

    /// <summary>What the game and the stand-ins print while the action runs.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally so output after a failing action still reaches the console.
            Console.SetOut(console);
        }
        return printed.ToString();
    }
}
