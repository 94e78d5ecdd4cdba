/*
 * Runs the game's menu system: it owns one screen object per MenuPage, tracks which one is
 * current, and each frame sends keyboard, gamepad and mouse input either to an open popup or to
 * that screen, then draws it. Initialize must run before the in-game or game-over menus open,
 * because it loads the frame texture and offsets that StartIngame, ShowGameOver and the draw
 * methods use. The entry methods ShowMainMenu, StartIngame and ShowGameOver set the shared
 * StartPosition and the in-game flag before they open a page. Settings flow one way through
 * RefreshBindings, from GameSettings into the widgets; GoBack saves them and CancelChanges reloads
 * them.
 */
using System.Collections.Generic;
using App.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
  public class MenuManager
  {
    /// <summary>
    /// Top-left origin of the menu items. It is static because BindingEntry and ValueSlider place
    /// their drawing relative to it. ShowMainMenu, StartIngame and ShowGameOver each reset it.
    /// </summary>
    public static Point StartPosition;
    private MainGame engine;
    private bool _inGame;
    private MenuScreen current;
    private Dictionary<MenuPage, MenuScreen> menu;
    private IPopup popup;
    private Rectangle frame;
    private Texture2D frameIngame;
    private Vector2 ingameOffset;
    private List<FadingImage> backgrounds;
    private AnimatedSprite selectGlyphs;
    private AnimatedSprite selectGlyphs1;
    private AnimatedSprite selectGlyphs2;
    private AnimatedSprite selectGlyphs3;
    private IntervalTimer timerGliphs;
    private bool showGliphs;
    private GamepadCursor skyGamepad;

    public bool GetInGame() => _inGame;

    private void SetInGame(bool value) => _inGame = value;

    /// <summary>
    /// Clickable area for mouse hit tests. On the title menus it is the fixed frame built in
    /// Initialize; in game it is a rectangle the size of the in-game frame texture, anchored at
    /// StartPosition.
    /// </summary>
    private Rectangle GetMenuBounds() => !GetInGame() ? frame : new Rectangle(StartPosition.X, StartPosition.Y, frameIngame.Width, frameIngame.Height);

    /// <summary>
    /// Registers a screen for each of the twelve pages used here. A page missing from this
    /// dictionary makes ShowScreen, OpenScreen and the indexers in RefreshBindings throw
    /// KeyNotFoundException.
    /// </summary>
    public MenuManager(MainGame game)
    {
      engine = game;
      menu = new Dictionary<MenuPage, MenuScreen>();
      menu[MenuPage.Main] = new MainMenu(game);
      menu[MenuPage.Ingame] = new PauseMenu(game);
      menu[MenuPage.GameOver] = new GameOverMenu(game);
      menu[MenuPage.Exit] = new ExitConfirmMenu(game);
      menu[MenuPage.Episodes] = new EpisodeMenu(game);
      menu[MenuPage.Options] = new IntroOptionsMenu(game);
      menu[MenuPage.Video] = new DisplayOptionsMenu(game);
      menu[MenuPage.Sound] = new VolumeMenu(game);
      menu[MenuPage.Controls] = new ControlSchemeMenu(game);
      menu[MenuPage.Keyboard] = new KeyboardControlsMenu(game);
      menu[MenuPage.KeyboardMove] = new KeyboardMoveMenu(game);
      menu[MenuPage.Gamepad] = new GamepadControlsMenu(game);
    }

    /// <summary>
    /// Picks the selection glyph sprite for the current episode. Episodes One, Three and Four show
    /// their glyphs steadily; episode Two installs a timer that flips showGliphs, so the glyphs
    /// blink. Any other episode value keeps the previous sprite and timer. The three sprites are
    /// loaded in Initialize, so calling this earlier leaves selectGlyphs null.
    /// </summary>
    public void RefreshGlyphs()
    {
      switch (EpisodeTheme.CurrentEpisode)
      {
        case EpisodeTheme.EpisodeId.One:
        case EpisodeTheme.EpisodeId.Four:
          selectGlyphs = selectGlyphs1;
          timerGliphs = null;
          showGliphs = true;
          break;
        case EpisodeTheme.EpisodeId.Two:
          selectGlyphs = selectGlyphs2;
          // showGliphs is not forced on here, so the blink starts from whatever state it was
          // already in.
          timerGliphs = new IntervalTimer(Program.FPS, ToggleGlyphs);
          break;
        case EpisodeTheme.EpisodeId.Three:
          selectGlyphs = selectGlyphs3;
          timerGliphs = null;
          showGliphs = true;
          break;
      }
    }

    private void ToggleGlyphs() => showGliphs = !showGliphs;

    public void SetPopup(IPopup dialog)
    {
      popup = dialog;
    }

    /// <summary>
    /// Unlike OpenScreen, this switches page without calling RefreshBindings. The optional flag
    /// also shows the gamepad picture, which stays visible until CancelMenu hides it.
    /// </summary>
    public void ShowScreen(MenuPage page, bool showGamepad = false)
    {
      current = menu[page];
      current.OnOpen();
      if (showGamepad)
        skyGamepad.Show();
    }

    /// <summary>
    /// Only hides the mouse and clears the in-game flag; the current screen is kept.
    /// </summary>
    public void HideMenu()
    {
      Input.Mouse.SetVisible(false);
      SetInGame(false);
    }

    /// <summary>
    /// Widgets are refreshed from GameSettings before OnOpen, so the page opens showing the stored
    /// values.
    /// </summary>
    private void OpenScreen(MenuPage page)
    {
      RefreshBindings();
      current = menu[page];
      current.OnOpen();
    }

    public void ShowMainMenu()
    {
      // Initialize calls this before it builds the title frame from StartPosition, which puts that
      // frame's corner at (132, 83).
      StartPosition = new Point(157, 108);
      OpenScreen(MenuPage.Main);
      SetInGame(false);
      EpisodeTheme.Ingame = false;
      MusicPlayer.PlayMusic();
    }

    public void StartIngame(bool showHelp)
    {
      Input.Mouse.SetVisible(true);
      // Centres the in-game frame horizontally, then shifts the item origin into it by
      // ingameOffset. Example: with a Center of 400 and a frame 300 wide, X is 400 - 150 + 100 =
      // 350 and Y is 90 + 15 = 105. DrawIngame subtracts the offset again, so the frame itself
      // lands at (250, 90).
      StartPosition = new Point(DisplayWindow.Center - frameIngame.Width / 2 + (int) ingameOffset.X, 90 + (int) ingameOffset.Y);
      OpenScreen(MenuPage.Ingame);
      SetInGame(true);
      EpisodeTheme.Ingame = true;
      if (showHelp)
        popup = engine.Help;
    }

    public void ShowGameOver(bool canRestore)
    {
      Input.Mouse.SetVisible(true);
      StartPosition = new Point(DisplayWindow.Center - frameIngame.Width / 2 + (int) ingameOffset.X, 90 + (int) ingameOffset.Y);
      OpenScreen(MenuPage.GameOver);
      SetInGame(true);
      EpisodeTheme.Ingame = true;
      (menu[MenuPage.GameOver] as GameOverMenu).SetRestoreEnabled(canRestore);
    }

    /// <summary>
    /// Copies each stored setting into its widget: intro skip, fullscreen, volume, the four
    /// movement keys, the five action keys and the gamepad bindings. No FindItem result is
    /// null-checked, so each listed option must exist on its page.
    /// </summary>
    public void RefreshBindings()
    {
      menu[MenuPage.Options].FindItem<ToggleMenuItem>(MenuOption.Skip).SetOn(GameSettings.IsSkipIntro());
      menu[MenuPage.Video].FindItem<ToggleMenuItem>(MenuOption.Fullscreen).SetOn(GameSettings.IsFullscreen());
      menu[MenuPage.Sound].FindItem<ValueSlider>(MenuOption.Volume).SetValueFromInt(GameSettings.GetVolumePercent());
      menu[MenuPage.KeyboardMove].FindItem<KeyboardBindingEntry>(MenuOption.KeyUp).SetKey(GameSettings.keyboard[PlayerAction.Up]);
      menu[MenuPage.KeyboardMove].FindItem<KeyboardBindingEntry>(MenuOption.KeyDown).SetKey(GameSettings.keyboard[PlayerAction.Down]);
      menu[MenuPage.KeyboardMove].FindItem<KeyboardBindingEntry>(MenuOption.KeyLeft).SetKey(GameSettings.keyboard[PlayerAction.Left]);
      menu[MenuPage.KeyboardMove].FindItem<KeyboardBindingEntry>(MenuOption.KeyRight).SetKey(GameSettings.keyboard[PlayerAction.Right]);
      menu[MenuPage.Keyboard].FindItem<KeyboardBindingEntry>(MenuOption.KeyStep).SetKey(GameSettings.keyboard[PlayerAction.Step]);
      menu[MenuPage.Keyboard].FindItem<KeyboardBindingEntry>(MenuOption.KeyJump).SetKey(GameSettings.keyboard[PlayerAction.Jump]);
      menu[MenuPage.Keyboard].FindItem<KeyboardBindingEntry>(MenuOption.KeyAction).SetKey(GameSettings.keyboard[PlayerAction.Action]);
      menu[MenuPage.Keyboard].FindItem<KeyboardBindingEntry>(MenuOption.KeyShoot).SetKey(GameSettings.keyboard[PlayerAction.Shoot]);
      menu[MenuPage.Keyboard].FindItem<KeyboardBindingEntry>(MenuOption.KeyInventory).SetKey(GameSettings.keyboard[PlayerAction.Inventory]);
      menu[MenuPage.Gamepad].FindItem<OptionMenuItem>(MenuOption.BtnMove).SelectItem(Input.Gamepad.ButtonLabel(GameSettings.gamepad[PlayerAction.Move]));
      menu[MenuPage.Gamepad].FindItem<GamepadBindingEntry>(MenuOption.BtnStep).SetButton(GameSettings.gamepad[PlayerAction.Step]);
      menu[MenuPage.Gamepad].FindItem<GamepadBindingEntry>(MenuOption.BtnJump).SetButton(GameSettings.gamepad[PlayerAction.Jump]);
      menu[MenuPage.Gamepad].FindItem<GamepadBindingEntry>(MenuOption.BtnAction).SetButton(GameSettings.gamepad[PlayerAction.Action]);
      menu[MenuPage.Gamepad].FindItem<GamepadBindingEntry>(MenuOption.BtnShoot).SetButton(GameSettings.gamepad[PlayerAction.Shoot]);
      menu[MenuPage.Gamepad].FindItem<GamepadBindingEntry>(MenuOption.BtnInventory).SetButton(GameSettings.gamepad[PlayerAction.Inventory]);
    }

    /// <summary>
    /// Order matters here: ShowMainMenu sets StartPosition before frame is built from it, and the
    /// glyph sprites must exist before RefreshGlyphs runs. One background is loaded per episode,
    /// Episode1 to Episode4, and each is given its index.
    /// </summary>
    public void Initialize()
    {
      MusicPlayer.LoadMusic();
      ShowMainMenu();
      backgrounds = new List<FadingImage>();
      for (int index = 0; index < 4; ++index)
        backgrounds.Add(new FadingImage(ContentLoader.LoadContent<Texture2D>("Textures/Menu/Episode" + (index + 1).ToString(), true), index));
      selectGlyphs1 = new AnimatedSprite("Textures/Menu/Select1", 10, 1, 1f, false);
      selectGlyphs1.Unregister();
      selectGlyphs2 = new AnimatedSprite("Textures/Menu/Select2", 10, 1, 1f, false);
      selectGlyphs2.Unregister();
      selectGlyphs3 = new AnimatedSprite("Textures/Menu/Select3", 10, 1, 1f, false);
      selectGlyphs3.Unregister();
      ingameOffset = new Vector2(100f, 15f);
      // Title-menu hit area: it starts 25 px up and left of StartPosition, is 180 px wide, and is
      // as tall as the first glyph sprite's frame count times the item height.
      frame = new Rectangle(StartPosition.X - 25, StartPosition.Y - 25, 180, selectGlyphs1.FrameCount * MenuItem.Height);
      frameIngame = ContentLoader.LoadContent<Texture2D>("Textures/Menu/Frame", true);
      skyGamepad = new GamepadCursor(ContentLoader.LoadContent<Texture2D>("Textures/Menu/SkyGamepad", true));
      RefreshGlyphs();
    }

    public void Update()
    {
      // While the game window is inactive nothing advances, including fades and the glyph timer.
      if (!engine.IsActive)
        return;
      foreach (FadingImage back in backgrounds)
        back.UpdateFade();
      // On the theme picker, the highlighted row previews that episode. The range check skips the
      // no-selection value -1 and any row beyond the loaded backgrounds. Example: row 1 sets
      // episode index 1, swaps the glyphs and sets the video page's style option to "EPISODE 2".
      if (current is ThemePickerMenu && (int) EpisodeTheme.CurrentEpisode != current.SelectedIndex() && current.SelectedIndex() > -1 && current.SelectedIndex() < backgrounds.Count)
      {
        EpisodeTheme.CurrentEpisode = (EpisodeTheme.EpisodeId) current.SelectedIndex();
        RefreshGlyphs();
        menu[MenuPage.Video].FindItem<OptionMenuItem>(MenuOption.Style).SelectItem("EPISODE " + ((int) EpisodeTheme.CurrentEpisode + 1).ToString());
      }
      timerGliphs?.Update();
      // An open popup is modal: it gets the update instead of the menu. On the frame it closes,
      // the method returns early, so the press that closed it is not also handled by the menu.
      if (popup != null)
      {
        popup.Update();
        if (popup.IsClosed())
        {
          popup = null;
          return;
        }
      }
      else
      {
        if (Input.IsHelpPressed())
          popup = engine.Help;
        // The cursor target and its blink only advance on the three binding pages.
        if (current == menu[MenuPage.Keyboard] || current == menu[MenuPage.KeyboardMove] || current == menu[MenuPage.Gamepad])
          skyGamepad.UpdateTarget(current.GetSelectedAction());
        // A click inside the menu area takes priority over cancel and confirm. It first moves the
        // selection to the row under the mouse, so the clicked row is the one activated.
        if (Input.Mouse.IsPressed(MouseButton.Left) && Input.Mouse.IsOver(GetMenuBounds()))
        {
          current.SelectItemAtMouse();
          current.ActivateSelected();
        }
        else if (Input.IsCancelPressed())
          current.ActivateBack();
        else if (Input.IsConfirmPressed(false))
          current.ActivateSelected();
        if (Input.IsDownPressed())
          current.SelectNext();
        if (Input.IsUpPressed())
          current.SelectPrevious();
        // With nothing selected, any key or gamepad button press also puts the selection on row 0.
        if (current.HasNoSelection() && (Input.Keyboard.AnyKeyDown() || Input.Gamepad.AnyButtonPressed()))
          current.SelectIndex(0);
        // Moving the mouse off the menu area clears the selection with -1, which the check above
        // turns back into row 0 on the next key press.
        if (Input.Mouse.HasMoved())
        {
          if (Input.Mouse.IsOver(GetMenuBounds()))
            current.SelectItemAtMouse();
          else
            current.SelectIndex(-1);
        }
        // A new selection makes the glyphs visible at once, so episode Two's blink restarts from
        // the on state.
        if (current.SelectionChanged())
          showGliphs = true;
        if (Input.IsRightPressed())
          current.AdjustRight();
        if (Input.IsLeftPressed())
          current.AdjustLeft();
      }
    }

    public void DrawMenu(SpriteBatch spriteBatch)
    {
      foreach (FadingImage backround in backgrounds)
        backround.Draw(spriteBatch);
      // Passing null draws the items without selection glyphs; this is how the blink hides them.
      current.DrawItems(spriteBatch, showGliphs ? selectGlyphs : null);
      skyGamepad.Draw(spriteBatch, DisplayWindow.Width - 48);
      popup?.Draw(spriteBatch);
    }

    /// <summary>
    /// Expects the caller to have begun spriteBatch, and leaves it begun for the caller to end. It
    /// ends and restarts the batch twice: first to draw the frame under the episode tint from
    /// ShaderEffects, then to return to an untinted immediate batch with point sampling for the
    /// items, cursor and popup.
    /// </summary>
    public void DrawIngame(SpriteBatch spriteBatch)
    {
      if (engine.MenuSystem.GetInGame())
      {
        ShapeDrawer.DrawRectangleAt(spriteBatch, 0.0f, 0.0f, DisplayWindow.Width, DisplayWindow.Height, new Color(Color.Black, 0.4f), 0f);
        spriteBatch.End();
        ShaderEffects.BeginColorTint(spriteBatch, EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.CurrentEpisode));
        // Subtracting ingameOffset undoes the shift added in StartIngame, so the items sit 100 px
        // right of and 15 px below the frame's corner.
        SpriteBatchExtensions.DrawTexture(spriteBatch, frameIngame, StartPosition.ToVector2() - ingameOffset, SpriteEffects.None, null, null, 1f, 0f);
        spriteBatch.End();
        spriteBatch.Begin(SpriteSortMode.Immediate, null, SamplerState.PointClamp, null, null, null);
        current.DrawItems(spriteBatch, null);
        skyGamepad.Draw(spriteBatch, DisplayWindow.Width - 48);
        popup?.Draw(spriteBatch);
      }
    }

    public void ToggleFullscreen()
    {
      (menu[MenuPage.Video] as DisplayOptionsMenu).ToggleFullscreen();
    }

    /// <summary>
    /// Saves the current settings before returning to the parent page named by the current screen.
    /// </summary>
    public void GoBack()
    {
      GameSettings.Save();
      current = menu[current.ParentPage()];
      current.OnOpen();
    }

    public void CancelMenu()
    {
      skyGamepad.Hide();
      CancelChanges();
    }

    /// <summary>
    /// Discards unsaved edits by reloading settings and refreshing the widgets, then goes to the
    /// parent page. CancelMenu does the same and also hides the gamepad picture.
    /// </summary>
    public void CancelChanges()
    {
      GameSettings.Load();
      RefreshBindings();
      current = menu[current.ParentPage()];
      current.OnOpen();
    }
  }
}
