/*
 * Holds the game's display, audio, intro and input settings in static state and persists them as
 * XML in a file named Settings next to the entry assembly. Load reads that file into the current
 * values, writes a fresh file when none exists and replaces an unreadable one; Save writes the
 * current values back. Saved bindings are written into the keyboard and gamepad dictionaries, so
 * ResetBindings has to fill them before Load applies the saved overrides. Fullscreen changes go
 * through UpdateScale, which sets the scale factor that ScaleToPixels and ApplyDisplayMode depend
 * on.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace Game
{
    /// <summary>
    /// Datei zum Einlesen der Einstellungen
    /// </summary>
    static class GameSettings
    {
        private static readonly string file = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Settings");
        private static bool fullscreen = false;
        private static bool skipIntro = false;
        private static float scaleFactor = 1;
        /// <summary>
        /// The defaults are never handed out directly; ResetBindings copies them. The keyboard
        /// defaults bind four separate directions, while the gamepad defaults have a single Move
        /// entry for the D-pad.
        /// </summary>
        private static readonly Dictionary<PlayerAction, Keys> defaultKeyboard = new Dictionary<PlayerAction, Keys> { { PlayerAction.Up, Keys.Up }, { PlayerAction.Down, Keys.Down }, { PlayerAction.Left, Keys.Left }, { PlayerAction.Right, Keys.Right }, { PlayerAction.Action, Keys.Q }, { PlayerAction.Step, Keys.W }, { PlayerAction.Jump, Keys.E }, { PlayerAction.Inventory, Keys.R }, { PlayerAction.Shoot, Keys.Space } };
        private static readonly Dictionary<PlayerAction, GamepadButton> defaultGamepad = new Dictionary<PlayerAction, GamepadButton> { { PlayerAction.Move, GamepadButton.DPad }, { PlayerAction.Action, GamepadButton.B }, { PlayerAction.Step, GamepadButton.A }, { PlayerAction.Jump, GamepadButton.Y }, { PlayerAction.Inventory, GamepadButton.X }, { PlayerAction.Shoot, GamepadButton.Start } };

        /// <summary>
        /// Public, and null until ResetBindings runs; both Load and Save index into them.
        /// </summary>
        public static Dictionary<PlayerAction, Keys> keyboard;
        public static Dictionary<PlayerAction, GamepadButton> gamepad;

        public static float GetVolume() { return SoundEffect.MasterVolume; }
        /// <summary>
        /// Sets both sound-effect and music volume, while GetVolume reads only the sound-effect
        /// side, so the two values match only when they are set through this setter.
        /// </summary>
        public static void SetVolume(float value) { SoundEffect.MasterVolume = value; MediaPlayer.Volume = value; }
        /// <summary>
        /// Example: a volume of 0.456 gives 46; this is the value written to the file.
        /// </summary>
        public static byte GetVolumePercent() { return (byte)Math.Round(GetVolume() * 100); }
        public static bool IsFullscreen() { return fullscreen; }
        private static void SetFullscreen(bool value) { fullscreen = value; }
        public static bool IsSkipIntro() { return skipIntro; }
        private static void SetSkipIntro(bool value) { skipIntro = value; }
        public static float GetScale() { return scaleFactor; }
        private static void SetScale(float value) { scaleFactor = value; }
        /// <summary>
        /// True when the scale has a fractional part: 2.25 leaves 0.25 &gt; 0 and gives true, while
        /// 2.0 gives false.
        /// </summary>
        public static bool HasFractionalScale() { return GetScale() - (int)GetScale() > 0; }

        /// <summary>
        /// Rounds after scaling: 101 at scale 1.5 is 151.5, and Math.Round rounds exact halves to
        /// the even neighbour, 152.
        /// </summary>
        public static int ScaleToPixels(decimal value) { return (int)Math.Round((float)value * GetScale()); }
        public static int ScaleFromPixels(decimal value) { return (int)Math.Round((float)value / GetScale()); }

        private static void UpdateScale()
        {
            // The windowed scale is always 1; the fullscreen scale fits DisplayWindow.Height to
            // the screen height, e.g. 1080 / 360 = 3, and it can be fractional.
            SetScale(IsFullscreen() ? (float)DisplayWindow.SystemResolution.Height / DisplayWindow.Height : 1);
        }

        /// <summary>
        /// Einstellungen werden eingelesen
        /// </summary>
        public static void Load()
        {
            try
            {
                if (File.Exists(file))
                {
                    XMLData.Settings data = null;
                    using (TextReader stream = new StreamReader(file))
                    {
                        XmlSerializer xml = new XmlSerializer(typeof(XMLData.Settings));
                        data = (XMLData.Settings)xml.Deserialize(stream);
                    }
                    
                    // Sections missing from the file leave the current values untouched; skipintro
                    // is the exception and is always taken from the data.
                    if (data.window != null)
                    {
                        SetFullscreen(data.window.fullscreen);
                        UpdateScale();
                    }
                    if (data.sound != null)
                    {
                        // Volumes above 100 are capped, then mapped to 0..1: 150 becomes 1.0 and
                        // 40 becomes 0.4.
                        SetVolume((data.sound.volume > 100 ? 100 : data.sound.volume) / 100f);
                    }
                    SetSkipIntro(data.skipintro);
                    if (data.input != null)
                    {
                        foreach (XMLData.Input input in data.input)
                        {
                            if (input.type == "Keyboard")
                            {
                                foreach (XMLData.Bind bind in input.bind)
                                {
                                    try
                                    {
                                        // Unknown button names fail TryParse and are skipped. Any
                                        // exception from ParseAction or the dictionary write is
                                        // swallowed, so one bad entry does not stop the rest.
                                        if (Enum.TryParse(bind.button, out Keys key))
                                        {
                                            keyboard[Input.ParseAction(bind.action)] = key;
                                        }
                                    }
                                    catch { }
                                }
                            }
                            if (input.type == "Gamepad")
                            {
                                foreach (XMLData.Bind bind in input.bind)
                                {
                                    try
                                    {
                                        if (Enum.TryParse(bind.button, out GamepadButton key))
                                        {
                                            gamepad[Input.ParseAction(bind.action)] = key;
                                        }
                                    }
                                    catch { }
                                }

                            }
                        }
                    }
                }
                else
                {
                    // Without a file, the volume starts at half and the current values are written
                    // out as a new file.
                    SetVolume(0.5f);
                    Save();
                }
            }
            catch (Exception e)
            {
                try
                {
                    // An unreadable file is deleted and rewritten from whatever values were set
                    // before the failure, then the original exception is logged. Errors during
                    // this recovery are swallowed.
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                        Save();
                    }
                }catch { }
                ErrorLog.LogException(e, false);
            }
        }

        /// <summary>
        /// Einstellungen werden geschrieben
        /// </summary>
        public static void Save()
        {
            try
            {
                XMLData.Settings data = new XMLData.Settings();
                data.window = new XMLData.Window();
                data.window.fullscreen = IsFullscreen();
                data.sound = new XMLData.Sound();
                data.sound.volume = GetVolumePercent();
                data.skipintro = IsSkipIntro();
                XMLData.Input keyboardInput = new XMLData.Input();
                keyboardInput.type = "Keyboard";
                keyboardInput.bind = new List<XMLData.Bind>();
                foreach (KeyValuePair<PlayerAction, Keys> keyPair in keyboard)
                {
                    // Keyboard actions bound to Keys.None are left out; the gamepad entries below
                    // are all written.
                    if (keyPair.Value != Keys.None)
                    {
                        XMLData.Bind bind = new XMLData.Bind();
                        bind.action = keyPair.Key.ToString();
                        bind.button = keyPair.Value.ToString();
                        keyboardInput.bind.Add(bind);
                    }
                }
                XMLData.Input gamepadInput = new XMLData.Input();
                gamepadInput.type = "Gamepad";
                gamepadInput.bind = new List<XMLData.Bind>();
                foreach (KeyValuePair<PlayerAction, GamepadButton> keyPair in gamepad)
                {
                    XMLData.Bind bind = new XMLData.Bind();
                    bind.action = keyPair.Key.ToString();
                    bind.button = keyPair.Value.ToString();
                    gamepadInput.bind.Add(bind);
                }
                data.input = new List<XMLData.Input>();
                data.input.Add(keyboardInput);
                data.input.Add(gamepadInput);

                using (StreamWriter write = new StreamWriter(file))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    // With no XML declaration and an empty namespace set, the root element is
                    // written without xmlns attributes.
                    settings.OmitXmlDeclaration = true;
                    using (XmlWriter xmlWriter = XmlWriter.Create(write, settings))
                    {
                        XmlSerializer xml = new XmlSerializer(typeof(XMLData.Settings));
                        xml.Serialize(xmlWriter, data, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.LogException(e, false);
            }
        }

        public static void ApplyDisplayMode()
        {
            // Computed before the buffers change: it is true when the previous back buffer was not
            // the windowed size, as when leaving fullscreen.
            bool unfullscreened = MainGame.GetGraphicsManager().PreferredBackBufferWidth != GameSettings.ScaleToPixels(DisplayWindow.Width) || (MainGame.GetGraphicsManager().PreferredBackBufferHeight != GameSettings.ScaleToPixels(DisplayWindow.Height));
            MainGame.GetGraphicsManager().PreferredBackBufferWidth = IsFullscreen() ? DisplayWindow.SystemResolution.Width : GameSettings.ScaleToPixels(DisplayWindow.Width);
            MainGame.GetGraphicsManager().PreferredBackBufferHeight = IsFullscreen() ? DisplayWindow.SystemResolution.Height : GameSettings.ScaleToPixels(DisplayWindow.Height);
            MainGame.GetGraphicsManager().IsFullScreen = IsFullscreen();
            MainGame.GetGraphicsManager().ApplyChanges();
            DisplayWindow.SetBorderless(IsFullscreen());
            // ApplyChanges runs a second time after SetBorderless, following the first call for
            // the buffer size and fullscreen flag.
            MainGame.GetGraphicsManager().ApplyChanges();
            // The window is recentred only when returning to windowed mode from a different size.
            if (unfullscreened && !IsFullscreen())
            {
                DisplayWindow.CenterWindow();
            }
        }

        public static void ResetBindings()
        {
            // ToDictionary builds new dictionaries, so later rebinding never changes the defaults.
            keyboard = defaultKeyboard.ToDictionary(x => x.Key, x => x.Value);
            gamepad = defaultGamepad.ToDictionary(x => x.Key, x => x.Value);
        }

        public static void ToggleFullscreen()
        {
            SetFullscreen(!IsFullscreen());
            // The scale must be updated before ApplyDisplayMode, which compares the back buffer
            // with ScaleToPixels of the window size. Leaving fullscreen sets the scale to 1, so
            // the sizes differ and the window is recentred.
            UpdateScale();
            Save();
            ApplyDisplayMode();
        }

        public static void ToggleSkipIntro()
        {
            SetSkipIntro(!IsSkipIntro());
            Save();
        }
    }
}
