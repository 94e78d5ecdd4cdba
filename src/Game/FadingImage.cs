/*
 * Image tied to an episode number. Each UpdateFade moves its opacity by 0.2 toward 1 while that
 * episode is current and toward 0 otherwise, so a full fade takes about five updates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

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
            // Tinting White by fade scales all four colour channels, which fades the whole image.
            SpriteBatchExtensions.DrawTexture(spriteBatch, texture, null, SpriteEffects.None, null, Color.White * fade, 1f, 0f);
        }

        private Texture2D texture;

        private float fade;

        private int id;
    }
}
