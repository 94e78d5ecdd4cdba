using Microsoft.Xna.Framework;

namespace Game
{
    internal static class EpisodeTheme
    {
        public enum EpisodeId
        {
            One,
            Two,
            Three,
            Four
        }

        public static EpisodeId CurrentEpisode;

        public static Color GetEpisodeDarkColor(EpisodeId episode)
        {
            switch (episode)
            {
                case EpisodeId.One:
                    return new Color(124, 114, 81);
                case EpisodeId.Two:
                    return new Color(67, 98, 80);
                case EpisodeId.Three:
                    return new Color(89, 152, 138);
                case EpisodeId.Four:
                    return new Color(74, 61, 29);
                // Values outside the enum fall back to opaque black.
                default:
                    return Color.Black;
            }
        }

        public static Color GetEpisodeLightColor(EpisodeId episode)
        {
            switch (episode)
            {
                case EpisodeId.One:
                    // Only One and Two are partly transparent here. The three-argument colors for
                    // Three and Four are fully opaque (alpha 255).
                    return new Color(241, 239, 208, 175);
                case EpisodeId.Two:
                    return new Color(17, 200, 24, 235);
                case EpisodeId.Three:
                    return new Color(161, 47, 54);
                case EpisodeId.Four:
                    return new Color(192, 191, 155);
                default:
                    return Color.Black;
            }
        }

        public static Color GetEpisodeAccentColor(EpisodeId episode)
        {
            switch (episode)
            {
                // One and Four share the same accent color.
                case EpisodeId.One:
                case EpisodeId.Four:
                    return new Color(165, 164, 143);
                case EpisodeId.Two:
                    return new Color(37, 159, 46);
                case EpisodeId.Three:
                    return new Color(170, 190, 198);
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// Picks the text style for a menu entry. The result depends on the static Ingame flag as
        /// well as the arguments, so set Ingame before calling.
        /// </summary>
        public static TextRenderer.TextStyle GetMenuFontKey(EpisodeId episode, bool selected)
        {
            if (Ingame)
            {
                switch (episode)
                {
                    // The in-game styles have no fourth set, so Four reuses the style set of One.
                    case EpisodeId.One:
                    case EpisodeId.Four:
                        return selected ? TextRenderer.TextStyle.MenuIngameSelected1 : TextRenderer.TextStyle.MenuIngame1;
                    case EpisodeId.Two:
                        return selected ? TextRenderer.TextStyle.MenuIngameSelected2 : TextRenderer.TextStyle.MenuIngame2;
                    case EpisodeId.Three:
                        return selected ? TextRenderer.TextStyle.MenuIngameSelected3 : TextRenderer.TextStyle.MenuIngame3;
                }
            }
            else
            {
                switch (episode)
                {
                    case EpisodeId.One:
                        return selected ? TextRenderer.TextStyle.MenuSelected1 : TextRenderer.TextStyle.Menu1;
                    case EpisodeId.Two:
                        return selected ? TextRenderer.TextStyle.MenuSelected2 : TextRenderer.TextStyle.Menu2;
                    case EpisodeId.Three:
                        return selected ? TextRenderer.TextStyle.MenuSelected3 : TextRenderer.TextStyle.Menu3;
                    case EpisodeId.Four:
                        return selected ? TextRenderer.TextStyle.MenuSelected4 : TextRenderer.TextStyle.Menu4;
                }
            }
            // Reached only for values outside the four named episodes, for example an int cast to
            // EpisodeId.
            return TextRenderer.TextStyle.MenuNormal;
        }

        public static bool Ingame;
    }
}
