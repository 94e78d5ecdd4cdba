using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Game
{
    /// <summary>
    /// Datei zur Erstellung des Frameworks und Projektinformation
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Aktuelle Version des Programmes
        /// </summary>
        public static readonly string Version = "v1.2.1 Windows 2024-10-20";

        /// <summary>
        /// FrameRate des Spiels
        /// </summary>
        public static readonly int FPS = 25;

        /// <summary>
        /// Einstiegspunkt des Programmes, Fehler werden protokolliert
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // The log is trimmed before the game starts, so this session's entries are kept.
                ErrorLog.TrimLog();
                using (var game = new MainGame())
                {
                    game.Run();
                    // Runs after Run returns, so song files go back to .dat. If Run throws, this
                    // is skipped and the exception is only logged.
                    ContentLoader.UnloadContent(true);
                }
            }
            catch (Exception e)
            {
                ErrorLog.LogException(e, false);
            }
        }
    }
}
