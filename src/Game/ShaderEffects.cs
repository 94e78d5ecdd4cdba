/*
 * Loads one effect asset and gives SpriteBatch begin helpers that apply a pass of its Color
 * technique; LoadShaders must run before either helper.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Game
{
    public static class ShaderEffects {

        private static Effect hlsl;

        public static void LoadShaders()
        {
            hlsl = ContentLoader.LoadContent<Effect>("Effects/Shaders", true);
        }

        public static void BeginWhiteTint(this SpriteBatch batch)
        {
            // Immediate mode draws each sprite as it is submitted, so the pass applied after Begin
            // affects the draws that follow.
            batch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.PointClamp);

            hlsl.Techniques["Color"].Passes["White"].Apply();
        }

        public static void BeginColorTint(this SpriteBatch batch, Color color)
        {
            batch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.PointClamp);

            // The tint is set before Apply so that the Frame pass uses it.
            hlsl.Parameters["colorTint"].SetValue(color.ToVector3());
            hlsl.Techniques["Color"].Passes["Frame"].Apply();
        }
    }
}
