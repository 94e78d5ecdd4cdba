/*
 * Draws a gamepad picture near the screen's right edge and a blinking red circle over the spot
 * tied to the selected binding row. MenuManager calls UpdateTarget each frame on the binding
 * pages, which also advances the blink timer, and calls Draw each frame. Show and Hide turn the
 * whole picture on or off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
  internal class GamepadCursor
  {
    private Texture2D texture;
    private bool show;
    private Vector2 current;
    private IntervalTimer blinker;
    private bool blink;

    public GamepadCursor(Texture2D image)
    {
      texture = image;
      blinker = new IntervalTimer(15, ToggleBlink);
    }

    private void ToggleBlink() => blink = !blink;

    public void Show() => show = true;

    public void Hide() => show = false;

    public void UpdateTarget(MenuOption option)
    {
      blinker.Update();
      // Offsets are in pixels from the adjusted right value computed in Draw; Zero means no
      // marker.
      switch (option)
      {
        case MenuOption.KeyMove:
        case MenuOption.BtnMove:
          current = new Vector2(51f, 85f);
          break;
        case MenuOption.KeyUp:
          current = new Vector2(51f, 76f);
          break;
        case MenuOption.KeyDown:
          current = new Vector2(51f, 94f);
          break;
        case MenuOption.KeyLeft:
          current = new Vector2(43f, 85f);
          break;
        case MenuOption.KeyRight:
          current = new Vector2(60f, 85f);
          break;
        case MenuOption.KeyStep:
        case MenuOption.BtnStep:
          current = new Vector2(87f, 83f);
          break;
        case MenuOption.KeyJump:
        case MenuOption.BtnJump:
          current = new Vector2(97f, 73f);
          break;
        case MenuOption.KeyAction:
        case MenuOption.BtnAction:
          current = new Vector2(83f, 96f);
          break;
        case MenuOption.KeyShoot:
        case MenuOption.BtnShoot:
          current = new Vector2(108f, 89f);
          break;
        case MenuOption.KeyInventory:
        case MenuOption.BtnInventory:
          current = new Vector2(108f, 68f);
          break;
        default:
          current = Vector2.Zero;
          break;
      }
    }

    /// <summary>
    /// right is the edge to align to. Example: with right 752 and a texture 200 wide, right becomes
    /// 552, the picture sits at (519, 305) and the Up marker is centred at (603, 381).
    /// </summary>
    public void Draw(SpriteBatch spriteBatch, int right)
    {
      if (show)
      {
        right -= texture.Width;
        SpriteBatchExtensions.DrawTexture(spriteBatch, texture, new Vector2(right - 33, 305f), SpriteEffects.None, null, null, 1f, 0f);
        // A target of exactly Zero draws no circle; the default case uses this for rows with no
        // mapped spot.
        if (blink && current != Vector2.Zero)
          ShapeDrawer.DrawCircleOutlineAt(spriteBatch, right + current.X, 305f + current.Y, 12f, 12, Color.Red, 3);
      }
    }
  }
}
