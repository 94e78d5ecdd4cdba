/*
 * Keeps one TextRenderer per text style in a shared dictionary and draws strings through
 * SpriteBatch extension methods. ResetFonts must run before LoadFonts, and both before any setter
 * or draw, because every method reads that dictionary. Each draw first fills unset color, shadow
 * and border values from the style's defaults. It then shifts the anchor point by the measured
 * size to get an aligned top-left corner, and draws shadow copies, an optional eight-way border
 * and finally the text. The main DrawText overload also turns bracketed key names and marked
 * gamepad button names into inline icons, which it draws between the text pieces using a running
 * horizontal offset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Game
{
    public static class Fonts
    {
        /// <summary>
        /// Null until ResetFonts runs; looking up a style that was never added throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<TextRenderer.TextStyle, TextRenderer> font;

        /// <summary>
        /// Placed before a gamepad button name in text given to DrawText; the name runs up to the
        /// next space or the next marker.
        /// </summary>
        public static readonly Char buttonChar = '°';
        /// <summary>
        /// Text between this and keyCloseChar is drawn as a key or mouse icon instead of as
        /// letters.
        /// </summary>
        public static readonly Char keyOpenChar = '[';
        public static readonly Char keyCloseChar = ']';

        /// <summary>
        /// Drops every renderer together with its default colors, shadow and border, so LoadFonts
        /// has to run again before drawing.
        /// </summary>
        public static void ResetFonts()
        {
            font = new Dictionary<TextRenderer.TextStyle, TextRenderer>();
        }

        public static void LoadFonts()
        {
            // Icons are loaded here because the icon segments read Input.Icons widths and textures
            // when text is measured and drawn.
            Input.Icons.Load();

            // Several styles share one font asset and differ only in their default settings; each
            // AddFont call still creates a separate renderer.
            AddFont(TextRenderer.TextStyle.HUD, ContentLoader.LoadContent<SpriteFont>("Fonts/HUD", true));
            SetDefaultColor(TextRenderer.TextStyle.HUD, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.EpisodeId.One));

            // Each episode gets a pair of styles: the selected style uses the episode's light
            // color and the normal style its dark color.
            AddFont(TextRenderer.TextStyle.MenuIngameSelected1, ContentLoader.LoadContent<SpriteFont>("Fonts/MenuIngame", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuIngameSelected1, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.EpisodeId.One));
            AddFont(TextRenderer.TextStyle.MenuIngame1, ContentLoader.LoadContent<SpriteFont>("Fonts/MenuIngame", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuIngame1, EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.EpisodeId.One));

            AddFont(TextRenderer.TextStyle.MenuIngameSelected2, ContentLoader.LoadContent<SpriteFont>("Fonts/MenuIngame", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuIngameSelected2, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.EpisodeId.Two));
            AddFont(TextRenderer.TextStyle.MenuIngame2, ContentLoader.LoadContent<SpriteFont>("Fonts/MenuIngame", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuIngame2, EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.EpisodeId.Two));

            AddFont(TextRenderer.TextStyle.MenuIngameSelected3, ContentLoader.LoadContent<SpriteFont>("Fonts/MenuIngame", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuIngameSelected3, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.EpisodeId.Three));
            AddFont(TextRenderer.TextStyle.MenuIngame3, ContentLoader.LoadContent<SpriteFont>("Fonts/MenuIngame", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuIngame3, EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.EpisodeId.Three));

            AddFont(TextRenderer.TextStyle.MenuNormal, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuNormal, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.EpisodeId.One));

            AddFont(TextRenderer.TextStyle.MenuSelected1, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuSelected1, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.EpisodeId.One));
            AddFont(TextRenderer.TextStyle.Menu1, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.Menu1, EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.EpisodeId.One));

            AddFont(TextRenderer.TextStyle.MenuSelected2, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuSelected2, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.EpisodeId.Two));
            AddFont(TextRenderer.TextStyle.Menu2, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.Menu2, EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.EpisodeId.Two));

            AddFont(TextRenderer.TextStyle.MenuSelected3, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuSelected3, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.EpisodeId.Three));
            AddFont(TextRenderer.TextStyle.Menu3, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.Menu3, EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.EpisodeId.Three));

            AddFont(TextRenderer.TextStyle.MenuSelected4, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.MenuSelected4, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.EpisodeId.Four));
            // Only the episode four menu styles get a two-pixel shadow, which DrawString draws as
            // copies offset by (1,1) and (2,2).
            SetShadowOffset(TextRenderer.TextStyle.MenuSelected4, 2);
            AddFont(TextRenderer.TextStyle.Menu4, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.Menu4, EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.EpisodeId.Four));
            SetShadowOffset(TextRenderer.TextStyle.Menu4, 2);

            AddFont(TextRenderer.TextStyle.Intro, ContentLoader.LoadContent<SpriteFont>("Fonts/Menu", true));
            SetDefaultColor(TextRenderer.TextStyle.Intro, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.EpisodeId.One));
        }

        /// <summary>
        /// Assigns through the indexer, so adding a style a second time replaces its renderer and
        /// loses any defaults set on the earlier one.
        /// </summary>
        private static void AddFont(TextRenderer.TextStyle opt, SpriteFont font)
        {
            Fonts.font[opt] = new TextRenderer(font);
        }

        public static int MeasureWidth(TextRenderer.TextStyle opt, string s)
        {
            return font[opt].MeasureWidth(s);
        }

        public static int GetLineHeight(TextRenderer.TextStyle opt)
        {
            return font[opt].GetLineHeight();
        }

        /// <summary>
        /// This and the setters below change the renderer's defaults, which SetNullVariables copies
        /// into any argument a draw call leaves null.
        /// </summary>
        public static void SetDefaultColor(TextRenderer.TextStyle opt, Color value)
        {
            font[opt].defaultColor = value;
        }

        public static void SetDefaultBorder(TextRenderer.TextStyle opt, Color value, bool enabled = true)
        {
            font[opt].defaultBorderColor = value;
            font[opt].defaultBorder = enabled;
        }

        /// <summary>
        /// Called with no value, it turns the border off.
        /// </summary>
        public static void SetBorderEnabled(TextRenderer.TextStyle opt, bool value = false)
        {
            font[opt].defaultBorder = value;
        }

        /// <summary>
        /// The size becomes the shadow offset, which is the number of shadow copies drawn.
        /// </summary>
        public static void SetDefaultShadow(TextRenderer.TextStyle opt, Color value, int size = 1)
        {
            font[opt].defaultShadowColor = value;
            SetShadowOffset(opt, size);
        }

        /// <summary>
        /// Sets the number of shadow copies, each drawn one pixel further down and right; 0 draws
        /// no shadow.
        /// </summary>
        public static void SetShadowOffset(TextRenderer.TextStyle opt, int value = 1)
        {
            font[opt].defaultShadow = value;
        }

        /// <summary>
        /// Changes the SpriteFont itself, so every MeasureString call used for wrapping, alignment
        /// and icon widths sees the new spacing as well.
        /// </summary>
        public static void SetSpacing(TextRenderer.TextStyle opt, int value)
        {
            font[opt].GetFont().Spacing = value;
        }

        /// <summary>
        /// Greedy word wrap: words are added to the current line until the line plus the next word
        /// measures wider than widthLimit. At that point the line and a newline are emitted and the
        /// word starts a new line. Every word keeps a trailing space. Example: with "aa bb cc", if
        /// "aa bb cc" is too wide, the result is "aa bb \ncc ". A single word wider than the limit
        /// is never split.
        /// </summary>
        private static void FormatString(TextRenderer.TextStyle opt, ref String str, int widthLimit)
        {
            String tmp = "";
            String[] words = str.Split(' ');

            str = "";

            foreach (String s in words)
            {
                if (font[opt].GetFont().MeasureString(tmp + s).X > widthLimit)
                {
                    str += tmp + "\n";
                    tmp = "";
                }

                tmp += s + " ";
            }

            str += tmp;
        }

        /// <summary>
        /// Keeps every value the caller gave and fills each null from the style's defaults, so the
        /// callers can read .Value on all five afterwards.
        /// </summary>
        private static void SetNullVariables(TextRenderer.TextStyle opt, ref Color? color, ref int? shadow, ref Color? shadowColor, ref bool? border, ref Color? borderColor)
        {
            color = color ?? font[opt].defaultColor;
            shadow = shadow ?? font[opt].defaultShadow;
            border = border ?? font[opt].defaultBorder;
            shadowColor = shadowColor ?? font[opt].defaultShadowColor;
            borderColor = borderColor ?? font[opt].defaultBorderColor;
        }

        /// <summary>
        /// Widens and heightens the size by the shadow so that alignment covers the shadow as well.
        /// Example: a 50x20 text with shadow 1, drawn MiddleCenter at (100,100), becomes 51x21. The
        /// offset is (-25.5,-10.5), giving (74.5,89.5), which is cut to (74,89).
        /// </summary>
        private static void CalculatePosition(ref Vector2 position, Vector2 size, Alignment align, int shadow)
        {
            size.X += shadow;
            size.Y += shadow;
            Vector2 offset = Vector2.Zero;

            // Center alignments shift left by half the width and right alignments by the full
            // width; left alignments keep offset 0.
            switch (align) {
                case Alignment.TopCenter:
                case Alignment.MiddleCenter:
                case Alignment.BottomCenter:
                    offset.X = -size.X / 2;
                    break;
            }

            switch (align) {
                case Alignment.TopRight:
                case Alignment.MiddleRight:
                case Alignment.BottomRight:
                    offset.X = -size.X;
                    break;
            }

            if (align == Alignment.MiddleLeft || align == Alignment.MiddleCenter || align == Alignment.MiddleRight)
            {
                offset.Y = -size.Y / 2;
            }
            if (align == Alignment.BottomLeft || align == Alignment.BottomCenter || align == Alignment.BottomRight)
                offset.Y = -size.Y;

            // ToPoint drops the fractional part so the text starts on whole pixels.
            position = (position + offset).ToPoint().ToVector2();
        }

        /// <summary>
        /// Less flexible - doesn't support [key] expansion
        /// </summary>
        public static void DrawText(this SpriteBatch batch, TextRenderer.TextStyle opt, object str, Vector2 position, Alignment align, Color? color, Color? shadowColor, int? shadow, Color? borderColor, bool? border, int arbitraryWidth)
        {
            // Button markers are removed but the button names stay as plain text, and bracketed
            // key names are drawn literally. Every style except MenuNormal and Intro is
            // upper-cased.
            String s = str.ToString().Replace(buttonChar + "", "");
            if (opt != TextRenderer.TextStyle.MenuNormal && opt != TextRenderer.TextStyle.Intro)
                s = s.ToUpper();
            // Wraps only when a positive width is given; a width of 0 leaves the text as it is.
            if (arbitraryWidth > 0)
                FormatString(opt, ref s, arbitraryWidth);

            SetNullVariables(opt, ref color, ref shadow, ref shadowColor, ref border, ref borderColor);
            // Aligns the whole block by its total size. For left and center alignment, the
            // SpriteFont then lays out the lines from that corner.
            CalculatePosition(ref position, font[opt].GetFont().MeasureString(s), align, shadow.Value);

            if (s.Contains("\n") && (align == Alignment.BottomRight || align == Alignment.MiddleRight || align == Alignment.TopRight))
            {
                Vector2 size = font[opt].GetFont().MeasureString(s);
                position = (position + new Vector2(size.X, 0)).ToPoint().ToVector2();
                String[] lines = s.Split('\n');
                foreach (String line in lines)
                {
                    DrawString(batch, opt, line, position - new Vector2(font[opt].GetFont().MeasureString(line).X, 0), color.Value, shadow.Value, shadowColor.Value, border.Value, borderColor.Value);
                    position.Y += size.Y / lines.Length;
                }
                return;
            }

            DrawString(batch, opt, s, position, color.Value, shadow.Value, shadowColor.Value, border.Value, borderColor.Value);
        }

        /// <summary>
        /// Draw order sets what ends up on top: the shadows go first, then the border, then the
        /// main text. The border is drawn as eight copies offset one pixel to each side and
        /// diagonal.
        /// </summary>
        private static void DrawString(SpriteBatch batch, TextRenderer.TextStyle opt, string s, Vector2 position, Color color, int shadow, Color shadowColor, bool border, Color borderColor)
        {
            for (int i = 0; i < shadow; i++)
                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(i+1, i+1), shadowColor);

            if (border)
            {
                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(-1, -1), borderColor);
                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(1, -1), borderColor);
                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(-1, 1), borderColor);
                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(1, 1), borderColor);

                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(0, -1), borderColor);
                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(1, 0), borderColor);
                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(-1, 0), borderColor);
                batch.DrawString(font[opt].GetFont(), s, position + new Vector2(0, 1), borderColor);
            }

            batch.DrawString(font[opt].GetFont(), s, position, color);
        }

        /// <summary>
        /// Text that contains a newline goes to the other overload with no wrapping, so key and
        /// button icons are only built for single-line text.
        /// </summary>
        public static void DrawText(this SpriteBatch batch, TextRenderer.TextStyle opt, object str, Vector2 position, Alignment align = Alignment.TopLeft, Color? color = null, Color? shadowColor = null, int? shadow = null, Color? borderColor = null, bool? border = null)
        {
            String s = str.ToString();

            if (s.Contains("\n"))
            {
                DrawText(batch, opt, str, position, align, color, shadowColor, shadow, borderColor, border, 0);
                return;
            }

            List<TextSegment<string>> keys = new List<TextSegment<string>>();
            List<ButtonIconSegment> buttons = new List<ButtonIconSegment>();

            // Each pass takes the first '[' and the first ']' and turns the name between them into
            // a segment. Names containing "mouse" become mouse icons; all other names become key
            // icons measured in this style. The bracketed run is replaced by '¤' so the next pass
            // finds the next pair. Example: "Press [E] now" gives key "E" and "Press ¤ now".
            while (s.IndexOf(keyOpenChar) > -1 && s.IndexOf(keyCloseChar) > -1)
            {
                int start = s.IndexOf(keyOpenChar);
                int width = s.IndexOf(keyCloseChar) - start + 1;
                string key = s.Substring(start + 1, width - 2);

                if (key.Contains("mouse"))
                    keys.Add(new MouseIconSegment(key));
                else
                    keys.Add(new KeyIconSegment(key, opt));

                s = s.Substring(0, start) + "¤" + s.Substring(start + width);
            }

            // The placeholders become '[' again only after the loop, so the loop condition never
            // re-finds them. The later split on '[' then marks where each key icon goes.
            s = s.Replace('¤', keyOpenChar);

            // end is the distance from the marker to the next space. If another marker appears
            // before that space, end becomes the distance to that marker instead. If there is no
            // space and no other marker, end is -1 and the rest of the text is the name. Example:
            // "Hit °A to jump" gives end 2, name "A", and "Hit ¤ to jump". Likewise "°A°B" gives
            // "A" and then "B".
            while (s.IndexOf(buttonChar) > -1)
            {
                int start = s.IndexOf(buttonChar);
                int end = s.Substring(start).IndexOf(" ");
                if ((end < 0) ? (s.Substring(start + 1).Contains(buttonChar + "")) : (s.Substring(start + 1, end).Contains(buttonChar + "")))
                    end = s.Substring(start + 1).IndexOf(buttonChar) + 1;

                if (end < 0)
                {
                    buttons.Add(new ButtonIconSegment(s.Substring(start + 1)));
                    s = s.Substring(0, start) + "¤";
                }
                else
                {
                    buttons.Add(new ButtonIconSegment(s.Substring(start + 1, end - 1)));
                    s = s.Substring(0, start) + "¤" + s.Substring(start + end);
                }
            }

            // Restores the markers so that splitting on buttonChar separates the text around each
            // button slot.
            s = s.Replace('¤', buttonChar);

            SetNullVariables(opt, ref color, ref shadow, ref shadowColor, ref border, ref borderColor);

            // Measures the text without the slot characters and adds each icon's width, so
            // alignment uses the width that is actually drawn.
            Vector2 size = font[opt].GetFont().MeasureString(s.Replace(keyOpenChar + "", "").Replace(buttonChar + "", ""));

            foreach (TextSegment<string> k in keys)
                size.X += k.Width;
            foreach (ButtonIconSegment b in buttons)
                size.X += b.Width;

            CalculatePosition(ref position, size, align, shadow.Value);

            // Each button-separated part is split on '['. A key icon is drawn after every piece
            // except the last one of each part, and one button icon is drawn after each part while
            // any remain. Example: "Press [ now" draws "Press ", key 0, then " now". The segments
            // advance offset through ref.
            int nextKey = 0;
            int nextButton = 0;
            int offset = 0;

            foreach (string part in s.Split(buttonChar))
            {
                int keysEnd = nextKey + part.Split(keyOpenChar).Length - 1;
                foreach (String piece in part.Split(keyOpenChar))
                {
                    DrawString(batch, opt, piece, position + new Vector2(offset, 0), color.Value, shadow.Value, shadowColor.Value, border.Value, borderColor.Value);
                    offset += (int)font[opt].GetFont().MeasureString(piece).X;
                    if (nextKey < keysEnd)
                    {
                        keys[nextKey++].Draw(batch, position, ref offset);
                    }
                }
                if (nextButton < buttons.Count)
                {
                    buttons[nextButton++].Draw(batch, position, ref offset);
                }
            }
        }

        /// <summary>
        /// Base for inline icons: Width is the horizontal space reserved when measuring, and Draw
        /// advances the shared offset by about that much.
        /// </summary>
        private abstract class TextSegment<T>
        {
            protected T name;
            private int width;
            public int Width { get { return width; } protected set { width = value; } }


            /// <summary>
            /// The base version draws nothing and leaves the offset unchanged.
            /// </summary>
            public virtual void Draw(SpriteBatch batch, Vector2 position, ref int stringOffset)
            {

            }
        }

        /// <summary>
        /// The name is kept as text and converted by Input.Mouse.ParseButton each time the icon is
        /// drawn. The icon takes up one icon width.
        /// </summary>
        private class MouseIconSegment : TextSegment<string>
        {
            public MouseIconSegment(string name)
            {
                this.name = name;
                Width = Input.Icons.IconWidth;
            }
            public override void Draw(SpriteBatch batch, Vector2 position, ref int stringOffset)
            {
                SpriteBatchExtensions.DrawTexture(batch, Input.Icons.GetMouseIcon(Input.Mouse.ParseButton(name)), position + new Vector2(stringOffset, 0), SpriteEffects.None, null, null, 1f, 0f);
                stringOffset += Width;
            }
        }

        /// <summary>
        /// Draws a key as a left cap, a middle part stretched horizontally by scale with the name
        /// in black on top, and a right cap. The stringOffset field is the name's inset within the
        /// middle part.
        /// </summary>
        private class KeyIconSegment : TextSegment<string>
        {
            private TextRenderer.TextStyle fontName;
            private float scale;
            private int stringOffset;

            public KeyIconSegment(string name, TextRenderer.TextStyle fontName)
            {
                this.name = name;
                this.fontName = fontName;
                // Width first holds the name's text width, and scale is that width divided by
                // IconWidth. Below half an icon, scale is raised to half, plus one pixel's worth
                // when the text width is even, and the inset centers the name. Example: IconWidth
                // 16 and text width 4 give scale 0.5625, inset 3, and a final Width of
                // round(16*1.5625)=25.
                Width = (int)font[fontName].GetFont().MeasureString(name).X;
                scale = (float)Width / Input.Icons.IconWidth;
                stringOffset = 0;
                if (scale < 0.5f)
                {
                    stringOffset = (Width % 2 == 0) ? 1 : 0;
                    scale = 0.5f + (float)stringOffset / Input.Icons.IconWidth;
                    stringOffset += (int)((Input.Icons.IconWidth / 2f - Width) / 2);
                }
                // The final Width counts two half-icon caps plus the stretched middle part.
                Width = (int)Math.Round(Input.Icons.IconWidth * (scale + 1));
            }

            /// <summary>
            /// The parameter hides the field of the same name: the parameter is the running offset
            /// and this.stringOffset is the name's inset.
            /// </summary>
            public override void Draw(SpriteBatch batch, Vector2 position, ref int stringOffset)
            {
                position.X -= 16;
                // The left cap starts half an icon before the running offset; the offset then
                // moves half an icon so the middle part starts where the cap ends.
                SpriteBatchExtensions.DrawTexture(batch, Input.Icons.PointerIcon, position + new Vector2(stringOffset - Input.Icons.IconWidth / 2, 0), SpriteEffects.None, null, null, 1f, 0f);
                stringOffset += Input.Icons.IconWidth / 2;

                batch.Draw(Input.Icons.ClickIcon, position + new Vector2(stringOffset, 0), null, Color.White, 0, Vector2.Zero, new Vector2(scale, 1), SpriteEffects.None, 0);
                batch.DrawString(font[fontName].GetFont(), name, position + new Vector2(stringOffset + this.stringOffset, -1), Color.Black, 0, Vector2.Zero, Vector2.One, SpriteEffects.None, 1f);
                stringOffset += (int)Math.Round(scale * Input.Icons.IconWidth);

                SpriteBatchExtensions.DrawTexture(batch, Input.Icons.ScrollIcon, position + new Vector2(stringOffset, 0), SpriteEffects.None, null, null, 1f, 0f);
                stringOffset += Input.Icons.IconWidth / 2;
            }
        }

        private class ButtonIconSegment : TextSegment<GamepadButton>
        {
            public ButtonIconSegment(string name)
            {
                // If the name is not a GamepadButton member, TryParse leaves name at the enum's
                // default value.
                Enum.TryParse(name, out this.name);
                Width = Input.Icons.IconWidth;
            }

            public override void Draw(SpriteBatch batch, Vector2 position, ref int stringOffset)
            {
                SpriteBatchExtensions.DrawTexture(batch, Input.Icons.GetButtonIcon(name), position + new Vector2(stringOffset, 0), SpriteEffects.None, null, null, 1f, 0f);
                stringOffset += Width;
            }
        }
    }
}
