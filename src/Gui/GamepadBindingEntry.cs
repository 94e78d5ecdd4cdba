/*
 * Rebinds one player action to a gamepad button. While reading, it waits for a press and accepts
 * the button if it is the current one, or if it is neither bound elsewhere nor a movement button.
 * The base class then writes it to GameSettings.gamepad under the action parsed from Option.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace App.Menus
{
  internal class GamepadBindingEntry : Game.BindingEntry
  {
    private Game.GamepadButton currentGamepadButton;

    public GamepadBindingEntry(Game.MenuOption option, string text, System.Action onPress)
      : base(option, text, onPress)
    {
    }

    public void SetButton(Game.GamepadButton button) => currentGamepadButton = button;

    protected override bool CaptureInput()
    {
      // Escape or a right click stops reading without changing the button, so the base Update
      // writes the existing binding back.
      if (Game.Input.Keyboard.WasKeyPressed(Keys.Escape) || Game.Input.Mouse.IsPressed(Game.MouseButton.Right))
      {
        reading = false;
      }
      else
      {
        if (Game.Input.Gamepad.AnyButtonPressed())
        {
          Game.GamepadButton button = Game.Input.Gamepad.FirstPressedButton();
          // A button already bound to another action is ignored and reading continues. Back, Start
          // and None end reading but keep the old button.
          if (button == currentGamepadButton || !Game.GameSettings.gamepad.ContainsValue(button) && !Game.GamepadInput.IsMoveButton(button))
          {
            if (button != Game.GamepadButton.Back && button != Game.GamepadButton.Start && button != Game.GamepadButton.None)
              currentGamepadButton = button;
            reading = false;
            return reading;
          }
        }
      }
      return reading;
    }

    protected override void ApplyBinding() => Game.GameSettings.gamepad[Game.Input.ParseAction(Option)] = currentGamepadButton;

    protected override string GetLabel(SpriteBatch spriteBatch, int top) => GetButtonLabel(spriteBatch, top);

    protected string GetButtonLabel(SpriteBatch spriteBatch, int top)
    {
      string str;
      // While reading, the label shows "..."; otherwise it shows the button-glyph character plus
      // the enum name. Either way it has a leading space.
      if (!reading)
        str = Game.Fonts.buttonChar.ToString() + currentGamepadButton.ToString();
      else
        str = "...";
      return " " + str;
    }
  }
}
