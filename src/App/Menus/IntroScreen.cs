using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Game;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace App.Menus
{
    /// <summary>
    /// Shows an episode's story pages, then a hint page; leaving the hint page starts the level.
    /// The episode is 1-based and must be 1 to 4, since it indexes the four page sets and picks the
    /// hint.
    /// </summary>
    class IntroScreen : GameScreen
    {
        private IntroPages[] intros;

        private FadeState fadeState;

        private float fade;
        /// <summary>
        /// current runs from 0 to Pictures.Count; the value Count, one past the last story page,
        /// means the hint page.
        /// </summary>
        private bool IsLast => current > this.intros[this.episode - 1].Pictures.Count - 1;

        private AnimatedSprite side;

        private AnimatedSprite line;

        private int episode;

        private bool onlyHint;

        private int current;

        /// <summary>
        /// The continue prompt and input wait until this timer fires after each new page; it only
        /// advances while no fade runs.
        /// </summary>
        private IntervalTimer timerContinue;
        private bool canContinue;

        private LevelHint hint;

        public IntroScreen(MainGame engine, int episode, bool onlyHint = false)
            : base(engine)
        {
            this.Name = "Intro";
            this.episode = episode;
            this.onlyHint = onlyHint;
            this.intros = new IntroPages[4];
            this.timerContinue = new IntervalTimer(Program.FPS, this.ContinueTimeout);
            this.FadeIn();
        }

        /// <summary>
        /// Fires once per start: it stops itself, so canContinue stays set until the next page
        /// restarts the timer.
        /// </summary>
        private void ContinueTimeout()
        {
            this.canContinue = true;
            this.timerContinue.Stop();
        }

        private void FadeIn()
        {
            this.fadeState = FadeState.In;
            // fade counts down from 2 to below 0: the first half reveals the picture and line, the
            // second the text (see Draw).
            this.fade = 2;
        }

        private void FadeOut()
        {
            this.fadeState = FadeState.Out;
            // Counts up from 1 to above 2, so the overlay alpha fade - 1 goes from 0 to full
            // black.
            this.fade = 1;
        }

        private void Skip()
        {
            // Jumps past all story pages straight to the hint page.
            this.current = this.intros[this.episode - 1].Pictures.Count;

            this.canContinue = false;
            this.timerContinue.Start();

            this.FadeIn();
        }

        /// <summary>
        /// Runs on the thread started by GameScreen.Initialize. The base call must stay last, since
        /// it clears IsLoading.
        /// </summary>
        protected override void RunBackgroundLoop()
        {
            this.side = new AnimatedSprite("Textures/Intro/Side", 6, 1, 1, false);
            this.line = new AnimatedSprite("Textures/Intro/Line", 1, 3, 1, false);

            this.intros[0] = new IntroPages(IntroPages.SymbolStyle.Hieroglyphs, false);
            this.intros[0].AddPage(0, Alignment.TopRight, "Episode I\nThe Eye Of Osiris\n\nIn the writings of the Ancient World,\nlegend tells of Osiris, Egyptian God of the\nunderworld, possessed of power over life\nand death.\n\nMany have long since sought the mythical\nEye of Osiris, a priceless relic set with\na blood red stone, lost for thousands of\nyears. There are few who still believe it\nholds the key to immortality.");
            this.intros[0].AddPage(0, Alignment.TopRight, "\nDriven by legend and adventure, Lara Croft\njourneyed to Abydos, to the Osirid Temple,\nin search of the fabled jewel.\n\nArmed with her knowledge of the pharaohs,\nLara locates the entrance to the hidden\ncatacombs that lay undiscovered,\nbeneath the temple ruins...");

            this.intros[1] = new IntroPages(IntroPages.SymbolStyle.Stripes, false);
            this.intros[1].AddPage(1, Alignment.TopLeft, "Episode II\nThe Shadow Falls\n\nFollowing her failure in Abydos, Lara returned\nhome, vowing to retrieve the ancient Eye of\nOsiris from the mysterious men who seized it.\nHer only clue to their identity was the insignia\non the helicopter they fled in.\n\nLara discovered that the logo belonged to the\nOTS Consortium, a powerful investment group\nmade up of many of the world's wealthiest\nfinancial corporations.");
            this.intros[1].AddPage(2, Alignment.TopRight, "Further inquiry revealed the consortium's\nownership of an old industrial warehouse\ncomplex on the outskirts of Berne,\nSwitzerland. Lara's sources indicated that\nthis was the most likely location of the\nartefact she sought.\n\nDetermined to investigate,\nshe parachutes through the twilight\nto alight on the roof of the complex...");

            this.intros[2] = new IntroPages(IntroPages.SymbolStyle.PlanetSymbols, true);
            this.intros[2].AddPage(3, Alignment.TopLeft, "Episode III\nThe Last Midnight\n\nThe vault door slammed shut behind Lara,\nleaving her trapped in the flickering\ntorchlight of the hidden stairwell. Although\nshe had learned the origin of the thieves, she\nwas still in the dark. Their motives for\nremoving the ancient Eye of Osiris from its\nEgyptian resting place remained a mystery,\nbut it was becoming clear that behind the\npublic face of the OTS Consortium there\nlurked a dark and dangerous secret...");

            this.intros[3] = new IntroPages(IntroPages.SymbolStyle.Hieroglyphs, true);
            this.intros[3].AddPage(4, Alignment.TopLeft, "Following Their defeat in Switzerland, the\nremnants of the evil OTS cult have travelled\nonce again to Egypt. Seeking vengeance\nagainst famed adventurer Lara Croft, they\nhave violated the sacred Buried Temple of\nAnubis, ancient Protector of the spirits of\nthe dead.\n\nTheir plan remains a mystery, yet\nunbeknownst to them, they are being\nwatched...");
            this.intros[3].AddPage(5, Alignment.TopLeft, "Ok Lara, we've been monitoring the excavation\nfor five days. Mercenaries are arriving by the\ntruckload and the temple is now very heavily\nguarded. Whatever they're after this time,\nthey aren't taking any chances. We have\nevery reason to believe this could all be a\ntrap. I know that's a risk you're willing to\ntake, but just be careful. If you don't come\nout, I'm not coming in after you.\n\nHave a look around and see if you can work out\nwhat they're up to.");

            switch (this.episode)
            {
                case 1:
                    this.hint = new LevelHint(IntroPages.SymbolStyle.Hieroglyphs, "LEVEL 3", "Beware of fire traps! They're dangerous but very\nsimple to avoid. Watch them carefully to find the\nbest approach to pass through.", true);
                    break;
                case 2:
                    this.hint = new LevelHint(IntroPages.SymbolStyle.Stripes, "LEVEL 1: BRIEFING", "OK lara, your first move should be to disable the fire\nalarm system, that way you can use the fire escape doors\nto move between floors on the outside of the building.\n\nI can't find an external phone line on the blueprints, so\nyou'll have to deactivate it. You're looking for a\ncomputer terminal of some sort. Use it to switch off the\nfire escape alarms and make your way down to the next\nfloor. Good luck.", false);
                    break;
                case 3:
                    this.hint = new LevelHint(IntroPages.SymbolStyle.PlanetSymbols, "LEVEL 1", "As she crept down the stairs, Lara realised that her\ncommunication link had been severed.\n\nLara was alone...", false);
                    break;
                case 4:
                    this.hint = new LevelHint(IntroPages.SymbolStyle.Hieroglyphs, "LEVEL 1", "Player must reach the level 1 exit.", false);
                    break;
            }

            System.Threading.Thread.Sleep(500); // try to let loading-bar pass before intro

            base.RunBackgroundLoop();
        }

        public override void Update()
        {
            // A skip request waits for the running fade-out to finish, then fires on the first
            // frame of the next fade-in. A screen created with onlyHint starts in a fade-in, so it
            // opens on the hint page.
            if (this.onlyHint && this.fadeState != FadeState.Out)
            {
                this.Skip();
                this.onlyHint = false;
            }

            switch (this.fadeState)
            {
                case FadeState.In:
                    // The hint page fades much faster: 2 / 0.33 takes about 7 frames, against
                    // about 50 at 0.04.
                    this.fade -= this.IsLast ? 0.33f : 0.04f;
                    if (this.fade < 0)
                    {
                        this.fadeState = FadeState.None;
                    }
                    break;
                case FadeState.Out:
                    this.fade += this.IsLast ? 0.33f : 0.04f;
                    if (this.fade > 2)
                    {
                        // A finished fade-out on the hint page starts the level; on a story page
                        // it moves to the next page and restarts the continue timer.
                        if (this.IsLast)
                        {
                            this.engine.ShowLevel(this.episode);
                        }
                        else
                        {
                            this.current++;

                            this.canContinue = false;
                            this.timerContinue.Start();
                        }

                        this.FadeIn();
                    }
                    break;
            }

            if (this.fadeState == FadeState.None)
            {
                this.timerContinue.Update();

                if (this.canContinue)
                {
                    if (
                        Input.IsCancelPressed() ||
                        Input.WasPressed(PlayerAction.Shoot) ||
                        Input.Keyboard.WasKeyPressed(Keys.Enter) ||
                        Input.Mouse.IsPressed(MouseButton.Left))
                    {
                        this.FadeOut();
                    }
                    else if (this.intros[this.episode - 1].IsSkippable && this.current != this.intros[this.episode - 1].Pictures.Count)
                    {
                        if (Input.WasPressed(PlayerAction.Step) || Input.Mouse.IsPressed(MouseButton.Right))
                        {
                            this.onlyHint = true;
                            this.FadeOut();
                        }
                    }
                }
            }
        }

        private void DrawLine(SpriteBatch spriteBatch, int y)
        {
            // The symbol style's numeric value is the frame index, so the SymbolStyle order must
            // match the frame order in the line texture.
            SpriteBatchExtensions.DrawTexture(spriteBatch, this.line.GetFrame((int)this.intros[this.episode - 1].Style), new Vector2(DisplayWindow.Center - this.line.FrameWidth / 2, y), SpriteEffects.None, null, null, 1, 0);
        }

        private void DrawFadeOut(SpriteBatch spriteBatch, float alpha)
        {
            ShapeDrawer.DrawScaledPixel(spriteBatch, new Vector2(0, 0), new Vector2(DisplayWindow.Width, DisplayWindow.Height), new Color(Color.Black, alpha), 0);
        }

        public override void Draw()
        {
            this.GraphicsDevice.SetRenderTarget(this);
            this.GraphicsDevice.Clear(Color.Black);
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp);

            // IsLocked moves the lower line, the description and the prompt together; the prompt
            // sits at 495 - 16 = 479 when locked.
            if (this.IsLast)
            {
                this.DrawLine(this.spriteBatch, 121);
                this.DrawLine(this.spriteBatch, this.hint.IsLocked ? 393 : 425);

                Fonts.DrawText(this.spriteBatch, TextRenderer.TextStyle.Intro, this.hint.Name, new Vector2(DisplayWindow.Center, 82), Alignment.TopCenter);
                Fonts.DrawText(this.spriteBatch, TextRenderer.TextStyle.Intro, this.hint.Description, new Vector2(this.hint.IsLocked ? 149 : 119, 185), Alignment.TopLeft);

                if (this.canContinue)
                {
                    Fonts.DrawText(this.spriteBatch, TextRenderer.TextStyle.Intro, "Press SELECT to continue", new Vector2(DisplayWindow.Center, 495 - (this.hint.IsLocked ? 16 : 0)), Alignment.TopCenter);
                }

                if (this.fadeState != FadeState.None)
                {
                    // Alpha fade - 1 is full black at fade 2 and gone by fade 1, so the hint page
                    // is fully visible halfway through its fade-in.
                    this.DrawFadeOut(this.spriteBatch, this.fade - 1);
                }
            }
            else
            {
                // TopLeft pages put the text at x 223 and the picture at x 95; any other alignment
                // puts them at 494 and 511.
                Fonts.DrawText(this.spriteBatch, TextRenderer.TextStyle.Intro, this.intros[this.episode - 1].Texts[this.current], new Vector2(this.intros[this.episode - 1].Alignments[this.current] == Alignment.TopLeft ? 223 : 494, 61), this.intros[this.episode - 1].Alignments[this.current]);
                if (this.canContinue)
                {
                    Fonts.DrawText(this.spriteBatch, TextRenderer.TextStyle.Intro, "Press SELECT to continue" + (this.intros[this.episode - 1].IsSkippable ? " or GREEN to skip" : ""), new Vector2(this.intros[this.episode - 1].Alignments[this.current] == Alignment.TopLeft ? 223 : 495, 463), this.intros[this.episode - 1].Alignments[this.current]);
                }

                // Covers only the text. With alpha fade it stays black until fade drops to 1, so
                // the text appears after the picture and line.
                if (this.fadeState == FadeState.In)
                {
                    this.DrawFadeOut(this.spriteBatch, this.fade);
                }

                this.DrawLine(this.spriteBatch, 392);

                SpriteBatchExtensions.DrawTexture(this.spriteBatch, this.side.GetFrame(this.intros[this.episode - 1].Pictures[this.current]), new Vector2(this.intros[this.episode - 1].Alignments[this.current] == Alignment.TopLeft ? 95 : 511, 0), SpriteEffects.None, null, null, 1, 0);

                // Drawn over everything: during fade-in it only matters while fade is above 1, and
                // during fade-out it darkens the whole page.
                if (this.fadeState != FadeState.None)
                {
                    this.DrawFadeOut(this.spriteBatch, this.fade - 1);
                }
            }

            this.spriteBatch.End();
            this.GraphicsDevice.SetRenderTarget(null);
        }

        private enum FadeState
        {
            None,
            In,
            Out
        }
    }
}
