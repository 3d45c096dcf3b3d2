/*
 * A group that word-wraps its text to its box width and draws it line by line, one glyph texture
 * at a time. Every change to text, font, font size or size runs ProcessText, which rebuilds the
 * list of line-end indices and flags the element as changed. PreUpdate copies the font, size, line
 * ends and alignments into draw fields. Draw cuts each line out of the text using those line ends,
 * offsets it by the text alignment inside the box and by its line number, and places glyphs left
 * to right.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class D2Text : D2Group
{
    private HorizontalAlignmentType textHorizontalAlignment;
    private HorizontalAlignmentType textHorizontalAlignmentDrawValue;
    private VerticalAlignmentType textVerticalAlignment;
    private VerticalAlignmentType textVerticalAlignmentDrawValue;

    private SpriteFont font;
    private SpriteFont shadowFont;

    private SpriteFont fontDrawValue;
    private SpriteFont shadowFontDrawValue;

    private float fontSize = 1;
    private float fontSizeDrawValue;

    /// <summary>
    /// PreUpdate assigns this same StringBuilder to textDrawValue rather than copying it.
    /// </summary>
    private StringBuilder text = new StringBuilder();
    private StringBuilder textDrawValue = new StringBuilder();


    // Contains newLine character indeces
    private List<int> newLines = new List<int>();
    /// <summary>
    /// Each entry is the exclusive end of a line: the index of the space, tab or newline that ended
    /// it, or text.Length for the last line.
    /// </summary>
    private List<int> newLinesDrawValue = new List<int>();


    private  StringBuilder singleLine = new  StringBuilder();

    private StringBuilder singleLineDrawInstance = new StringBuilder();
    private StringBuilder singleCharacterDrawInstance = new StringBuilder();


    public float yScale = 1;

    public D2Text(D2Group parent) : base(parent)
    {
        SetFont("default");
    }

    public D2Text(D2Group parent, string text) : this(parent)
    {
        SetText(text);
    }

    public float FontSize
    {
        get => fontSize;
        set
        {
            fontSize = value;
            ProcessText();
        }
    }

    public override Vector2 Size
    {
        get => base.Size;
        set
        {
            base.Size = value;
            ProcessText();
        }
    }

    public HorizontalAlignmentType TextHorizontalAlignment
    {
        get => textHorizontalAlignment;
        set => textHorizontalAlignment = value;
    }

    public VerticalAlignmentType TextVerticalAlignment
    {
        get => textVerticalAlignment;
        set => textVerticalAlignment = value;
    }

    public StringBuilder Text
    {
        get => text;
    }

    public SpriteFont Font
    {
        get => font;
        set
        {
            font = value;
            ProcessText();
        }
    }

    public SpriteFont ShadowFont
    {
        get => shadowFont;
        set
        {
            shadowFont = value;
            ProcessText();
        }
    }

    public void SetText(string newText)
    {
        text.Clear();
        text.Append(newText);
        ProcessText();
    }

    public void SetFont(string fontName)
    {
        // Fonts.GetFont returns the main font as Key and the shadow font as Value.
        KeyValuePair<SpriteFont, SpriteFont> fonts = Fonts.GetFont(fontName);
        // The fields are set directly, so unlike the Font setter this neither rewraps the text nor
        // flags a change.
        font = fonts.Key;
        shadowFont = fonts.Value;
    }

    public override void PreUpdate()
    {
        base.PreUpdate();
        fontDrawValue = font;
        shadowFontDrawValue = shadowFont;
        // This shares the live StringBuilder, while the line ends are copied element by element
        // into a list that is kept and reused.
        textDrawValue = text;
        fontSizeDrawValue = fontSize;
        newLinesDrawValue.Clear();
        for (int i = 0; i < newLines.Count; i++)
        {
            newLinesDrawValue.Add(newLines[i]);
        }

        textHorizontalAlignmentDrawValue = textHorizontalAlignment;
        textVerticalAlignmentDrawValue = textVerticalAlignment;
    }

    public override void Draw(Vector2 screenOffset)
    {
        if (isHiddenDrawValue)
        {
            return;
        }

        // Nothing can show with a fully transparent color or zero scale, so the whole glyph loop
        // is skipped.
        if (colorDrawValue.a == 0 || scaleDrawValue == 0)
        {
            return;
        }

        int previousNewLine = -1;
        for (int i = 0; i < newLinesDrawValue.Count; ++i)
        {
            singleLineDrawInstance.Clear();
            // Takes the characters between the previous line end and this one, dropping the break
            // character; for example "ab cd" with line ends [2,5] gives "ab" and then "cd".
            singleLineDrawInstance.Append(textDrawValue, previousNewLine + 1, newLinesDrawValue[i] - previousNewLine - 1);
            Vector2 alignOffset = Vector2.zero;
            if (textHorizontalAlignmentDrawValue == HorizontalAlignmentType.Center)
            {
                // Centers each line on its own measured width; for example box width 200, line
                // width 100 and font size 1 at scale 1 shift the line by 50.
                alignOffset += new Vector2(sizeDrawValue.x
                                           - fontDrawValue.MeasureString(singleLineDrawInstance).x * fontSizeDrawValue,
                               0) * scaleDrawValue * 0.5f;
            }

            if (textHorizontalAlignmentDrawValue == HorizontalAlignmentType.Right)
            {
                alignOffset += new Vector2(sizeDrawValue.x
                                           - fontDrawValue.MeasureString(singleLineDrawInstance).x * fontSizeDrawValue,
                                   0) *
                               scaleDrawValue;
            }


            if (textVerticalAlignmentDrawValue == VerticalAlignmentType.Center)
            {
                // The block height is the line count times LineSpacing times font size, so the
                // whole block is centered and not each line separately.
                alignOffset +=
                    new Vector2(0, (sizeDrawValue.y - newLinesDrawValue.Count * fontDrawValue.LineSpacing * fontSizeDrawValue)) *
                    scaleDrawValue * 0.5f;
            }

            if (textVerticalAlignmentDrawValue == VerticalAlignmentType.Bottom)
            {
                alignOffset +=
                    new Vector2(0, (sizeDrawValue.y - newLinesDrawValue.Count * fontDrawValue.LineSpacing * fontSizeDrawValue)) *
                    scaleDrawValue;
            }

            
            // Line i drops by i line spacings, and screenOffset is subtracted; rounding keeps
            // glyphs on whole pixels.
            Vector2 offset = positionDrawValue + alignOffset + new Vector2(0, fontDrawValue.LineSpacing * fontSizeDrawValue *  scaleDrawValue * i) - screenOffset;
            offset = new Vector2((float)Math.Round(offset.x), (float)Math.Round(offset.y));
            float xPosition = 0f;
            for (int j = 0; j < singleLineDrawInstance.Length; j++)
            {
                // Glyph textures are looked up by character, and each glyph advances the pen by
                // its own scaled width.
                Texture2D letter = fontDrawValue.letters[singleLineDrawInstance[j]];
                Rect letterRect = new Rect((int)(offset.x + xPosition), (int)offset.y, (int)(letter.width * scaleDrawValue * fontSizeDrawValue), (int)(letter.height * scaleDrawValue * fontSizeDrawValue));
                xPosition += letter.width * scaleDrawValue * fontSizeDrawValue;
                GUI.Label(letterRect, letter, GUIStyle.none);
            }

            previousNewLine = newLinesDrawValue[i];
        }
    }

    /// <summary>
    /// Returns the index of the first space, newline or tab at or after startIndex, or text.Length
    /// when none follows.
    /// </summary>
    private static int findFirstWhiteSpace(StringBuilder text, int startIndex)
    {
        for (int i = startIndex; i < text.Length; ++i)
        {
            if (text[i] == ' ' || text[i] == '\n' || text[i] == '\t')
            {
                return i;
            }
        }

        return text.Length;
    }

    /// <summary>
    /// Wraps greedily by words: it grows singleLine one word at a time, each word with its leading
    /// whitespace, until the width times fontSize no longer fits strictly inside Size.x. The line
    /// then ends at the last whitespace that still fit. For "ab cd" where "ab" fits and "ab cd"
    /// does not, the line ends at 2, the next line starts at 3, and the result is [2,5]. Empty text
    /// gives no lines, so nothing is drawn.
    /// </summary>
    public void ProcessText()
    {
        SetHasChanged();
        newLines.Clear();

        int currentStart = 0;
        while (currentStart < text.Length)
        {
            singleLine.Clear();
            int nextWhiteSpace = currentStart;
            int currentEnd = currentStart;

            while (true)
            {
                // A newline ends the line where it stands, so explicit breaks take priority over
                // width.
                if (text[currentEnd] == '\n')
                {
                    nextWhiteSpace = currentEnd;
                    break;
                }

                nextWhiteSpace = currentEnd;
                currentEnd = findFirstWhiteSpace(text, nextWhiteSpace + 1);
                singleLine.Append(text, nextWhiteSpace, currentEnd - nextWhiteSpace);
                if (font.MeasureString(singleLine).x * fontSize < Size.x)
                {
                    if (currentEnd == text.Length)
                    {
                        nextWhiteSpace = currentEnd;
                        break;
                    }
                }
                else
                {
                    // A single word that is wider than the box is kept whole on its own line
                    // instead of being split.
                    if (nextWhiteSpace == currentStart)
                    {
                        nextWhiteSpace = currentEnd;
                    }
                    break;
                }
            }

            // Reaching the end of the text closes the last line at text.Length and stops the scan.
            if (nextWhiteSpace == text.Length)
            {
                newLines.Add(text.Length);
                break;
            }

            // Skips the break character so the next line does not start with it.
            currentStart = nextWhiteSpace + 1;
            newLines.Add(nextWhiteSpace);
        }
    }


    public override void AlignToCenter()
    {
        // Centers the text box within its parent and also centers the lines inside the box.
        base.AlignToCenter();
        textHorizontalAlignment = HorizontalAlignmentType.Center;
        textVerticalAlignment = VerticalAlignmentType.Center;
    }
}
