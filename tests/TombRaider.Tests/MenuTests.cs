/*
 * Drives the shared game's menus through GameHost. Each test runs inside Run on the game thread
 * and begins with MainMenu, directly or through OpenKeyboardPage, which returns to the main menu
 * with default bindings and half volume. It then presses keys or moves the real pointer frame by
 * frame and checks the current page, the popup, GameSettings and the saved settings file. One game
 * serves every test, so state a test would leave behind, such as fullscreen or an exit, is undone
 * or cancelled inside that test.
 */
using System.IO;
using System.Reflection;
using App.Menus;
using Game;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static GameHost;

public class MenuTests
{
    [Fact]
    public void KeysMoveTheCursorOpenAPageAndGoBack()
    {
        Run(game =>
        {
            MainMenu();
            // Down and S each move the cursor one item down, so from index 0 two presses reach 2;
            // Up and W then bring it back to 0 the same way.
            Press(Keys.Down, Keys.S);
            Assert.Equal(2, Page.SelectedIndex());
            Press(Keys.Up, Keys.W);
            Assert.Equal(0, Page.SelectedIndex());
            // Up from the first item wraps to the last, index 6.
            Press(Keys.Up);
            Assert.Equal(6, Page.SelectedIndex());
            // Two Downs wrap from 6 through 0 to 1, and Enter opens that item's page.
            Press(Keys.Down, Keys.Down, Keys.Enter);
            Assert.IsType<IntroOptionsMenu>(Page);
            // Back (Backspace) returns to the main menu with the cursor still on index 1, so Space
            // alone reopens the same page, and Escape goes back as well.
            Press(Keys.Back);
            Assert.IsType<MainMenu>(Page);
            Press(Keys.Space);
            Assert.IsType<IntroOptionsMenu>(Page);
            Press(Keys.Escape);
            Assert.IsType<MainMenu>(Page);
        });
    }

    [Fact]
    public void TheMouseHoversClicksAndDragsTheVolume()
    {
        Run(game =>
        {
            MainMenu();
            // Point moves the pointer through xdotool so SDL sees real motion; merely hovering
            // over this point selects item 3, with no key pressed.
            Point(200, 232);
            Assert.Equal(3, Page.SelectedIndex());
            // The gamepad flag is set first so that the wheel turn can show that mouse input
            // clears it.
            Input.Gamepad.InUse = true;
            // a turn of the wheel, as SDL's wheel event adds it to MonoGame's mouse state
            typeof(Microsoft.Xna.Framework.Input.Mouse).GetField("ScrollY", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 120);
            Frames();
            Assert.False(Input.Gamepad.InUse);
            // A click on the hovered item opens its page, here the volume page.
            Mouse("mousedown 1");
            Mouse("mouseup 1");
            Assert.IsType<VolumeMenu>(Page);
            // Pressing on the slider opens a ValueSlider popup; dragging 60 pixels right and
            // releasing closes it and leaves the volume at 79 percent, up from the 50 that
            // MainMenu sets.
            Point(177, 155);
            Mouse("mousedown 1");
            Assert.IsType<ValueSlider>(Popup);
            Point(237, 155);
            Mouse("mouseup 1");
            Assert.Null(Popup);
            Assert.Equal(79, GameSettings.GetVolumePercent());
        });
    }

    [Fact]
    public void MovingThroughTheEpisodesChangesTheMenuTheme()
    {
        Run(game =>
        {
            MainMenu();
            // Start opens the episode list, and the cursor is put on the first episode by hand so
            // each Down is counted from a known place.
            Choose(MenuOption.Start);
            Assert.IsType<EpisodeMenu>(Page);
            Page.SelectIndex(0);
            // The menu theme follows the highlighted episode: one Down gives episode Two, and two
            // more give Four.
            Press(Keys.Down);
            Assert.Equal(EpisodeTheme.EpisodeId.Two, EpisodeTheme.CurrentEpisode);
            Press(Keys.Down, Keys.Down);
            Assert.Equal(EpisodeTheme.EpisodeId.Four, EpisodeTheme.CurrentEpisode);
        });
    }

    [Fact]
    public void SkipIntroToggledByEnterAndLeftRightIsSaved()
    {
        Run(game =>
        {
            MainMenu();
            Choose(MenuOption.Options);
            // Enter on the Skip item turns it on and updates GameSettings, the item's own state
            // and the settings file together.
            Choose(MenuOption.Skip);
            Assert.True(GameSettings.IsSkipIntro());
            Assert.True(Page.FindItem<ToggleMenuItem>(MenuOption.Skip).IsOn());
            Assert.Contains("<skipintro>true</skipintro>", File.ReadAllText(SettingsFile));
            // Right and Left each flip the toggle rather than pick a side: Right turns it off,
            // Left turns it back on, and Enter flips it once more.
            Press(Keys.Right);
            Assert.False(GameSettings.IsSkipIntro());
            Press(Keys.Left);
            Assert.True(GameSettings.IsSkipIntro());
            Assert.True(Page.FindItem<ToggleMenuItem>(MenuOption.Skip).IsOn());
            Press(Keys.Enter);
            Assert.False(GameSettings.IsSkipIntro());
        });
    }

    [Fact]
    public void FullscreenTogglesFromTheMenuAndF11AndIsSaved()
    {
        Run(game =>
        {
            MainMenu();
            Choose(MenuOption.Video);
            // Enter on Fullscreen turns it on and saves it.
            Choose(MenuOption.Fullscreen);
            Assert.True(GameSettings.IsFullscreen());
            Assert.Contains("fullscreen=\"true\"", File.ReadAllText(SettingsFile));
            // F11 flips it from anywhere and also refreshes the menu item and the file.
            Press(Keys.F11);
            Assert.False(GameSettings.IsFullscreen());
            Assert.False(Page.FindItem<ToggleMenuItem>(MenuOption.Fullscreen).IsOn());
            Assert.Contains("fullscreen=\"false\"", File.ReadAllText(SettingsFile));
            // Alt and Enter are held together for one frame, then released, which flips it back
            // on; a plain Press would send the two keys one after the other.
            Down(Keys.LeftAlt, Keys.Enter);
            Frames();
            Down();
            Frames();
            Assert.True(GameSettings.IsFullscreen());
            // A last F11 turns fullscreen off again, so the next test in the shared game does not
            // start in fullscreen.
            Press(Keys.F11);
        });
    }

    [Fact]
    public void MenuStyleTakesTheEpisodeThemesInTurn()
    {
        Run(game =>
        {
            MainMenu();
            Choose(MenuOption.Video);
            // The option is set to EPISODE 1 by hand, so the Enter that follows steps to the next
            // theme, Two.
            Page.FindItem<OptionMenuItem>(MenuOption.Style).SelectItem("EPISODE 1");
            Choose(MenuOption.Style);
            Assert.Equal(EpisodeTheme.EpisodeId.Two, EpisodeTheme.CurrentEpisode);
            // Right steps forward and wraps from Four to One; Left wraps back from One to Four.
            Press(Keys.Right, Keys.Right);
            Assert.Equal(EpisodeTheme.EpisodeId.Four, EpisodeTheme.CurrentEpisode);
            Press(Keys.Right);
            Assert.Equal(EpisodeTheme.EpisodeId.One, EpisodeTheme.CurrentEpisode);
            Press(Keys.Left);
            Assert.Equal(EpisodeTheme.EpisodeId.Four, EpisodeTheme.CurrentEpisode);
        });
    }

    [Fact]
    public void VolumeStepsByTenUpToFullIsSavedAndTheMusicFollows()
    {
        Run(game =>
        {
            MainMenu();
            Choose(MenuOption.Sound);
            Page.SelectAction(MenuOption.Volume);
            // MainMenu sets the volume to 50, so two Rights give 70, and the music player's volume
            // follows as 0.7, checked to three decimals.
            Press(Keys.Right, Keys.Right);
            Assert.Equal(70, GameSettings.GetVolumePercent());
            Assert.Equal(0.7f, MediaPlayer.Volume, 3);
            // Left steps down by 10, to 60.
            Press(Keys.Left);
            Assert.Equal(60, GameSettings.GetVolumePercent());
            // Leaving the page with Escape writes the volume to the settings file.
            Press(Keys.Escape);
            Assert.Contains("volume=\"60\"", File.ReadAllText(SettingsFile));
            Choose(MenuOption.Sound);
            Page.SelectAction(MenuOption.Volume);
            // Six steps of 10 from 60 would reach 120, but the value stops at 100.
            for (int i = 0; i < 6; i++)
                Press(Keys.Right);
            Assert.Equal(100, GameSettings.GetVolumePercent());
        });
    }

    /// <summary>
    /// Goes from the main menu through Controls to Keyboard, and the assert stops the test at once
    /// if the navigation lands on another page.
    /// </summary>
    static void OpenKeyboardPage()
    {
        MainMenu();
        Choose(MenuOption.Controls);
        Choose(MenuOption.Keyboard);
        Assert.IsType<KeyboardControlsMenu>(Page);
    }

    [Fact]
    public void AKeyPressedForAnActionIsTakenAndSaved()
    {
        Run(game =>
        {
            OpenKeyboardPage();
            // Enter on the Action row opens a KeyboardBindingEntry popup that waits for a key.
            Choose(MenuOption.KeyAction);
            Assert.IsType<KeyboardBindingEntry>(Popup);
            // J is taken at once: the popup closes, the binding changes and the settings file is
            // written.
            Press(Keys.J);
            Assert.Null(Popup);
            Assert.Equal(Keys.J, GameSettings.keyboard[PlayerAction.Action]);
            Assert.Contains("action=\"Action\" button=\"J\"", File.ReadAllText(SettingsFile));
        });
    }

    [Fact]
    public void AKeyThatIsBoundOrExcludedIsRefused()
    {
        Run(game =>
        {
            OpenKeyboardPage();
            Choose(MenuOption.KeyAction);
            // W is already bound to Step, and Enter, F1 and OemComma are refused as well, so the
            // popup stays open through all four presses.
            Press(Keys.W, Keys.Enter, Keys.F1, Keys.OemComma);
            Assert.NotNull(Popup);
            // Q, the key that ResetBindings gives to Action in ResetRestoresTheDefaultsAndSaysSo,
            // is accepted, and Step keeps W.
            Press(Keys.Q);
            Assert.Null(Popup);
            Assert.Equal(Keys.Q, GameSettings.keyboard[PlayerAction.Action]);
            Assert.Equal(Keys.W, GameSettings.keyboard[PlayerAction.Step]);
            // Enter reopens the popup on the same row, and Escape closes it without changing the
            // binding.
            Press(Keys.Enter, Keys.Escape);
            Assert.Null(Popup);
            Assert.Equal(Keys.Q, GameSettings.keyboard[PlayerAction.Action]);
        });
    }

    [Fact]
    public void GamepadMoveChoiceSkipsAStickThatAnActionUses()
    {
        Run(game =>
        {
            MainMenu();
            // Jump is moved onto the left stick's up direction before the gamepad page opens.
            GameSettings.gamepad[PlayerAction.Jump] = GamepadButton.LSUp;
            Choose(MenuOption.Controls);
            Choose(MenuOption.Gamepad);
            // Enter steps Move's choice to RS and Right steps it on to DPad, and each change is
            // saved to the file.
            Choose(MenuOption.BtnMove);
            Assert.Equal(GamepadButton.RS, GameSettings.gamepad[PlayerAction.Move]);
            Press(Keys.Right);
            Assert.Equal(GamepadButton.DPad, GameSettings.gamepad[PlayerAction.Move]);
            Assert.Contains("action=\"Move\" button=\"DPad\"", File.ReadAllText(SettingsFile));
        });
    }

    [Fact]
    public void ResetRestoresTheDefaultsAndSaysSo()
    {
        Run(game =>
        {
            OpenKeyboardPage();
            Choose(MenuOption.KeyAction);
            // J is bound and its popup closes, so the Escape that follows leaves the keyboard
            // page, and DefaultControls is chosen on the page above it.
            Press(Keys.J, Keys.Escape);
            // Resetting puts Action back to Q, saves it and shows a MessageDialog, which Enter
            // then dismisses.
            Choose(MenuOption.DefaultControls);
            Assert.IsType<MessageDialog>(Popup);
            Assert.Equal(Keys.Q, GameSettings.keyboard[PlayerAction.Action]);
            Assert.Contains("action=\"Action\" button=\"Q\"", File.ReadAllText(SettingsFile));
            Press(Keys.Enter);
            Assert.Null(Popup);
        });
    }

    [Fact]
    public void BackDropsChangesThatWereNotSaved()
    {
        Run(game =>
        {
            OpenKeyboardPage();
            // The binding is changed in memory only, without Save.
            GameSettings.keyboard[PlayerAction.Shoot] = Keys.X;
            // Escape leaves the keyboard page and the unsaved X is dropped: Shoot is back to
            // Space, the key that MainMenu's defaults saved.
            Press(Keys.Escape);
            Assert.IsType<ControlSchemeMenu>(Page);
            Assert.Equal(Keys.Space, GameSettings.keyboard[PlayerAction.Shoot]);
        });
    }

    [Fact]
    public void HelpHasSevenPagesTurnedWithLeftAndRight()
    {
        Run(game =>
        {
            MainMenu();
            // F1 opens help as a popup from the main menu.
            Press(Keys.F1);
            var help = Assert.IsType<HelpDialog>(Popup);
            // Eight Rights stop at page 6 without wrapping, so help has pages 0 to 6.
            for (int i = 0; i < 8; i++)
                Press(Keys.Right);
            Assert.Equal(6, Get<int>(help, "page"));
            Press(Keys.Left);
            Assert.Equal(5, Get<int>(help, "page"));
            Press(Keys.Escape);
            Assert.Null(Popup);
            Assert.IsType<MainMenu>(Page);
            // Help chosen from the menu reopens the same dialog object, turned back to page 0.
            Choose(MenuOption.Help);
            Assert.Same(help, Popup);
            Assert.Equal(0, Get<int>(help, "page"));
            Press(Keys.Enter);
            Assert.Null(Popup);
        });
    }

    [Fact]
    public void ExitAsksAndQuitsOnlyWhenConfirmed()
    {
        Run(game =>
        {
            bool quit = false;
            // The handler records the exit and cancels it, so the shared game keeps running for
            // later tests.
            game.Exiting += (sender, e) => { quit = true; e.Cancel = true; };
            MainMenu();
            // Escape on the main menu asks first, and Back on the confirmation page returns
            // without quitting.
            Press(Keys.Escape);
            Assert.IsType<ExitConfirmMenu>(Page);
            Choose(MenuOption.Back);
            Assert.IsType<MainMenu>(Page);
            Assert.False(quit);
            // The main menu's own Back item opens the same confirmation, and only Confirm raises
            // Exiting.
            Choose(MenuOption.Back);
            Choose(MenuOption.Confirm);
            Assert.True(quit);
        });
    }
}
