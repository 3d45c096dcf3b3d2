/*
 * Runs the game headless from a script of text commands. Start sizes the screen to 1024 by 768 and
 * can point PlayerPrefs at a file. It then registers every scene builder and prefab and loads the
 * first scene, in that order, because LoadScene looks the scene up among the registered builders.
 * Main passes each input line to Commands.Run until input ends, then saves PlayerPrefs through
 * Engine.Quit. Commands turns each line into engine input calls and frame steps, flipping y
 * because the commands count pixels from the top while the engine's mouse and touches count from
 * the bottom.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: loads a scene (MainMenu unless one is named), then plays the game from commands on standard
/// input, one a line. Arguments: [scene] [PlayerPrefs file].
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "MainMenu", args.Length > 1 ? args[1] : null);
        string line;
        // Lines are read until end of input. A command that throws FormatException is answered
        // with "? line: message" and reading goes on; any other exception leaves Main.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Commands.Run(line, Console.Out);
            }
            catch (FormatException e)
            {
                Console.WriteLine("? " + line + ": " + e.Message);
            }
        }
        // PlayerPrefs are written only here, after input ends.
        Engine.Quit();
        return 0;
    }

    public static void Start(string scene, string playerPrefs)
    {
        Engine.SetScreen(1024, 768);
        if (playerPrefs != null) Engine.PlayerPrefsPath = playerPrefs;
        Scenes.Register();
        Engine.LoadScene(scene);
    }
}

/// <summary>The input commands. Screen positions are pixels from the top left, as `screen` prints them.</summary>
public static class Commands
{
    /// <summary>
    /// Cache from font texture name to the character it draws, filled on the first `screen` command
    /// and kept for the rest of the run.
    /// </summary>
    private static Dictionary<string, char> glyphs;

    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        switch (words[0])
        {
            case "frames": Frames(Number(words, 1)); break;
            // Commands give y from the top, and the engine takes it from the bottom: on the
            // 768-pixel screen, "mouse 100 50" sets the mouse to (100, 718).
            case "mouse": Engine.SetMouse(Number(words, 1), Screen.height - Number(words, 2)); break;
            case "down": Engine.SetMouseButton(true); break;
            case "up": Engine.SetMouseButton(false); break;
            // The press is held for one frame and released for the next, so scripts see the button
            // down in one frame and up in the following one; a click advances two frames.
            case "click":
                Engine.SetMouse(Number(words, 1), Screen.height - Number(words, 2));
                Engine.SetMouseButton(true);
                Frames(1);
                Engine.SetMouseButton(false);
                Frames(1);
                break;
            case "key": Engine.SetKey(Key(words), true); break;
            case "keyup": Engine.SetKey(Key(words), false); break;
            case "wheel": Engine.Scroll(Number(words, 1)); break;
            case "touch": Engine.SetTouch(Number(words, 1), Number(words, 2), Screen.height - Number(words, 3)); break;
            case "untouch": Engine.EndTouch(Number(words, 1)); break;
            case "screen": PrintScreen(output); break;
            default: throw new FormatException("unknown command");
        }
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    private static int Number(string[] words, int index)
    {
        if (index >= words.Length) throw new FormatException("a number is missing");
        return int.Parse(words[index], CultureInfo.InvariantCulture);
    }

    private static KeyCode Key(string[] words)
    {
        if (words.Length < 2) throw new FormatException("a key name is missing");
        try
        {
            // Case is ignored, so "space" and "Space" give the same key.
            return (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
        }
        catch (ArgumentException)
        {
            // An unknown key name answers with the list of every KeyCode name.
            throw new FormatException("keys: " + string.Join(" ", Enum.GetNames(typeof(KeyCode))));
        }
    }

    /// <summary>What the GUI drew in the last frame (a font's glyphs read as text), then what the scene shows.</summary>
    public static void PrintScreen(TextWriter output)
    {
        output.WriteLine("scene " + Application.loadedLevelName);
        StringBuilder text = new StringBuilder();
        Rect textRect = new Rect();
        // Glyph draws join one text run while each glyph has the run's y and starts within one
        // pixel of the run's right edge. For example, glyphs at x=10 (width 8) and x=18 become one
        // run 16 wide. Any other draw, or a gap, prints the run first.
        foreach (Drawn drawn in Engine.Drawn)
        {
            char glyph = ' ';
            bool isGlyph = drawn.texture != null && Glyphs().TryGetValue(drawn.texture, out glyph);
            if (text.Length > 0 && !(isGlyph && drawn.rect.y == textRect.y && Math.Abs(drawn.rect.x - textRect.x - textRect.width) <= 1))
            {
                output.WriteLine("  text \"" + text + "\" at " + new Vector2(textRect.x, textRect.y).ToString());
                text.Length = 0;
            }
            if (isGlyph)
            {
                // The first glyph fixes where the run starts; each glyph after it stretches the
                // width to its own right edge.
                if (text.Length == 0) textRect = drawn.rect;
                textRect.width = drawn.rect.x + drawn.rect.width - textRect.x;
                text.Append(glyph);
            }
            else if (drawn.texture != null) output.WriteLine("  image " + drawn.texture + " " + drawn.rect);
            else output.WriteLine((drawn.button ? "  button \"" : "  label \"") + drawn.text.Replace("\n", "\\n") + "\" " + drawn.rect);
        }
        // Prints a run that reaches the end of the drawn list.
        if (text.Length > 0) output.WriteLine("  text \"" + text + "\" at " + new Vector2(textRect.x, textRect.y).ToString());
        foreach (GameObject go in Engine.Objects)
        {
            // Inactive objects print nothing. An object with both a visible sprite and an enabled
            // renderer prints two lines.
            if (!go.active) continue;
            OTSprite sprite = go.GetComponent<OTSprite>();
            if (sprite != null && sprite.visible) output.WriteLine("  sprite " + sprite);
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer != null && renderer.enabled)
                output.WriteLine("  object " + go.name + " at " + go.transform.position + " turned " + go.transform.eulerAngles);
        }
    }

    // The fonts' textures, each read as the character it draws.
    private static Dictionary<string, char> Glyphs()
    {
        if (glyphs != null) return glyphs;
        glyphs = new Dictionary<string, char>();
        // If two fonts use the same texture name, the later font's character wins, because the
        // indexer overwrites.
        foreach (string font in new[] { "default", "medium", "big", "biggest", "black" })
            foreach (KeyValuePair<char, Texture2D> letter in Fonts.GetFont(font).Key.letters)
                glyphs[letter.Value.name] = letter.Key;
        return glyphs;
    }
}
