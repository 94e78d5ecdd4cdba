using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
	using App.Menus;

    internal class MapCell
    {
        public MapCell(Point location, Percentage progress, Point target)
        {
            SetLocation(location);
            SetProgress(progress);
            SetTarget(target);
        }

        public Point Location()
        {
            return location;
        }
        private void SetLocation(Point value)
        {
            location = value;
        }
        public Percentage Progress()
        {
            return progress;
        }
        private void SetProgress(Percentage value)
        {
            progress = value;
        }
        public Point Target()
        {
            return target;
        }
        private void SetTarget(Point value)
        {
            target = value;
        }


        private Point location;
        private Percentage progress;
        private Point target;
    }

    internal class AnimatedBlock : Sprite
    {
        public AnimatedBlock(int column, int row, AnimatedSprite source, int id, int frames) : base(column, row)
        {
            textures = new AnimatedSprite(source, id, frames, 0.33f);
            textures.SetFrame(column + row);
        }

        public override void Reset()
        {
            textures.Advance();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textures.GetCurrentFrame());
        }

        protected AnimatedSprite textures;
    }

    internal class TexturedSprite : Sprite
    {
        public TexturedSprite(int column, int row, Texture2D texture, bool hidden = false)
            : base(column, row)
        {
            textureBack = texture;
            SetHidden(hidden);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textureBack);
        }
        
        protected Texture2D textureBack;
    }

    internal abstract class Sprite
    {
        public const int Width = 64;

        public const int Height = 128;

        public const int BigOffset = 26;

        public Sprite(int column, int row)
        {
            position = new Vector2(column * Width, row * Height);
        }

        public virtual void Reset() { }

        public virtual void Tick() { }

        protected void DrawTexture(SpriteBatch spriteBatch, Texture2D texture, int offsetX = 0, int offsetY = 0)
        {
            if (texture != null)
            {
                SpriteBatchExtensions.DrawTexture(spriteBatch, texture, position + new Vector2(0 - offsetX, -80 - offsetY));
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {

        }

        public bool IsHidden()
        {
            return hidden;
        }
        protected void SetHidden(bool value)
        {
            hidden = value;
        }
        
        public bool IsBroken()
        {
            return broken;
        }
        protected void SetBroken(bool value)
        {
            broken = value;
        }

        protected Vector2 position;

        private bool hidden;

        private bool broken;

    }
}

namespace App.Menus
{
    using Game;

    internal class OverlaySprite : TexturedSprite
    {
        public static readonly int FrontHeight = 14;

        public OverlaySprite(int column, int row, Texture2D back, Texture2D front)
            : base(column, row, back, false)
        {
            textureFront = front;
        }

        public virtual void DrawFront(SpriteBatch spriteBatch)
        {
            if (overdraw && textureBack != null)
                SpriteBatchExtensions.DrawTextureRegion(spriteBatch, textureBack, new Rectangle(0, textureBack.Height - FrontHeight, Width, FrontHeight), position + new Vector2(0, -80 - BigOffset));
            DrawTexture(spriteBatch, textureFront);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textureBack, 0, BigOffset);
        }

        protected Texture2D textureFront;

        protected bool overdraw;
    }

    internal class OverdrawSprite : OverlaySprite
    {
        public OverdrawSprite(int column, int row, Texture2D back, Texture2D front) : base(column, row, back, front)
        {
        }

        public OverdrawSprite(int column, int row, Texture2D back) : base(column, row, back, null)
        {
            overdraw = true;
        }
    }

    internal class SolidSprite : OverlaySprite
    {
        protected Rectangle hitbox;

        public Rectangle Bounds()
        {
            return new Rectangle((position.ToPoint() + hitbox.Location), hitbox.Size);
        }
        
        public SolidSprite(int column, int row, Rectangle area, Texture2D back, Texture2D front) : base(column, row, back, front)
        {
            hitbox = area;
        }

        protected void ResetHitbox()
        {
            hitbox = new Rectangle(-99999, -99999, 0, 0);
        }
    }
}

namespace App.Menus
{
    using Game;
    using System;

    internal class PushDoor : OverdrawSprite
    {
        public PushDoor(int column, int row, int targetX, int targetY, Texture2D idle, Texture2D pushed) : base(column, row, idle)
        {
            SetPushPoint(new Point(targetX, targetY));
            defaultTexture = idle;
            pushedTexture = pushed;
        }

        public override void Reset()
        {
            if (released)
            {
                textureBack = defaultTexture;
                SetDoorOpened(true);
            }
            if (IsPushed())
            {
                released = true;
            }
        }

        public override void Tick()
        {
            if (!IsPushed())
            {
                textureBack = pushedTexture;
                SetDoorOpened(true);
            }
            released = false;
        }

        private bool IsPushed()
        {
            return textureBack == pushedTexture;
        }

        public Point PushPoint()
        {
            return pushPoint;
        }
        private void SetPushPoint(Point value)
        {
            pushPoint = value;
        }
        public bool DoorOpened()
        {
            bool opened = openedDoor;
            openedDoor = false;
            return opened;
        }
        protected void SetDoorOpened(bool open)
        {
            openedDoor = open;
        }

        private Texture2D defaultTexture;
        private Texture2D pushedTexture;

        private Point pushPoint;

        private bool openedDoor;

        private bool released;
    }

    internal class TimedDoor : SolidSprite
    {
        public TimedDoor(int column, int row, Texture2D closed, Texture2D halfOpen, Texture2D open, Texture2D front) : base(column, row, new Rectangle(24, 0, 32, 128), closed, front)
        {
            halfOpenTexture = halfOpen;
            openTexture = open;
            timerOpen = new IntervalTimer(4, (Action)(() =>
            {
                if (textureBack != openTexture)
                {
                    textureBack = openTexture;
                }
                else
                {
                    timerOpen.Stop();
                    ResetHitbox();
                }
            }));
            timerOpen.Stop();
        }

        public override void Reset()
        {
            timerOpen.Update();
        }

        public override void Tick()
        {
            if (!IsOpening())
            {
                textureBack = halfOpenTexture;
                timerOpen.Start();
            }
        }

        private bool IsOpening()
        {
            return timerOpen.IsRunning() || hitbox.Width == 0;
        }

        private IntervalTimer timerOpen;

        private Texture2D halfOpenTexture;

        private Texture2D openTexture;
    }

    internal class BreakableBlock : TexturedSprite
    {
        public BreakableBlock(int column, int row, Texture2D texture, Texture2D broken)
            : base(column, row, texture)
        {
            brokenTexture = broken;
            timerBreak = new IntervalTimer(6, (Action)(() =>
            {
                if (textureBack != brokenTexture)
                {
                    textureBack = brokenTexture;
                    return;
                }
                timerBreak.Stop();
                SetBroken(true);
                textureBack = null;
            }));
            timerBreak.Stop();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textureBack, 0, BigOffset);
        }

        public override void Reset()
        {
            timerBreak.Update();
        }

        public override void Tick()
        {
            if (IsBroken() == false && !timerBreak.IsRunning())
                timerBreak.Start();
        }

        private Texture2D brokenTexture;

        private IntervalTimer timerBreak;
    }

    internal class ExtendingPlatform : TexturedSprite
    {
        public ExtendingPlatform(int column, int row, Texture2D outside, Texture2D middle, Texture2D inside, bool? extended) : base(column, row, inside)
        {
            outTexture = outside;
            midTexture = middle;
            inTexture = inside;
            timerExtend = new IntervalTimer(3, (Action)(() =>
            {
                textureBack = outTexture;
                timerExtend.Stop();
                SetBroken(false);
            }));
            timerExtend.Stop();
            timerRetract = new IntervalTimer(3, (Action)(() =>
            {
                textureBack = inTexture;
                timerRetract.Stop();
                SetBroken(true);
            }));
            timerRetract.Stop();
            if (extended == true)
            {
                textureBack = outside;
                return;
            }
            if (extended == false)
            {
                SetBroken(true);
                return;
            }
            timerAutomatic = new IntervalTimer(Program.FPS * 3, (Action)(() => Tick()));
            textureBack = outside;
        }

        public override void Reset()
        {
            timerExtend.Update();
            timerRetract.Update();
            timerAutomatic?.Update();
        }

        public override void Tick()
        {
            if (IsBroken() && !timerExtend.IsRunning())
            {
                timerExtend.Start();
            }
            else if (!timerExtend.IsRunning() && !timerRetract.IsRunning())
            {
                timerRetract.Start();
            }
            textureBack = midTexture;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textureBack, 0, BigOffset);
        }

        private Texture2D outTexture;

        private Texture2D midTexture;

        private Texture2D inTexture;

        private IntervalTimer timerExtend;

        private IntervalTimer timerRetract;

        private IntervalTimer timerAutomatic;
    }

    internal class StaticBlock : TexturedSprite
    {
        public StaticBlock(int column, int row, Texture2D texture) : base(column, row, texture, false)
        {
        }
    }

    internal class PullLever : TexturedSprite
    {
        private bool IsPulled()
        {
            return textureBack == pulledTexture;
        }

        public Point PullPoint()
        {
            return pullPoint;
        }
        private void SetPullPoint(Point value)
        {
            pullPoint = value;
        }
        public int PullCount()
        {
            return pullCount;
        }
        private void SetPullCount(int value)
        {
            pullCount = value;
        }
        public bool DoorOpened()
        {
            bool opened = openedDoor;
            openedDoor = false;
            return opened;
        }
        protected void SetDoorOpened(bool open)
        {
            openedDoor = open;
        }

        public PullLever(int column, int row, int targetX, int targetY, Texture2D idle, Texture2D pulled, int count) : base(column, row, idle)
        {
            SetPullCount(count);
            SetPullPoint(new Point(targetX, targetY));
            pulledTexture = pulled;
        }

        public override void Tick()
        {
            if (Input2.WasPressed(PlayerAction.Action) && IsPulled() == false)
            {
                textureBack = pulledTexture;
                SetDoorOpened(true);
            }
        }

        private Texture2D pulledTexture;

        private Point pullPoint;

        private int pullCount;

        protected bool openedDoor;
    }

    internal class PullLeverWithBackground : PullLever
    {
        public PullLeverWithBackground(int column, int row, int targetX, int targetY, Texture2D idle, Texture2D pulled, Texture2D backdrop, int count) : base(column, row, targetX, targetY, idle, pulled, count)
        {
            background = backdrop;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, background);
            DrawTexture(spriteBatch, textureBack, 32, 0);
        }

        private Texture2D background;
    }

    internal class AutoPullLever : PullLever
    {
        public AutoPullLever(int column, int row, Texture2D texture) : base(column, row, 0, 0, texture, texture, 1)
        {
        }

        public override void Tick()
        {
            if (openedDoor == false && Input2.WasPressed(PlayerAction.Action))
            {
                SetDoorOpened(true);
            }
        }
    }

    internal class SlidingSpike : SolidSprite
    {
        public SlidingSpike(int column, int row, Texture2D back, Texture2D front) : base(column, row, new Rectangle(Width / 4, 0, 71, 128), back, front)
        {
            atBottom = row == 3;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (atBottom)
            {
                DrawTexture(spriteBatch, textureBack, 0, -102);
            }
            base.Draw(spriteBatch);
        }

        private bool atBottom;
    }

    internal class StaticHazard : SolidSprite
    {
        public StaticHazard(int column, int row, Texture2D back, Texture2D front) : base(column, row, new Rectangle(Width / 4, 0, 65, 32), back, front)
        {
        }
    }
}

namespace Game
{
    internal class FadingImage
    {
        public FadingImage(Texture2D image, int episode)
        {
            texture = image;
            id = episode;
        }

        public void UpdateFade()
        {
            if (id == (int)EpisodeTheme.CurrentEpisode)
            {
                fade = Math.Min(fade + 0.2f, 1);
            }
            else
            {
                fade = Math.Max(fade - 0.2f, 0);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            SpriteBatchExtensions.DrawTexture(spriteBatch, texture, null, SpriteEffects.None, null, Color.White * fade, 1f, 0f);
        }

        private Texture2D texture;

        private float fade;

        private int id;
    }
}

namespace Game
{
    internal abstract class BaseMenuItem : MenuScreen
    {
        public BaseMenuItem(MainGame game) : base(game)
        {
        }
    }

    internal class MenuItem
    {
        public const int Height = 37;

        public MenuItem(MenuOption option, string label, Action action = null)
        {
            SetAlignment(option);
            text = label;
            onPress = action;
        }

        public bool HasAction
        {
            get { return onPress != null; }
        }

        public MenuOption Alignment
        {
            get { return alignment; }
        }
        private void SetAlignment(MenuOption value)
        {
            alignment = value;
        }

        public void SetInverted(bool inverted)
        {
            SetSelected(!inverted);
        }

        public bool Selected
        {
            get { return selected; }
        }
        private void SetSelected(bool value)
        {
            selected = value;
        }

        public virtual void Select()
        {
            if (onPress != null)
            {
                onPress();
            }
        }

        public virtual void Deselect()
        {

        }

        public virtual void Alternate()
        {

        }

        public virtual bool Render(ref string label, int y, bool isSelected, SpriteBatch spriteBatch)
        {
            return false;
        }

        public void DrawItem(SpriteBatch spriteBatch, Texture2D cursor, int y, bool isSelected)
        {
            string text = this.text;
            Render(ref text, y, isSelected, spriteBatch);
            if (cursor != null && isSelected)
            {
                SpriteBatchExtensions.DrawTexture(spriteBatch, cursor, new Vector2(MenuManager.StartPosition.X - cursor.Width - 11, y + TextRenderer2.GetLineHeight(EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, isSelected)) / 2 - cursor.Height / 2));
            }
            if (!HasAction)
            {
                TextRenderer2.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, true), text, new Vector2(MenuManager.StartPosition.X, y), Game.Alignment.TopLeft, new Color?(EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.CurrentEpisode)), null, null, null, null, 0);
            }
            TextRenderer2.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, isSelected), text, new Vector2(MenuManager.StartPosition.X, y), Game.Alignment.TopLeft, null, null, null, null, null, 0);
        }

        protected Action onPress;

        private MenuOption alignment;

        private string text;

        private bool selected;
    }

    internal class ToggleMenuItem : MenuItem
    {
        public ToggleMenuItem(MenuOption option, Action action = null, bool initial = false) : base(option, "", action)
        {
            SetIsOn(initial);
        }

        public override bool Render(ref string label, int y, bool isSelected, SpriteBatch spriteBatch)
        {
            TextRenderer2.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, isSelected), IsOn() ? "Yes" : "No", new Vector2(MenuManager.StartPosition.X, y), Game.Alignment.TopLeft, null, null, null, null, null, 0);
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

        public override void Alternate()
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
            TextRenderer2.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, true), label, new Vector2(DisplayWindow.Center, y), Game.Alignment.TopCenter, new Color?(EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.CurrentEpisode)), null, null, null, null);
            label = "";
            return false;
        }
    }
    internal class OptionMenuItem : MenuItem
    {
        public OptionMenuItem(MenuOption option, string label, string[] choices, Action action = null) : base(option, label, action)
        {
            items = choices;
        }

        public override void Select()
        {
            base.Select();
        }

        public override void Alternate()
        {
            Retreat();
        }

        public override bool Render(ref string label, int y, bool isSelected, SpriteBatch spriteBatch)
        {
            TextRenderer2.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, isSelected), (label == "" ? "" : " ") + items[itemNum], new Vector2(MenuManager.StartPosition.X + (label == "" ? 0 : 110), y), Game.Alignment.TopLeft, null, null, null, null, null);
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
                if (items[i] == item)
                {
                    itemNum = i;
                    return;
                }
            }
        }

        public void Advance()
        {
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
