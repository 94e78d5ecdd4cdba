/*
 * Menu rows. MenuItem stores an option id, a label and an optional action that Select runs.
 * DrawItem draws the cursor and the label, after letting the virtual Render draw extra content or
 * change the label. ToggleMenuItem shows Yes or No, LabelMenuItem draws a centred heading, and
 * OptionMenuItem shows one choice from a fixed list that Advance and Retreat cycle through.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    internal class MenuItem
    {
        public const int Height = 37;

        public MenuItem(MenuOption option, string label, Action action = null)
        {
            SetOption(option);
            text = label;
            onPress = action;
        }

        public bool HasAction
        {
            get { return onPress != null; }
        }

        public MenuOption Option
        {
            get { return option; }
        }
        private void SetOption(MenuOption value)
        {
            option = value;
        }

        public void SetVisible(bool visible)
        {
            SetHidden(!visible);
        }

        public bool Hidden
        {
            get { return hidden; }
        }
        private void SetHidden(bool value)
        {
            hidden = value;
        }

        public virtual void Select()
        {
            if (onPress != null)
            {
                onPress();
            }
        }

        public virtual void AdjustRight()
        {

        }

        public virtual void AdjustLeft()
        {

        }

        /// <summary>
        /// Hook for subclasses: it may draw a value and may rewrite the label. DrawItem ignores the
        /// returned bool.
        /// </summary>
        public virtual bool Render(ref string label, int y, bool isSelected, SpriteBatch spriteBatch)
        {
            return false;
        }

        public void DrawItem(SpriteBatch spriteBatch, Texture2D cursor, int y, bool isSelected)
        {
            // A local copy is passed by ref, so a Render that clears it blanks only this draw and
            // leaves the stored label intact.
            string text = this.text;
            Render(ref text, y, isSelected, spriteBatch);
            if (cursor != null && isSelected)
            {
                // The cursor sits 11 pixels left of where the text starts and is centred on the
                // font's line height. For example, with line height 37 and cursor height 20, its
                // top is y + 18 - 10 = y + 8 using integer division.
                SpriteBatchExtensions.DrawTexture(spriteBatch, cursor, new Vector2(MenuManager.StartPosition.X - cursor.Width - 11, y + Fonts.GetLineHeight(EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, isSelected)) / 2 - cursor.Height / 2));
            }
            // A row without an action first gets an accent-coloured copy in the selected font. The
            // normal draw below always follows at the same position.
            if (!HasAction)
            {
                Fonts.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, true), text, new Vector2(MenuManager.StartPosition.X, y), Game.Alignment.TopLeft, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.CurrentEpisode), null, null, null, null, 0);
            }
            Fonts.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, isSelected), text, new Vector2(MenuManager.StartPosition.X, y), Game.Alignment.TopLeft, null, null, null, null, null, 0);
        }

        protected Action onPress;

        private MenuOption option;

        private string text;

        private bool hidden;
    }

    internal class ToggleMenuItem : MenuItem
    {
        /// <summary>
        /// The label is empty, so only the Yes or No text from Render shows.
        /// </summary>
        public ToggleMenuItem(MenuOption option, Action action = null, bool initial = false) : base(option, "", action)
        {
            SetIsOn(initial);
        }

        public override bool Render(ref string label, int y, bool isSelected, SpriteBatch spriteBatch)
        {
            Fonts.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, isSelected), IsOn() ? "Yes" : "No", new Vector2(MenuManager.StartPosition.X, y), Game.Alignment.TopLeft, null, null, null, null, null, 0);
            return true;
        }

        public void SetOn(bool value)
        {
            SetIsOn(value);
        }
        public bool IsOn()
        {
            return on;
        }
        private void SetIsOn(bool value)
        {
            on = value;
        }

        public override void Select()
        {
            base.Select();
        }

        /// <summary>
        /// Only left toggles. AdjustRight stays the empty base method, and Select runs the action
        /// without toggling.
        /// </summary>
        public override void AdjustLeft()
        {
            Toggle();
        }

        public void Toggle()
        {
            SetIsOn(!IsOn());
        }

        private bool on;
    }
}

namespace Game
{
    using App.Menus;

    internal class LabelMenuItem : MenuItem
    {
        public LabelMenuItem(string label) : base(MenuOption.None, label)
        {
        }

        public override bool Render(ref string label, int y, bool isSelected, SpriteBatch spriteBatch)
        {
            Fonts.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, true), label, new Vector2(DisplayWindow.Center, y), Game.Alignment.TopCenter, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.CurrentEpisode), null, null, null, null);
            // Clearing the ref label makes DrawItem's own text draws empty, so the heading shows
            // once, centred.
            label = "";
            return false;
        }
    }
    internal class OptionMenuItem : MenuItem
    {
        /// <summary>
        /// choices must not be empty, because Render and SelectedItem index into it; the first
        /// choice is selected at the start.
        /// </summary>
        public OptionMenuItem(MenuOption option, string label, string[] choices, Action action = null) : base(option, label, action)
        {
            items = choices;
        }

        public override void Select()
        {
            base.Select();
        }

        public override void AdjustLeft()
        {
            // Left steps back. There is no AdjustRight override, so right does nothing at item
            // level.
            Retreat();
        }

        public override bool Render(ref string label, int y, bool isSelected, SpriteBatch spriteBatch)
        {
            // With a label, the choice is drawn 110 pixels to the right after a space. With an
            // empty label, it takes the label's place.
            Fonts.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, isSelected), (label == "" ? "" : " ") + items[itemNum], new Vector2(MenuManager.StartPosition.X + (label == "" ? 0 : 110), y), Game.Alignment.TopLeft, null, null, null, null, null);
            return true;
        }

        public int SelectedIndex
        {
            get { return itemNum; }
        }

        public string SelectedItem
        {
            get { return items[itemNum]; }
        }

        public void SelectItem(string item)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // The first match wins; text not in the list leaves the selection unchanged.
                if (items[i] == item)
                {
                    itemNum = i;
                    return;
                }
            }
        }

        public void Advance()
        {
            // Wraps around: with three choices, index 2 advances to 0, and Retreat takes 0 back to
            // 2.
            if (itemNum < items.Length - 1)
            {
                itemNum++;
                return;
            }
            itemNum = 0;
        }

        public void Retreat()
        {
            if (itemNum > 0)
            {
                itemNum--;
                return;
            }
            itemNum = items.Length - 1;
        }

        private string[] items;

        private int itemNum;
    }
}
