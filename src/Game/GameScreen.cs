/*
 * Base screen that is itself a render target the size of the display window, so subclasses draw
 * into it instead of the back buffer. Initialize must run before Draw, because it creates the
 * sprite batch. It also starts a background thread that runs RunBackgroundLoop, and the screen
 * reports IsLoading until that loop clears the flag.
 */
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    abstract class GameScreen : RenderTarget2D
    {
        protected MainGame engine;

        protected SpriteBatch spriteBatch;

        protected Thread backgroundThread;
        public bool IsLoading { get; private set; }

        public GameScreen(MainGame engine)
            : base(engine.GraphicsDevice, DisplayWindow.Width, DisplayWindow.Height)
        {
            this.engine = engine;
            this.Name = "screen";
        }

        // Background Thread
        protected virtual void RunBackgroundLoop()
        {
            this.engine.ShowBlackScreen();
            this.IsLoading = false;
        }

        public virtual void Initialize()
        {
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
            this.backgroundThread = new Thread(this.RunBackgroundLoop)
            {
                IsBackground = true,
            };
            // The flag is set before Start so that the thread cannot clear it before it is raised.
            this.IsLoading = true;
            this.backgroundThread.Start();
        }

        public virtual void Update()
        {
        }

        public virtual void Draw()
        {
        }
    }
}
