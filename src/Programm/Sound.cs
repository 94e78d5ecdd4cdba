using Microsoft.Xna.Framework.Media;

namespace Game
{
    /// <summary>
    /// Datei zum Abspielen von Sound
    /// </summary>
    public static class MusicPlayer
    {
        /// <summary>
        /// Die Datei wird in den Musikplayer geladen
        /// </summary>
        public static void LoadMusic()
        {
            // Loaded once as permanent content, so a non-permanent unload keeps it. If loading
            // failed, music stays null and the next call retries.
            if(music == null)
            {
                music = ContentLoader.LoadContent<Song>("Sounds/Music", true);
                MediaPlayer.IsRepeating = true;
            }
        }

        /// <summary>
        /// Die Datei wird abgespielt, falls sie nicht bereits läuft
        /// </summary>
        public static void PlayMusic()
        {
            // Does nothing when no music is loaded, and does not restart a song that is already
            // playing.
            if (music != null && MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(music);
            }
        }

        private static Song music;
    }
}
