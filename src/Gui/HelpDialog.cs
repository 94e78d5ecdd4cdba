/*
 * Shows a full-screen, multi-page help popup. The constructor fills two parallel lists of titles
 * and texts, and the last page appends Program.Version. Update pages through them with left and
 * right and closes on cancel or confirm. Draw paints a tiled wall backdrop, the current page and a
 * page counter in the current episode's colours. MenuManager polls IsClosed after each Update and
 * drops the popup once it reports true.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
  public class HelpDialog : IPopup
  {
    /// <summary>
    /// AddPage keeps titles and messages the same length, and page indexes both.
    /// </summary>
    private List<string> titles;
    private List<string> messages;
    private int page;
    private bool _closed;
    private AnimatedSprite walls;

    /// <summary>
    /// Read-once: returns true a single time after closing and clears the flag.
    /// </summary>
    public bool IsClosed()
    {
      bool closed = _closed;
      _closed = false;
      return closed;
    }

    private void SetClosed(bool value) => _closed = value;

    public HelpDialog()
    {
      titles = new List<string>();
      messages = new List<string>();
      AddPage("About the game", "Sky Gamestar was a UK television game provider. It was a service in which Sky TV customers could play interactive games, using a TV remote as a controller. It was shut down on January 31st, 2015.\nEvery Tomb Raider that was on the platform is now lost media.\n\nOriginal release by Blue Lantern Studios (2002-2005)\nRemake by Pixel Warden (2023)\n\nThe following pages describe how you control Lara, how to manage the objects she collects, how to navigate through the levels and, ultimately, how to stay alive!");
      AddPage("Controls - part 1", "Lara can perform the following basic movements.\n\nRunning:\nTo run left or right, press LEFT or RIGHT.\n\nTurning:\nPressing LEFT or RIGHT in the direction Lara isn't facing to turn.\n\nStepping:\nLara can step in the direction she's facing by pressing GREEN. A step moves Lara only a small amount but she moves very carefully and will not step off a ledge. It's easy to fall off a ledge by running up to it, so be careful and use GREEN to step up safely.");
      AddPage("Controls - part 2", "Lara can also perform the following.\n\nCrouching:\nLara will crouch if you press DOWN. Whilst crouched, pressing UP makes her stand up again.\n\nRolling:\nWhilst crouched press LEFT or RIGHT to roll left or right.\n\nShooting:\nPress SELECT to shoot. Lara shoots high whilst standing and low whilst crouching. Choose a low, crouched shot or a high, standing shot for each particular enemy. Lara has an infinite supply of bullets.");
      AddPage("Controls - part 3", "Lara can jump in two ways.\n\nStanding Jump:\nSimply stand and face in the direction you wish to jump and then press YELLOW. Lara will then jump a short distance.\n\nRunning Jump:\nTo jump a longer distance. Lara must perform a running jump. To do so, press LEFT or RIGHT to pick up some speed and then, at the point you want to jump, release all keys and immediately press UP. You don't need to jump right at the edge, so try pressing UP earlier if you have difficulty with this move.");
      AddPage("Controls - part 4", "Lara can also climb.\n\nClimbing up:\nPressing UP will make Lara jump upwards, if she has enough space above her. She will automatically grab on to an edge if there's any, and pull herself up.\n\nClimbing down:\nStanding at a ledge facing backwards, pressing DOWN will lower her down safely.");
      AddPage("Controls - part 5", "Lara can do even more.\n\nGrabbing hold:\nStand near a gap and press UP, then use LEFT or RIGHT to shimmy sideways, and then let go with DOWN.\n\nInteraction:\nStanding next to a lever and pulling it with RED will open a door or extend a platform. Similarly when she stands on a pressure plate.\n\nPick Up:\nTo pick up an item, stand on it and press DOWN.");
      AddPage("Need more?", "Keep in mind this is not a full game just a partial remake. If you have any suggestions or comments to do with the game please contact Pixel Warden.\n\nGame version: " + Program.Version + "\n\nHave fun playing!");
      walls = new AnimatedSprite("Textures/Menu/Walls", 3, 1, 1f, false);
      walls.Unregister();
    }

    private void AddPage(string title, string message)
    {
      titles.Add(title);
      messages.Add(message);
    }

    public void Update()
    {
      // Right wins when right and left are pressed on the same frame. Neither moves past the first
      // or last page, so with seven pages the index stays between 0 and 6.
      if (page < messages.Count - 1 && Input.IsRightPressed())
        ++page;
      else if (page > 0 && Input.IsLeftPressed())
        --page;
      // Closing resets page, so the dialog reopens at the first page.
      if (Input.IsCancelPressed() || Input.IsConfirmPressed(Input.Mouse.IsPressed(MouseButton.Left)))
      {
        SetClosed(true);
        page = 0;
      }
    }

    /// <summary>
    /// Horizontal rule from x 141 to 601 at the given height, in the episode's light colour.
    /// </summary>
    private void DrawSeparator(SpriteBatch spriteBatch, int top) => ShapeDrawer.DrawLineBetween(spriteBatch, new Vector2(141f, top), new Vector2(601f, top), EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.CurrentEpisode), 2);

    public void Draw(SpriteBatch spriteBatch)
    {
      ShapeDrawer.DrawFilledRectangle(spriteBatch, new Rectangle(0, 0, DisplayWindow.Width, DisplayWindow.Height), Color.Black);
      // Six wall tiles are stacked upward from y 534 in 128 px steps (534, 406, 278, 150, 22,
      // -106). Episode Four reuses episode One's frame.
      for (int index = 0; index < 6; ++index)
        SpriteBatchExtensions.DrawTexture(spriteBatch, walls.GetFrame((int) (EpisodeTheme.CurrentEpisode == EpisodeTheme.EpisodeId.Four ? EpisodeTheme.EpisodeId.One : EpisodeTheme.CurrentEpisode)), new Vector2(0.0f, 534 - index * 128), SpriteEffects.None, null, null, 1f, 0f);
      DrawSeparator(spriteBatch, 90);
      DrawSeparator(spriteBatch, 480);
      Fonts.DrawText(spriteBatch, TextRenderer.TextStyle.MenuNormal, titles[page], new Vector2(139f, 56f), Alignment.TopLeft, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.CurrentEpisode), null, null, null, null, 0);
      Fonts.DrawText(spriteBatch, TextRenderer.TextStyle.MenuNormal, messages[page], new Vector2(139f, 103f), Alignment.TopLeft, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.CurrentEpisode), null, null, null, null, 480);
      // The arrows appear only when a page exists in that direction; otherwise blanks keep the
      // width. Example: on the first of seven pages the counter reads "  Page 1 of 7 >".
      Fonts.DrawText(spriteBatch, TextRenderer.TextStyle.MenuNormal, "Press SELECT to return             " + (page > 0 ? "<" : "  ") + " Page " + (page + 1).ToString() + " of " + messages.Count.ToString() + " " + (page < messages.Count - 1 ? ">" : "  "), new Vector2(139f, 491f), Alignment.TopLeft, EpisodeTheme.GetEpisodeLightColor(EpisodeTheme.CurrentEpisode), null, null, null, null, 0);
    }
  }
}
