/*
 * Wraps two content managers, each rooted at the Content folder: the game's own one for scene
 * content, and a separate permanent one that lives until shutdown. Initialize must run before any
 * other call, because every path is built from the game manager's RootDirectory. A song is kept as
 * an .mp3 only while it is loaded. Loading renames its .dat to .mp3 and records the name, and a
 * permanent unload turns each recorded .mp3 back into .dat. Load failures are logged and return
 * the type's default value instead of throwing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
using System.IO;

namespace Game
{
    /// <summary>
    /// Datei zum verwalten des Contents
    /// </summary>
    static class ContentLoader
    {
        private static ContentManager permanentContent;
        private static ContentManager content;
        
        private static List<string> songs;

        public static void Initialize(MainGame game)
        {
            content = game.Content;
            content.RootDirectory = "Content";
            // A separate manager, so that UnloadContent(false) can clear scene assets without
            // dropping the permanent ones.
            permanentContent = new ContentManager(game.Services, "Content");
            songs = new List<string>();
        }

        public static T0 LoadContent<T0>(string src, bool permanent = false)
        {
            if (typeof(T0).Equals(typeof(Song)))
            {
                // If both copies exist, the .dat is deleted; if only the .dat exists, it is
                // renamed so the loader finds the .mp3. The name is recorded in either case, even
                // when it is already in the list, for UnloadContent(true).
                if (File.Exists(content.RootDirectory + "/" + src + ".mp3") && File.Exists(content.RootDirectory + "/" + src + ".dat"))
                {
                    File.Delete(content.RootDirectory + "/" + src + ".dat");
                }
                else if (!File.Exists(content.RootDirectory + "/" + src + ".mp3") && File.Exists(content.RootDirectory + "/" + src + ".dat"))
                {
                    File.Move(content.RootDirectory + "/" + src + ".dat", content.RootDirectory + "/" + src + ".mp3");
                }
                    songs.Add(src);
            }
                try
            {
                if (permanent)
                {
                    return permanentContent.Load<T0>(src);
                }
                else
                {
                    return content.Load<T0>(src);
                }
            }
            catch (ContentLoadException e)
            {
                // A content failure is logged twice: once as thrown, and once rebuilt with the
                // asset path appended to the message.
                ErrorLog.LogException(e, true);
                ErrorLog.LogException(new ContentLoadException(e.Message + System.Environment.NewLine + src, e.InnerException), false);
            }
            catch (System.Exception e)
            {
                ErrorLog.LogException(e, false);
            }
            return default(T0);
        }

        /// <summary>
        /// Loads only when the compiled .xnb exists, so a missing asset yields default without
        /// logging; other load errors are not caught here.
        /// </summary>
        public static T0 TryLoadContent<T0>(string src)
        {
            if (File.Exists(content.RootDirectory + "/" + src + ".xnb"))
            { 
                return content.Load<T0>(src);
            }
            return default(T0);
        }

        public static bool ContentExists(string src, string type = "xnb")
        {
            return File.Exists(content.RootDirectory + "/" + src + "." + type);
        }

        public static FileStream OpenFile(string src)
        {
            try
            {
                return new FileStream(content.RootDirectory + "/" + src, FileMode.Open, FileAccess.Read);
            }
            catch (System.Exception e)
            {
                ErrorLog.LogException(e, false);
            }
            return null;
        }

        /// <summary>
        /// A permanent unload first releases the assets, then handles each recorded song: the .mp3
        /// is renamed to .dat if no .dat exists, otherwise the leftover .mp3 is deleted.
        /// </summary>
        public static void UnloadContent(bool permanent = false)
        {
            if (permanent)
            {
                permanentContent.Unload();
                foreach (string song in songs)
                {
                    if (File.Exists(content.RootDirectory + "/" + song + ".mp3") && !File.Exists(content.RootDirectory + "/" + song + ".dat"))
                    {
                        File.Move(content.RootDirectory + "/" + song + ".mp3", content.RootDirectory + "/" + song + ".dat");
                    }
                    if (File.Exists(content.RootDirectory + "/" + song + ".mp3") && File.Exists(content.RootDirectory + "/" + song + ".dat"))
                    {
                        File.Delete(content.RootDirectory + "/" + song + ".mp3");
                    }
                }
                songs.Clear();
            }
            else
            {
                content.Unload();
                AnimatedSprite.DisposeAll();
            }
            
        }
    }
}
