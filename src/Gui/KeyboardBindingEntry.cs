/*
 * Rebinds one player action to a keyboard key. The constructor builds a list of keys that can
 * never be bound. CaptureInput waits for an allowed key that is either the current one or not
 * bound to another action. The base class then stores it in GameSettings.keyboard under the action
 * parsed from Option.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace App.Menus
{
  internal class KeyboardBindingEntry : Game.BindingEntry
  {
    private List<Keys> excludeKeys;
    private Keys currentKey;

    public KeyboardBindingEntry(Game.MenuOption option, string text, System.Action onPress)
      : base(option, text, onPress)
    {
      // Every Keys member whose name starts with "Oem" is added to these fixed exclusions, and
      // Enter is among them, so none of these can ever be captured.
      excludeKeys = new List<Keys>() { Keys.Enter, Keys.PrintScreen, Keys.NumLock, Keys.Scroll, Keys.Apps, Keys.RightWindows, Keys.LeftWindows, Keys.CapsLock, Keys.VolumeDown, Keys.VolumeUp, Keys.VolumeMute, Keys.F1, Keys.F11 };
      foreach (Keys keys in Enum.GetValues(typeof (Keys)))
      {
        if (keys.ToString().StartsWith("Oem"))
          excludeKeys.Add(keys);
      }
    }

    public void SetKey(Keys key) => currentKey = key;

    protected override bool CaptureInput()
    {
      // Escape, a right click or any gamepad button stops reading with the key unchanged, so the
      // base Update writes the existing binding back.
      if (Game.Input.Keyboard.WasKeyPressed(Keys.Escape) || Game.Input.Mouse.IsPressed(Game.MouseButton.Right) || Game.Input.Gamepad.AnyButtonPressed())
      {
        reading = false;
      }
      else
      {
        if (Game.Input.Keyboard.AnyKeyDown())
        {
          Keys[] keys = Game.Input.Keyboard.GetPressedKeys();
          // When several keys are held and RightAlt is among them, RightAlt is chosen; otherwise
          // the first entry of the pressed array is used.
          var key = keys[0];
          if (keys.Length > 1 && Array.IndexOf(keys, Keys.RightAlt) > -1)
            key = Keys.RightAlt;
          // An excluded or already-bound key leaves reading on, so the entry keeps waiting for
          // another key.
          if (!excludeKeys.Contains(key))
          {
            if (key == currentKey || !Game.GameSettings.keyboard.ContainsValue(key))
            {
              currentKey = key;
              reading = false;
              return reading;
            }
          }
        }
      }
      return reading;
    }

    protected override void ApplyBinding() => Game.GameSettings.keyboard[Game.Input.ParseAction(Option)] = currentKey;

    protected override string GetLabel(SpriteBatch spriteBatch, int top) => GetKeyLabel(spriteBatch, top);

    protected string GetKeyLabel(SpriteBatch spriteBatch, int top)
    {
      string str;
      // The key's text is wrapped in the font's keyOpenChar and keyCloseChar characters; "..."
      // shows while waiting.
      if (!reading)
        str = Game.Fonts.keyOpenChar.ToString() + Game.Input.Keyboard.KeyToText(currentKey) + Game.Fonts.keyCloseChar.ToString();
      else
        str = "...";
      return " " + str;
    }
  }
}
