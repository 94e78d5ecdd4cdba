/*
 * Menu row that shows a value from 0 to 100 as a bar and lets the player edit it. The left and
 * right adjust steps change it by 10. While the row is the open popup, the mouse's x position sets
 * the value directly until the left button is released. Each change calls onDrag; selecting the
 * row calls onPress.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
  internal class ValueSlider : MenuItem, IPopup
  {
    private Action onDrag;
    private Percentage percentage;
    private HealthBar bar;
    private bool _closed;

    public Percentage GetValue() => percentage;

    private void SetValue(Percentage value) => percentage = value;

    public bool IsClosed()
    {
      bool closed = _closed;
      _closed = false;
      return closed;
    }

    private void SetClosed(bool value) => _closed = value;

    public ValueSlider(MenuOption option, System.Action onPress, System.Action onDrag)
      : base(option, "", onPress)
    {
      bar = new HealthBar();
      this.onDrag = onDrag;
    }

    public override void Select()
    {
      onPress?.Invoke();
    }

    public void Update()
    {
      // Releasing the left button ends the drag; the next IsClosed call then returns true.
      if (Input.Mouse.IsReleased(MouseButton.Left))
      {
        SetClosed(true);
        return;
      }
      // Maps the mouse to 0-100 measured from StartPosition.X. Example: with StartPosition.X 157,
      // mouse x 208 gives 50, x 100 gives 0 and x 400 gives 100. onDrag fires only when the value
      // actually changes.
      int position = Math.Min(Math.Max(Input.Mouse.Position.X - MenuManager.StartPosition.X - 1, 0), 100);
      if ((int) GetValue() != position)
      {
        SetValue(position);
        onDrag?.Invoke();
      }
    }

    public void SetValueFromInt(int value)
    {
      SetValue(value);
    }

    public override void AdjustRight()
    {
      SetValue((int) GetValue() + 10);
      onDrag?.Invoke();
    }

    public override void AdjustLeft()
    {
      SetValue((int) GetValue() - 10);
      onDrag?.Invoke();
    }

    public override bool Render(ref string text, int top, bool selected, SpriteBatch spriteBatch)
    {
      // The border uses the light colour only for the selected row while in game; otherwise it
      // uses the dark colour.
      bar.SetBorderColor(EpisodeTheme.Ingame & selected ? EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.CurrentEpisode) : EpisodeTheme.GetEpisodeDarkColor(EpisodeTheme.CurrentEpisode));
      bar.SetFillColor(EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.CurrentEpisode));
      // The bar is 102 px wide, starts at StartPosition.X (the same origin Update measures the
      // mouse from) and is 6 px shorter than a menu line.
      bar.DrawBar(spriteBatch, new Rectangle(MenuManager.StartPosition.X, top + 1, 102, Fonts.GetLineHeight(EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, false)) - 6), GetValue());
      return true;
    }

    /// <summary>
    /// No overlay is drawn here; Render draws the bar as part of the menu row.
    /// </summary>
    public void DrawOverlay(SpriteBatch spriteBatch)
    {
    }

    void IPopup.Draw(SpriteBatch spriteBatch) => DrawOverlay(spriteBatch);
  }
}
