/*
 * Shows a modal message box with an OK label in the current episode's colours; cancel or confirm
 * closes it. Draw recomputes the box each frame and stores it, and Update uses the stored box for
 * its mouse test. Before the first draw the box is empty, so the mouse never counts as inside it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
  internal class MessageDialog : IPopup
  {
    private MenuOption name;
    private string message;
    private int numberOfLines;
    private Rectangle frame;
    private bool _closed;

    public bool IsClosed()
    {
      bool closed = _closed;
      _closed = false;
      return closed;
    }

    private void SetClosed(bool value) => _closed = value;

    public MessageDialog(MenuOption option, string text, int lines = 1)
    {
      message = text;
      name = option;
      numberOfLines = lines;
      frame = new Rectangle();
    }

    public void Update()
    {
      // Whether the mouse is inside the last drawn box is passed to IsConfirmPressed.
      if (Input.IsCancelPressed() || Input.IsConfirmPressed(frame.Contains(Input.Mouse.Position)))
        SetClosed(true);
    }

    public void Draw(SpriteBatch spriteBatch)
    {
      ShapeDrawer.DrawFilledRectangle(spriteBatch, new Rectangle(0, 0, DisplayWindow.Width, DisplayWindow.Height), new Color(Color.Black, 0.4f));
      int num = 160;
      // The box is inset 160 px on each side and is four lines plus the message lines tall.
      // Example: with a line height of 20 and one line it is 100 px, and the next step moves Y up
      // by 50 so the box is centred on Middle.
      frame = new Rectangle(num, DisplayWindow.Middle, DisplayWindow.Width - num * 2, Fonts.GetLineHeight(EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, true)) * (4 + numberOfLines));
      frame.Y -= frame.Height / 2;
      ShapeDrawer.DrawFilledRectangle(spriteBatch, frame, Color.Black);
      ShapeDrawer.DrawRoundedRectangle(spriteBatch, frame, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.CurrentEpisode), 10, 20);
      // A one-line message is top-aligned one line above the middle; a longer one is centred on
      // that point.
      Fonts.DrawText(spriteBatch, TextRenderer.TextStyle.MenuNormal, message, new Vector2(DisplayWindow.Center, DisplayWindow.Middle - Fonts.GetLineHeight(EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, true))), numberOfLines == 1 ? Alignment.TopCenter : Alignment.MiddleCenter, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.CurrentEpisode), null, null, null, null, DisplayWindow.Width - 40);
      Fonts.DrawText(spriteBatch, EpisodeTheme.GetMenuFontKey(EpisodeTheme.CurrentEpisode, true), "OK", new Vector2(DisplayWindow.Center, frame.Bottom - 5), Alignment.BottomCenter, null, null, null, null, null, 0);
    }
  }
}
