/*
 * Loads image-based fonts in which each character maps to a texture, then hands them out by name.
 * Initialize fills five static fonts from resource paths through Level.LoadResource and must run
 * before GetFont. Until it runs, every field is null and GetFont returns pairs holding null. Each
 * font covers its own character set, so text drawn with a font should use only the characters
 * added to it.
 */
using System.Collections.Generic;
using System.Globalization;

public class Fonts
{
    /// <summary>
    /// Holds digits, '$', '+', space and one-letter codes that stand for icon textures; it is
    /// filled only by Initialize.
    /// </summary>
    private static SpriteFont mainFont;
    /// <summary>
    /// Holds only the digits 0 to 9, and is also what GetFont returns for any unmatched name.
    /// </summary>
    private static SpriteFont blackFont;
    private static SpriteFont bigFont;
    private static SpriteFont mediumFont;
    private static SpriteFont biggestFont;

    public static void Initialize()
    {
		
		// Each call builds new font objects, replacing any from an earlier call.
		mainFont = new SpriteFont();
		// The 'as' cast stores null rather than throwing when the loaded object is null or not a
		// Texture2D, so a bad asset shows up later as a null glyph.
		mainFont.letters.Add('0', Level.LoadResource("Fonts/MainFont/0") as UnityEngine.Texture2D);
		mainFont.letters.Add('1', Level.LoadResource("Fonts/MainFont/1") as UnityEngine.Texture2D);
		mainFont.letters.Add('2', Level.LoadResource("Fonts/MainFont/2") as UnityEngine.Texture2D);
		mainFont.letters.Add('3', Level.LoadResource("Fonts/MainFont/3") as UnityEngine.Texture2D);
		mainFont.letters.Add('4', Level.LoadResource("Fonts/MainFont/4") as UnityEngine.Texture2D);
		mainFont.letters.Add('5', Level.LoadResource("Fonts/MainFont/5") as UnityEngine.Texture2D);
		mainFont.letters.Add('6', Level.LoadResource("Fonts/MainFont/6") as UnityEngine.Texture2D);
		mainFont.letters.Add('7', Level.LoadResource("Fonts/MainFont/7") as UnityEngine.Texture2D);
		mainFont.letters.Add('8', Level.LoadResource("Fonts/MainFont/8") as UnityEngine.Texture2D);
		mainFont.letters.Add('9', Level.LoadResource("Fonts/MainFont/9") as UnityEngine.Texture2D);
        mainFont.letters.Add('$', Level.LoadResource("Fonts/MainFont/$") as UnityEngine.Texture2D);
		// From here on, letters act as codes rather than text: 'a' maps to the ammo texture and
		// 'h' to the health one, and the weapon letters below select icons the same way, so a
		// string such as "h" stands for an icon.
		mainFont.letters.Add('a', Level.LoadResource("Fonts/MainFont/ammo") as UnityEngine.Texture2D);
		mainFont.letters.Add('h', Level.LoadResource("Fonts/MainFont/health") as UnityEngine.Texture2D);
		
		mainFont.letters.Add('u', Level.LoadResource("Fonts/MainFont/uzi") as UnityEngine.Texture2D);
		mainFont.letters.Add('t', Level.LoadResource("Fonts/MainFont/tesla") as UnityEngine.Texture2D);
		mainFont.letters.Add('s', Level.LoadResource("Fonts/MainFont/sniper") as UnityEngine.Texture2D);
		mainFont.letters.Add('o', Level.LoadResource("Fonts/MainFont/shotgun") as UnityEngine.Texture2D);
		mainFont.letters.Add('r', Level.LoadResource("Fonts/MainFont/rocketlauncher") as UnityEngine.Texture2D);
		mainFont.letters.Add('m', Level.LoadResource("Fonts/MainFont/machinegun") as UnityEngine.Texture2D);
		mainFont.letters.Add('f', Level.LoadResource("Fonts/MainFont/flamethrower") as UnityEngine.Texture2D);
		mainFont.letters.Add('l', Level.LoadResource("Fonts/MainFont/laser") as UnityEngine.Texture2D);

        mainFont.letters.Add('+', Level.LoadResource("Fonts/MainFont/plus") as UnityEngine.Texture2D);
		mainFont.letters.Add(' ', Level.LoadResource("Fonts/MainFont/space") as UnityEngine.Texture2D);
		mainFont.letters.Add('x', Level.LoadResource("Fonts/MainFont/outofammo") as UnityEngine.Texture2D);

		blackFont = new SpriteFont();
		blackFont.letters.Add('0', Level.LoadResource("Fonts/BlackFont/0") as UnityEngine.Texture2D);
		blackFont.letters.Add('1', Level.LoadResource("Fonts/BlackFont/1") as UnityEngine.Texture2D);
		blackFont.letters.Add('2', Level.LoadResource("Fonts/BlackFont/2") as UnityEngine.Texture2D);
		blackFont.letters.Add('3', Level.LoadResource("Fonts/BlackFont/3") as UnityEngine.Texture2D);
		blackFont.letters.Add('4', Level.LoadResource("Fonts/BlackFont/4") as UnityEngine.Texture2D);
		blackFont.letters.Add('5', Level.LoadResource("Fonts/BlackFont/5") as UnityEngine.Texture2D);
		blackFont.letters.Add('6', Level.LoadResource("Fonts/BlackFont/6") as UnityEngine.Texture2D);
		blackFont.letters.Add('7', Level.LoadResource("Fonts/BlackFont/7") as UnityEngine.Texture2D);
		blackFont.letters.Add('8', Level.LoadResource("Fonts/BlackFont/8") as UnityEngine.Texture2D);
		blackFont.letters.Add('9', Level.LoadResource("Fonts/BlackFont/9") as UnityEngine.Texture2D);

		bigFont = new SpriteFont();
		for (int i = 0; i < 10; i++)
		{
			// Invariant culture keeps the digit text ASCII whatever the device locale. For i = 3,
			// digit is "3", its first char becomes the key and the path is Fonts/BigFont/3.
			string digit = i.ToString(CultureInfo.InvariantCulture);
			bigFont.letters.Add(digit[0], Level.LoadResource("Fonts/BigFont/" + digit) as UnityEngine.Texture2D);
		}
		bigFont.letters.Add(' ', Level.LoadResource("Fonts/BigFont/space") as UnityEngine.Texture2D);
		bigFont.letters.Add(',', Level.LoadResource("Fonts/BigFont/comma") as UnityEngine.Texture2D);
		bigFont.letters.Add('%', Level.LoadResource("Fonts/BigFont/percent") as UnityEngine.Texture2D);

		mediumFont = new SpriteFont();
		for (int i = 0; i < 10; i++)
		{
			string digit = i.ToString(CultureInfo.InvariantCulture);
			mediumFont.letters.Add(digit[0], Level.LoadResource("Fonts/MediumFont/" + digit) as UnityEngine.Texture2D);
		}
		// Beyond the big font's set, the medium font adds '/' and '.'.
		mediumFont.letters.Add('/', Level.LoadResource("Fonts/MediumFont/slash") as UnityEngine.Texture2D);
		mediumFont.letters.Add('.', Level.LoadResource("Fonts/MediumFont/dot") as UnityEngine.Texture2D);
		mediumFont.letters.Add(' ', Level.LoadResource("Fonts/MediumFont/space") as UnityEngine.Texture2D);
		mediumFont.letters.Add(',', Level.LoadResource("Fonts/MediumFont/comma") as UnityEngine.Texture2D);
		mediumFont.letters.Add('%', Level.LoadResource("Fonts/MediumFont/percent") as UnityEngine.Texture2D);

		// The biggest font holds digits only, with no space or punctuation.
		biggestFont = new SpriteFont();
		for (int i = 0; i < 10; i++)
		{
			string digit = i.ToString(CultureInfo.InvariantCulture);
			biggestFont.letters.Add(digit[0], Level.LoadResource("Fonts/BiggestFont/" + digit) as UnityEngine.Texture2D);
		}
    }

    public static KeyValuePair<SpriteFont,SpriteFont> GetFont(string fontName)
    {
        // Names compare case-sensitively and exactly, and a null fontName throws
        // NullReferenceException. Any name other than the four listed yields blackFont.
        if (fontName.Equals("default"))
            return new KeyValuePair<SpriteFont, SpriteFont>(mainFont,null);
        if (fontName.Equals("medium"))
            return new KeyValuePair<SpriteFont, SpriteFont>(mediumFont,null);
        if (fontName.Equals("big"))
            return new KeyValuePair<SpriteFont, SpriteFont>(bigFont, null);
        if (fontName.Equals("biggest"))
            return new KeyValuePair<SpriteFont, SpriteFont>(biggestFont, null);
        // In every branch the pair's Value is null; only Key carries a font.
        return new KeyValuePair<SpriteFont, SpriteFont>(blackFont,null);
    }
}
