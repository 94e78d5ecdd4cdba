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
      if (Game.Input2.Keyboard.WasKeyPressed(Keys.Escape) || Game.Input2.Mouse.IsPressed(Game.MouseButton.Right) || Game.Input2.Gamepad.AnyButtonPressed())
      {
        reading = false;
      }
      else
      {
        if (Game.Input2.Keyboard.AnyKeyDown())
        {
          Keys[] keys = Game.Input2.Keyboard.GetPressedKeys2();
          var key = keys[0];
          if (keys.Length > 1 && Array.IndexOf(keys, Keys.RightAlt) > -1)
            key = Keys.RightAlt;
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

    protected override void ApplyBinding() => Game.GameSettings.keyboard[Game.Input2.ParseAction(Alignment)] = currentKey;

    protected override string GetLabel(SpriteBatch spriteBatch, int top) => GetLabel3(spriteBatch, top);

    protected string GetLabel3(SpriteBatch spriteBatch, int top)
    {
      string str;
      if (!reading)
        str = Game.TextRenderer2.keyOpenChar.ToString() + Game.Input2.Keyboard.KeyToText(currentKey) + Game.TextRenderer2.keyCloseChar.ToString();
      else
        str = "...";
      return " " + str;
    }
  }
}
