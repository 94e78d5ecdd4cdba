/*
 * Tile objects for a room: layered sprites drawn in a back pass and a front pass, solid sprites
 * with a hitbox, and interactive tiles (plates, doors, breakable blocks, platforms, levers).
 * Activate starts a state change. Update advances IntervalTimers whose callbacks step through
 * textures and end by stopping their own timer. Plates and levers raise a door flag that
 * DoorOpened returns once and then clears, so a caller polling it every frame sees each raise
 * once. Solid sprites report Bounds, which is their hitbox moved by the sprite position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace App.Menus
{
    using Game;

    /// <summary>
    /// Sprite drawn in two calls. Draw paints the back texture shifted by BigOffset. DrawFront
    /// paints the front texture, and when overdraw is set it first repaints the bottom strip of the
    /// back texture.
    /// </summary>
    internal class OverlaySprite : TexturedSprite
    {
        /// <summary>
        /// Height of the bottom strip of the back texture that DrawFront repaints for overdraw
        /// sprites.
        /// </summary>
        public static readonly int FrontHeight = 14;

        public OverlaySprite(int column, int row, Texture2D back, Texture2D front)
            : base(column, row, back, false)
        {
            textureFront = front;
        }

        public virtual void DrawFront(SpriteBatch spriteBatch)
        {
            // The source is the bottom FrontHeight rows, Width wide: for a back texture 128 high
            // that is rows 114 to 127. The strip is placed at the sprite position plus the level
            // render origin, with BigOffset subtracted from Y.
            if (overdraw && textureBack != null)
                SpriteBatchExtensions.DrawTextureRegion(spriteBatch, textureBack, new Rectangle(0, textureBack.Height - FrontHeight, Width, FrontHeight), position + new Vector2(Level.RenderX, Level.RenderY - BigOffset));
            DrawTexture(spriteBatch, textureFront);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textureBack, 0, BigOffset);
        }

        protected Texture2D textureFront;

        /// <summary>
        /// Set only by OverdrawSprite's single-texture constructor.
        /// </summary>
        protected bool overdraw;
    }

    /// <summary>
    /// With a front texture it behaves like OverlaySprite. The single-texture constructor leaves
    /// the front null and turns on overdraw, so DrawFront repaints part of the back texture.
    /// </summary>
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
        /// <summary>
        /// Offset from the sprite position; Bounds adds the position to get the absolute rectangle.
        /// </summary>
        protected Rectangle hitbox;

        public Rectangle Bounds()
        {
            // Vector2.ToPoint truncates the fractions. For example, position (64.7, 256) with
            // hitbox (24, 0, 32, 128) gives (88, 256, 32, 128).
            return new Rectangle((position.ToPoint() + hitbox.Location), hitbox.Size);
        }
        
        public SolidSprite(int column, int row, Rectangle area, Texture2D back, Texture2D front) : base(column, row, back, front)
        {
            hitbox = area;
        }

        protected void ResetHitbox()
        {
            // Makes the hitbox empty and moves it far from any tile. TimedDoor reads the resulting
            // zero width as meaning the door is already open.
            hitbox = new Rectangle(-99999, -99999, 0, 0);
        }
    }
}

namespace App.Menus
{
    using Game;

    /// <summary>
    /// Plate that switches to the pushed texture when Activate is called and back to idle once
    /// Activate stops being called, raising the door flag on the switches. PushPoint returns the
    /// target coordinates given to the constructor.
    /// </summary>
    internal class PressurePlate : OverdrawSprite
    {
        public PressurePlate(int column, int row, int targetX, int targetY, Texture2D idle, Texture2D pushed) : base(column, row, idle)
        {
            SetPushPoint(new Point(targetX, targetY));
            defaultTexture = idle;
            pushedTexture = pushed;
        }

        public override void Update()
        {
            // Every Update that finds the plate pushed sets released, and every Activate clears
            // it. So released is still set here only when no Activate ran since the previous
            // Update. Because released is not cleared here, later Updates keep restoring idle and
            // raising the flag until Activate runs again.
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

        public override void Activate()
        {
            // Only the first Activate of a push changes the texture and raises the flag. Repeated
            // calls while pushed only clear released.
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
        /// <summary>
        /// Read-and-clear: returns true once after each SetDoorOpened(true), then false until the
        /// flag is raised again.
        /// </summary>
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

    /// <summary>
    /// Solid door with a hitbox at offset (24, 0), 32 wide and 128 high. Activate shows the
    /// half-open texture and starts the timer. The first tick shows the open texture, and the
    /// second tick stops the timer and removes the hitbox, so the sequence is closed, half-open,
    /// open and passable.
    /// </summary>
    internal class TimedDoor : SolidSprite
    {
        public TimedDoor(int column, int row, Texture2D closed, Texture2D halfOpen, Texture2D open, Texture2D front) : base(column, row, new Rectangle(24, 0, 32, 128), closed, front)
        {
            halfOpenTexture = halfOpen;
            openTexture = open;
            timerOpen = new IntervalTimer(4, () =>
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
            });
            // Stopped right after creation so the door stays closed until Activate starts the
            // timer.
            timerOpen.Stop();
        }

        public override void Update()
        {
            timerOpen.Update();
        }

        public override void Activate()
        {
            if (!IsOpening())
            {
                textureBack = halfOpenTexture;
                timerOpen.Start();
            }
        }

        private bool IsOpening()
        {
            // A running timer blocks a restart partway through opening. A zero width means
            // ResetHitbox already ran, so an open door is never started again.
            return timerOpen.IsRunning() || hitbox.Width == 0;
        }

        private IntervalTimer timerOpen;

        private Texture2D halfOpenTexture;

        private Texture2D openTexture;
    }

    /// <summary>
    /// Once activated, the block shows the broken texture on the first timer tick. On the second
    /// tick it stops the timer, marks itself broken through the base class and drops its texture.
    /// </summary>
    internal class BreakableBlock : TexturedSprite
    {
        public BreakableBlock(int column, int row, Texture2D texture, Texture2D broken)
            : base(column, row, texture)
        {
            brokenTexture = broken;
            timerBreak = new IntervalTimer(6, () =>
            {
                if (textureBack != brokenTexture)
                {
                    textureBack = brokenTexture;
                    return;
                }
                timerBreak.Stop();
                SetBroken(true);
                textureBack = null;
            });
            timerBreak.Stop();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textureBack, 0, BigOffset);
        }

        public override void Update()
        {
            timerBreak.Update();
        }

        public override void Activate()
        {
            // Ignored once broken and while the break is under way, so repeated activation cannot
            // restart the sequence.
            if (IsBroken() == false && !timerBreak.IsRunning())
                timerBreak.Start();
        }

        private Texture2D brokenTexture;

        private IntervalTimer timerBreak;
    }

    /// <summary>
    /// Platform that uses the base class broken flag to mean retracted. Activate shows the middle
    /// texture at once and starts one timer. That timer's single tick sets the out or in texture,
    /// clears or sets broken, and stops the timer.
    /// </summary>
    internal class ExtendingPlatform : TexturedSprite
    {
        /// <summary>
        /// extended true starts the platform out. false starts it in, using the inside texture the
        /// base holds, and marked broken. null starts it out and adds timerAutomatic, with interval
        /// Program.FPS * 3, which keeps calling Activate so the platform toggles on its own.
        /// </summary>
        public ExtendingPlatform(int column, int row, Texture2D outside, Texture2D middle, Texture2D inside, bool? extended) : base(column, row, inside)
        {
            outTexture = outside;
            midTexture = middle;
            inTexture = inside;
            timerExtend = new IntervalTimer(3, () =>
            {
                textureBack = outTexture;
                timerExtend.Stop();
                SetBroken(false);
            });
            timerExtend.Stop();
            timerRetract = new IntervalTimer(3, () =>
            {
                textureBack = inTexture;
                timerRetract.Stop();
                SetBroken(true);
            });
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
            timerAutomatic = new IntervalTimer(Program.FPS * 3, () => Activate());
            textureBack = outside;
        }

        public override void Update()
        {
            timerExtend.Update();
            timerRetract.Update();
            // timerAutomatic exists only when extended was null, hence the null-conditional call.
            timerAutomatic?.Update();
        }

        public override void Activate()
        {
            // A retracted platform extends, and an extended one retracts, unless a timer is
            // already running. A retracted platform whose extend timer is running fails both tests
            // and starts nothing.
            if (IsBroken() && !timerExtend.IsRunning())
            {
                timerExtend.Start();
            }
            else if (!timerExtend.IsRunning() && !timerRetract.IsRunning())
            {
                timerRetract.Start();
            }
            // Set on every call, even when no timer starts; the callback of the running timer
            // later replaces it.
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

    internal class Gap : TexturedSprite
    {
        public Gap(int column, int row, Texture2D texture) : base(column, row, texture, false)
        {
        }
    }

    /// <summary>
    /// Lever that switches once to the pulled texture when Action was pressed during Activate, and
    /// raises the door flag. Nothing in this class switches it back. PullPoint and PullCount return
    /// the constructor's target and count.
    /// </summary>
    internal class PullLever : TexturedSprite
    {
        private bool IsPulled()
        {
            // The pulled state is the texture itself, so a lever built with the same idle and
            // pulled texture counts as pulled from the start.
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

        public override void Activate()
        {
            // Activate does nothing without the Action press, and a lever that is already pulled
            // ignores further presses.
            if (Input.WasPressed(PlayerAction.Action) && IsPulled() == false)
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
            // The backdrop is drawn first, then the lever at offset (32, 0) on top of it.
            DrawTexture(spriteBatch, textureBack, 32, 0);
        }

        private Texture2D background;
    }

    /// <summary>
    /// Idle and pulled are the same texture, so IsPulled is always true and the base Activate would
    /// never fire. This override raises the flag on each Action press while the flag is clear, so
    /// the switch can fire again after DoorOpened has read it.
    /// </summary>
    internal class ElevatorSwitch : PullLever
    {
        public ElevatorSwitch(int column, int row, Texture2D texture) : base(column, row, 0, 0, texture, texture, 1)
        {
        }

        public override void Activate()
        {
            if (openedDoor == false && Input.WasPressed(PlayerAction.Action))
            {
                SetDoorOpened(true);
            }
        }
    }

    internal class Wall : SolidSprite
    {
        /// <summary>
        /// Width appears in the constructor initializer, so it is a static member of the base. The
        /// hitbox starts a quarter of Width in and is 71 wide and 128 high. Walls on row 3 get an
        /// extra copy of the back texture in Draw.
        /// </summary>
        public Wall(int column, int row, Texture2D back, Texture2D front) : base(column, row, new Rectangle(Width / 4, 0, 71, 128), back, front)
        {
            atBottom = row == 3;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (atBottom)
            {
                // Drawn before base.Draw, so where the two copies overlap, the regular copy at
                // BigOffset lands on top.
                DrawTexture(spriteBatch, textureBack, 0, -102);
            }
            base.Draw(spriteBatch);
        }

        private bool atBottom;
    }

    /// <summary>
    /// Like Wall but with a hitbox 65 wide and 32 high, and no extra copy for row 3.
    /// </summary>
    internal class HalfWall : SolidSprite
    {
        public HalfWall(int column, int row, Texture2D back, Texture2D front) : base(column, row, new Rectangle(Width / 4, 0, 65, 32), back, front)
        {
        }
    }
}
