/*
 * Base for menu rows that rebind a control. The row renders its current binding. While it acts as
 * a popup, Update polls the subclass until capture ends, then applies the binding, saves settings
 * and reports itself closed. Subclasses supply CaptureInput, ApplyBinding and GetLabel.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
  internal abstract class BindingEntry : MenuItem, IPopup
  {
    protected bool reading;
    private bool _closed;

    /// <summary>
    /// Read-once flag: returns true a single time after closing and clears itself, so the same
    /// object can be opened again.
    /// </summary>
    public bool IsClosed()
    {
      bool closed = _closed;
      _closed = false;
      return closed;
    }

    private void SetClosed(bool value) => _closed = value;

    public BindingEntry(MenuOption option, string text, System.Action onPress)
      : base(option, text, onPress)
    {
    }

    public void StartReading() => reading = true;

    protected virtual bool CaptureInput() => false;

    protected virtual void ApplyBinding()
    {
    }

    public void Update()
    {
      // CaptureInput returns true while it is still waiting. Once it returns false, even after a
      // cancel, the held value is written and saved.
      if (CaptureInput())
        return;
      ApplyBinding();
      GameSettings.Save();
      SetClosed(true);
    }

    protected virtual string GetLabel(SpriteBatch spriteBatch, int top) => "";

    public override bool Render(ref string text, int top, bool selected, SpriteBatch spriteBatch)
    {
      // The label is drawn 110 px right of StartPosition, on the row's top line.
      Fonts.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, false), GetLabel(spriteBatch, top), new Vector2(MenuManager.StartPosition.X + 110, top), Game.Alignment.TopLeft, null, null, null, null, null);
      return true;
    }

    public void DrawOverlay(SpriteBatch spriteBatch)
    {
    }

    void IPopup.Draw(SpriteBatch spriteBatch) => DrawOverlay(spriteBatch);
  }
}
