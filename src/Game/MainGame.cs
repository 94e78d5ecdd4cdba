/*
 * Runs the game loop around a single current GameScreen, which Fade replaces whenever the game
 * moves between the menu, the level intro and the dungeon. LoadContent starts a background thread
 * (LoadRest) for shapes, shaders and help. While that thread runs, or while the current screen
 * reports IsLoading, Update and Draw show the loading screen. Otherwise they drive the screen
 * itself. Each frame the screen is drawn as a texture, scaled by the settings, centred when
 * fullscreen, and tinted by the black-screen fader while it brightens. The graphics manager and
 * the critical-error flag are static, so other classes can reach them without holding an instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;
using App.Menus;
using XMLData;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace Game
{
    /// <summary>
    /// The main class.
    /// </summary>
    public class MainGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Any code can set this through ReportCriticalError. The next Update then exits the game
        /// before doing anything else.
        /// </summary>
        private static bool criticalError;

        /// <summary>
        /// Static so that ShapeDrawer.InitializeShapes can get the graphics device through
        /// GetGraphicsManager.
        /// </summary>
        private static GraphicsDeviceManager graphics;
        public readonly MenuManager MenuSystem;
        public HelpDialog Help;

        private SpriteBatch spriteBatch;
        private ScreenFader blackScreen;
        private LoadingScreen loadingScreen;
        private GameScreen screen;
        private Thread backgroundThread;
        /// <summary>
        /// True from LoadContent until LoadRest finishes without an exception. The background
        /// thread writes it and the game loop reads it.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Gets the graphics device manager being used.
        /// </summary>
        public static GraphicsDeviceManager GetGraphicsManager()
        {
            return MainGame.graphics;
        }

        private static void SetGraphicsManager(GraphicsDeviceManager value)
        {
            MainGame.graphics = value;
        }

        public MainGame()
        {
            DisplayWindow.Attach(base.Window);

            SetGraphicsManager(new GraphicsDeviceManager(this));
            GetGraphicsManager().HardwareModeSwitch = false;

            // The frame time is changed only when FPS differs from 60, which is already the
            // framework's default step. For example, an FPS of 30 gives 1/30 s, about 33.3 ms.
            if (Program.FPS != 60)
            {
                base.TargetElapsedTime = TimeSpan.FromSeconds(1.0d / Program.FPS);
            }

            ContentLoader.Initialize(this);

            Input.Initialize();
            Fonts.ResetFonts();
            MenuSystem = new MenuManager(this);
        }

        protected override void Initialize()
        {
            // Bindings are reset before the settings load, and the display mode is applied after
            // loading. All of this happens before base.Initialize, which in the framework goes on
            // to call LoadContent.
            GameSettings.ResetBindings();
            GameSettings.Load();
            GameSettings.ApplyDisplayMode();
            
            base.Initialize();
        }

        /// <summary>
        /// Runs on the background thread. If anything throws, the exception is logged and isLoading
        /// stays true, so the loading screen keeps showing. On success, the fader restarts so the
        /// first real screen fades in.
        /// </summary>
        private void LoadRest()
        {
            try
            {
                ShapeDrawer.InitializeShapes();
                ShaderEffects.LoadShaders();
                Help = new HelpDialog();
                isLoading = false;
                blackScreen.Reset();
            }
            catch (Exception e)
            {
                ErrorLog.LogException(e, false);
            }
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(base.GraphicsDevice);
            blackScreen = new ScreenFader();
            loadingScreen = new LoadingScreen(this);
            loadingScreen.Initialize();
            Fonts.LoadFonts();
            // Marked as a background thread so it cannot keep the process alive on exit.
            backgroundThread = new Thread(LoadRest) { IsBackground = true };
            // Set before the thread starts, so LoadRest's later assignment of false cannot be
            // overwritten by this one.
            isLoading = true;
            backgroundThread.Start();
            MenuSystem.Initialize();
            // Must come after blackScreen is created, because Fade resets it.
            ShowMainMenu();
        }

        public static void ReportCriticalError()
        {
            criticalError = true;
        }

        protected override void UnloadContent()
        {
            // Unloads content only when a screen already exists, so the very first Fade skips the
            // unload.
            if (screen != null)
            {
                ContentLoader.UnloadContent(false);
            }
        }

        /// <summary>
        /// Unloads the old screen's content and disposes the screen before switching, then
        /// initializes the new one. The visible fade comes from resetting blackScreen, which Update
        /// brightens frame by frame. silenceMusic is only passed on to Input.Mouse.Reset.
        /// </summary>
        private void Fade(GameScreen newScreen, bool silenceMusic = false)
        {
            Input.Mouse.Reset(silenceMusic);
            blackScreen.Reset();
            UnloadContent();

            screen?.Dispose();
            screen = newScreen;
            newScreen.Initialize();
        }

        public void ShowBlackScreen()
        {
            blackScreen.Reset();
        }

        public void LoadLevel(int levelId)
        {
            Fade(new IntroScreen(this, levelId, false));
        }

        public void ShowLevel(int level)
        {
            Fade(new DungeonScreen(this, level));
        }

        public void ShowMainMenu()
        {
            Fade(new MenuGameScreen(this), true);
        }

        public void RestartLevel()
        {
            // Only valid while the current screen is a DungeonScreen. The floor index comes from
            // that screen. If skipping intros is on, the dungeon reloads directly; otherwise it
            // goes through an IntroScreen created with its flag set to true.
            if (GameSettings.IsSkipIntro())
            {
                ShowLevel((screen as DungeonScreen).GetFloorIndex());
                return;
            }

            Fade(new IntroScreen(this, (screen as DungeonScreen).GetFloorIndex(), true));
        }

        public void RestoreSavedGame()
        {
            (screen as DungeonScreen).ResetGame();
           
        }

        public void QuitGame()
        {
            base.Exit();
        }

        protected override void Update(GameTime gameTime)
        {
            if (criticalError)
            {
                base.Exit();
                return;
            }

            // Brightens on every frame, including while loading, so the fade keeps moving
            // whichever branch runs.
            blackScreen.Brighten();

            if (screen.IsLoading || isLoading)
            {
                loadingScreen.Update();
            }
            else
            {
                screen.Update();
                if (Input.IsFullscreenPressed())
                {
                    MenuSystem.ToggleFullscreen();
                }
            }

            // Input state is updated after the screen's Update on every frame, even while loading.
            Input.Update();

            // The mouse cursor is hidden while a gamepad is in use.
            base.IsMouseVisible = !Input.Gamepad.InUse && Input.Mouse.IsVisible();
        }

        protected override void Draw(GameTime gameTime)
        {
            // In fullscreen, the scaled game is centred on the system resolution. For example, a
            // 1920x1080 display with a scaled size of 1280x720 gives (320, 180). In a window it is
            // drawn at the origin.
            Vector2 position = GameSettings.IsFullscreen() ? new Vector2(DisplayWindow.SystemResolution.Width / 2 - GameSettings.ScaleToPixels(DisplayWindow.Width) / 2, DisplayWindow.SystemResolution.Height / 2 - GameSettings.ScaleToPixels(DisplayWindow.Height) / 2) : Vector2.Zero;

            if (screen.IsLoading || isLoading)
            {
                // While the fader is still running during a load, only the fader is drawn and the
                // loading screen is skipped.
                if (blackScreen.IsFading())
                {
                    blackScreen.Draw(spriteBatch, position);
                    return;
                }

                loadingScreen.Draw();

                spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp,
                        null, null, null);

                spriteBatch.Draw(loadingScreen, position, null, Color.White, 0f, Vector2.Zero, GameSettings.GetScale(), SpriteEffects.None, 0f);

                spriteBatch.End();
            }
            else
            {
                screen.Draw();

                // Point sampling keeps pixels hard-edged when the screen texture is scaled up.
                spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp,
                        null, null, null);

                // The screen itself is drawn as a texture. While fading, it is tinted by the
                // fader's shade color instead of white.
                spriteBatch.Draw(screen, position, null, blackScreen.IsFading() ? blackScreen.GetShadeColor() : Color.White, 0f, Vector2.Zero, GameSettings.GetScale(), SpriteEffects.None, 0f);

                spriteBatch.End();
            }
        }
    }
}
