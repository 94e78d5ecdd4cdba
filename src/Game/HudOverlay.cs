/*
 * Draws the in-game HUD: a per-level background, then either the health bar or a temporary text
 * message in the same spot, then an animated button prompt above the player. Update must run each
 * frame to advance the two prompt animations and the message timer. When the timer expires, its
 * HideMessage callback clears the message and the health bar comes back.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Runtime.CompilerServices;

namespace Game
{
    internal class HudOverlay
    {
        /// <summary>
        /// Offset from the player's centre to the top-left corner of the prompt sprite, which
        /// places the prompt above the player.
        /// </summary>
        const int promptOffsetX = -28;
        const int promptOffsetY = -148;

        private Texture2D background;

        private AnimatedSprite pressAction;
        private AnimatedSprite pressDown;

        private string message;

        private IntervalTimer timerMessage;

        public HudOverlay(int currentLevel)
        {
            // Each level picks its own background texture, except level 4, which reuses background
            // 1.
            background = ContentLoader.LoadContent<Texture2D>($"Textures/HUD/Background{(currentLevel == 4 ? 1 : currentLevel)}", false);
            
            pressAction = new AnimatedSprite("Textures/HUD/PressAction", 2, 1, 0.2f, false);
            pressDown = new AnimatedSprite("Textures/HUD/PressDown", 2, 1, 0.2f, false);

            // The timer length is three times Program.FPS. It is advanced only by Update, and
            // HideMessage is its expiry callback.
            timerMessage = new IntervalTimer(Program.FPS * 3, HideMessage);
            // Starts with the timer stopped and an empty message, so the HUD first shows health.
            HideMessage();
        }

        private void HideMessage()
        {
            timerMessage.Stop();
            message = "";
        }

        public void ShowMessage(string text)
        {
            // Replaces any message already showing and starts the timer again from this call.
            message = text;
            timerMessage.Start();
        }

        public void Update()
        {
            pressAction.Advance();
            pressDown.Advance();
            timerMessage.Update();
        }

        private void DrawHealth(SpriteBatch spriteBatch, Percentage health, bool yellowHealth)
        {
            Fonts.DrawText(spriteBatch, TextRenderer.TextStyle.HUD, "HEALTH", new Vector2(66, 439), Alignment.TopLeft);

            // The outer frame is 206x14. A black 200x8 track sits inside it with a 3-pixel inset.
            spriteBatch.DrawFilledRectangle(new Rectangle(120, 443, 206, 14), yellowHealth ? Color.White : EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.EpisodeId.One));

            spriteBatch.DrawFilledRectangle(new Rectangle(123, 446, 200, 8), Color.Black);

            // Health is doubled so that 100 fills the 200-pixel track. For example, 40 gives an
            // 80-pixel fill. While yellowHealth is set, both the frame and the fill are drawn
            // white instead of the episode colors.
            spriteBatch.DrawFilledRectangle(new Rectangle(123, 446, (int)health * 2, 8), yellowHealth ? Color.White : EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.EpisodeId.One));
        }

        public void DrawOverlay(SpriteBatch spriteBatch, Player lara)
        {
            spriteBatch.DrawTexture(background);

            // An empty string means no message is showing. A message replaces the health bar until
            // it is hidden.
            if (message == "")
            {
                DrawHealth(spriteBatch, lara.GetHealth(), lara.IsInvincible());
            }
            else
            {
                Fonts.DrawText(spriteBatch, TextRenderer.TextStyle.MenuNormal, message.ToUpper(), new Vector2(DisplayWindow.Center, 439), Alignment.TopCenter, Color.White);
            }

            // Only the sprite that matches the player's current prompt is drawn, at the same
            // offset above the player's centre.
            if (lara.GetPrompt() == Player.Prompt.Action)
            {
                spriteBatch.DrawTexture(pressAction.GetCurrentFrame(), lara.Centre + new Vector2(promptOffsetX, promptOffsetY));
            }

            if (lara.GetPrompt() == Player.Prompt.Down)
            {
                spriteBatch.DrawTexture(pressDown.GetCurrentFrame(), lara.Centre + new Vector2(promptOffsetX, promptOffsetY));
            }
        }
    }
}
