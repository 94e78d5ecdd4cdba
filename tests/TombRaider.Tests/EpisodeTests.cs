/*
 * xUnit tests that drive the running game through GameHost helpers: they choose menu entries,
 * press and hold keys, wait on conditions and read fields by name. They cover starting episodes
 * and their intro pages, the skip-intro setting, the first pickup and enemy room of each shipped
 * level, the pause menu and its sub-pages, restarting, dying, and loading after a save crystal.
 */
using System.Collections.Generic;
using System.IO;
using App.Menus;
using Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static GameHost;

public class EpisodeTests
{
    /// <summary>
    /// Room layout passed to Room() by the tests that build their own level.
    /// </summary>
    const string Ground = ".......... .......... .......... #________#";

    /// <summary>
    /// Goes from the main menu to Start, then the episode entry, then Load.
    /// </summary>
    static void StartEpisode(MenuOption episode)
    {
        MainMenu();
        Choose(MenuOption.Start);
        Choose(episode);
        Load();
    }

    /// <summary>The intro pages shown, each continued with the key once it may be.</summary>
    static List<int> ReadIntro(Keys key)
    {
        var pages = new List<int>();
        while (Screen is IntroScreen intro)
        {
            // Waits until the page may be continued or the screen has left the intro; in the
            // second case the loop ends.
            Until(() => Screen != intro || Get<bool>(intro, "canContinue"));
            if (Screen != intro)
                break;
            int page = Get<int>(intro, "current");
            pages.Add(page);
            // Only the first page gets the key under test, and later pages get Enter. So Episode 4
            // with W records [0, 2], while Episode 1 with Enter records [0, 1, 2].
            Press(pages.Count == 1 ? key : Keys.Enter);
            // Waiting for the page number to change stops the next pass from recording the same
            // page twice.
            Until(() => Screen != intro || Get<int>(intro, "current") != page);
        }
        Load();
        return pages;
    }

    [Fact]
    public void AnEpisodeWithoutItsRoomsFileIsNotAvailable()
    {
        Run(game =>
        {
            // The rooms file is moved away and put back in finally, so other tests still find it
            // even if starting throws.
            File.Move("Content/Rooms3.dat", "Content/Rooms3.away");
            try
            {
                StartEpisode(MenuOption.Episode3);
            }
            finally
            {
                File.Move("Content/Rooms3.away", "Content/Rooms3.dat");
            }
            // The failed start must leave a MessageDialog with this message over the menu screen.
            Assert.Equal("Episode not available.", Get<string>(Assert.IsType<MessageDialog>(Popup), "message"));
            Assert.IsType<MenuGameScreen>(Screen);
        });
    }

    [Fact]
    public void EpisodeOneShowsItsStoryAndHintPagesThenTheLevel()
    {
        Run(game =>
        {
            StartEpisode(MenuOption.Episode1);
            Assert.Equal(new[] { 0, 1, 2 }, ReadIntro(Keys.Enter));
            // The level after the intro has the episode's floor index: 1 here, and 4 and 2 in the
            // tests below.
            Assert.Equal(1, Assert.IsType<DungeonScreen>(Screen).GetFloorIndex());
        });
    }

    [Fact]
    public void TheStepKeySkipsTheStoryOfEpisodeFourToItsHint()
    {
        Run(game =>
        {
            StartEpisode(MenuOption.Episode4);
            Assert.Equal(new[] { 0, 2 }, ReadIntro(Keys.W));
            Assert.Equal(4, Assert.IsType<DungeonScreen>(Screen).GetFloorIndex());
        });
    }

    [Fact]
    public void TheStepKeyDoesNotSkipTheStoryOfEpisodeOne()
    {
        Run(game =>
        {
            StartEpisode(MenuOption.Episode1);
            var intro = (IntroScreen)Screen;
            Until(() => Get<bool>(intro, "canContinue"));
            // After W and 60 frames, the first page is still shown and may still be continued, so
            // W neither turned the page nor blocked continuing.
            Press(Keys.W);
            Frames(60);
            Assert.Equal(0, Get<int>(intro, "current"));
            Assert.True(Get<bool>(intro, "canContinue"));
        });
    }

    [Fact]
    public void WithSkipIntroTheEpisodeStartsAtTheLevel()
    {
        Run(game =>
        {
            // ToggleSkipIntro flips the setting, so the second call in finally restores it even if
            // starting fails.
            GameSettings.ToggleSkipIntro();
            try
            {
                StartEpisode(MenuOption.Episode2);
            }
            finally
            {
                GameSettings.ToggleSkipIntro();
            }
            Assert.Equal(2, Assert.IsType<DungeonScreen>(Screen).GetFloorIndex());
        });
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void EachShippedLevelHasAPickupAndANextRoomWithAnEnemy(int episode)
    {
        Run(game =>
        {
            MainMenu();
            game.ShowLevel(episode);
            Load();
            var level = (DungeonScreen)Screen;
            Down(Keys.Right);
            // Walks right until Lara gets the Down prompt. Holding Down there must put a non-empty
            // message in the HUD.
            Until(() => level.GetPlayer().GetPrompt() == Player.Prompt.Down, 50);
            Down();
            Hold(Keys.Down, 3);
            Assert.NotEqual("", Get<string>(level.GetHud(), "message"));
            Level first = level.GetCurrentRoom();
            // Then walks right until the current room changes; the first entity in that room must
            // be an Enemy.
            Down(Keys.Up);
            Frames(2);
            Down(Keys.Right);
            Until(() => level.GetCurrentRoom() != first, 100);
            Down();
            Assert.IsAssignableFrom<Enemy>(Get<List<Entity>>(level.GetCurrentRoom(), "entities")[0]);
        });
    }

    [Fact]
    public void EscapePausesThePlayOverTheLevelUntilContinued()
    {
        Run(game =>
        {
            Player lara = Level(Floor(2, 3, true, Room(Ground))).GetPlayer();
            Assert.False(game.IsMouseVisible);
            // Escape opens the PauseMenu in-game and shows the mouse. Holding Right for 5 must
            // leave Lara at tile (2, 3), while after Back, holding Right for 10 must move her.
            Press(Keys.Escape);
            Assert.True(game.MenuSystem.GetInGame());
            Assert.IsType<PauseMenu>(Page);
            Assert.True(game.IsMouseVisible);
            Hold(Keys.Right, 5);
            Assert.Equal(new Point(2, 3), lara.TilePosition());
            Choose(MenuOption.Back);
            Assert.False(game.MenuSystem.GetInGame());
            Assert.False(game.IsMouseVisible);
            Hold(Keys.Right, 10);
            Assert.NotEqual(new Point(2, 3), lara.TilePosition());
        });
    }

    [Fact]
    public void ThePauseMenuIsDrawnInAFrameOfTheEpisodesColour()
    {
        Run(game =>
        {
            DungeonScreen level = Level(Floor(2, 3, true, Room(Ground)));
            EpisodeTheme.CurrentEpisode = EpisodeTheme.EpisodeId.Two;
            Press(Keys.Escape);
            var pixel = new Color[1];
            // Reads the pixel at (125, 425). Each channel must equal the accent channel times
            // 80/255 with integer division, or one more. For example, accent red 200 gives 16000 /
            // 255 = 62, so 62 or 63 passes.
            level.GetData(0, new Rectangle(125, 425, 1, 1), pixel, 0, 1);
            Color accent = EpisodeTheme.GetEpisodeAccentColor(EpisodeTheme.EpisodeId.Two);
            Assert.InRange(pixel[0].R, 80 * accent.R / 255, 80 * accent.R / 255 + 1);
            Assert.InRange(pixel[0].G, 80 * accent.G / 255, 80 * accent.G / 255 + 1);
            Assert.InRange(pixel[0].B, 80 * accent.B / 255, 80 * accent.B / 255 + 1);
        });
    }

    [Fact]
    public void F1InPlayOpensThePauseMenuWithTheHelp()
    {
        Run(game =>
        {
            Level(Floor(2, 3, true, Room(Ground)));
            Press(Keys.F1);
            Assert.True(game.MenuSystem.GetInGame());
            // F1 opens the pause menu with a HelpDialog popup, and Escape then closes only the
            // popup.
            Assert.IsType<HelpDialog>(Popup);
            Press(Keys.Escape);
            Assert.Null(Popup);
            Assert.IsType<PauseMenu>(Page);
        });
    }

    [Fact]
    public void ThePauseMenuOpensVideoSoundAndControlsAndComesBack()
    {
        Run(game =>
        {
            Level(Floor(2, 3, true, Room(Ground)));
            Press(Keys.Escape);
            Choose(MenuOption.Video);
            Assert.IsType<DisplayOptionsMenu>(Page);
            // The video page opens with Back selected, so Enter returns to the pause menu; the
            // sound and controls pages are left with Escape.
            Assert.Equal(MenuOption.Back, Page.GetSelectedAction());
            Press(Keys.Enter);
            Assert.IsType<PauseMenu>(Page);
            Choose(MenuOption.Sound);
            Assert.IsType<VolumeMenu>(Page);
            Press(Keys.Escape);
            Choose(MenuOption.Controls);
            Assert.IsType<ControlSchemeMenu>(Page);
            Press(Keys.Escape);
            Assert.IsType<PauseMenu>(Page);
            Assert.True(game.MenuSystem.GetInGame());
        });
    }

    [Fact]
    public void RestartLevelShowsTheHintPageAgainUnlessTheIntroIsSkipped()
    {
        Run(game =>
        {
            DungeonScreen level = Level(Floor(2, 3, true, Room(Ground)));
            Press(Keys.Escape);
            Choose(MenuOption.Restart);
            Load();
            var intro = Assert.IsType<IntroScreen>(Screen);
            Until(() => Get<bool>(intro, "canContinue"));
            // Restarting shows the intro again starting at page 2, not 0. With skip-intro on,
            // restarting goes straight to a level with floor index 4 and leaves the menu.
            Assert.Equal(2, Get<int>(intro, "current"));
            GameSettings.ToggleSkipIntro();
            try
            {
                Level(Floor(2, 3, true, Room(Ground)));
                Press(Keys.Escape);
                Choose(MenuOption.Restart);
                Load();
            }
            finally
            {
                GameSettings.ToggleSkipIntro();
            }
            Assert.Equal(4, Assert.IsType<DungeonScreen>(Screen).GetFloorIndex());
            Assert.False(game.MenuSystem.GetInGame());
        });
    }

    [Fact]
    public void ThePauseMenuReturnsToTheMainMenu()
    {
        Run(game =>
        {
            Level(Floor(2, 3, true, Room(Ground)));
            Press(Keys.Escape);
            Choose(MenuOption.Stop);
            Load();
            Assert.IsType<MenuGameScreen>(Screen);
            Assert.IsType<MainMenu>(Page);
            Assert.False(game.MenuSystem.GetInGame());
        });
    }

    /// <summary>
    /// Deals 100 damage, then waits until the in-game menu shows a GameOverMenu.
    /// </summary>
    static void Die(MainGame game, Player lara)
    {
        lara.TakeDamage(100);
        Until(() => game.MenuSystem.GetInGame() && Page is GameOverMenu, 200);
    }

    [Fact]
    public void AtZeroHealthLaraDiesAndWithoutASaveTheGameOverMenuCannotRestore()
    {
        Run(game =>
        {
            DungeonScreen level = Level(Floor(2, 3, true, Room(Ground)));
            Die(game, level.GetPlayer());
            // With no save yet, the Load entry is hidden, and Restart leads to the intro screen
            // outside the menu.
            Assert.True(Page.FindItem<MenuItem>(MenuOption.Load).Hidden);
            Choose(MenuOption.Restart);
            Load();
            Assert.IsType<IntroScreen>(Screen);
            Assert.False(game.MenuSystem.GetInGame());
        });
    }

    [Fact]
    public void AfterASaveCrystalTheGameOverMenuRestoresTheSavedGame()
    {
        Run(game =>
        {
            DungeonScreen level = Level(Floor(1, 3, true, Room(Ground, 14, 3, 3)));
            Down(Keys.Right);
            Until(() => level.GetPlayer().GetPrompt() == Player.Prompt.Down, 30);
            Down();
            Hold(Keys.Down, 3);
            // The HUD message confirms the save, and Lara's tile at that moment is what Load must
            // restore.
            Assert.Equal("Save crystal - the game has been saved", Get<string>(level.GetHud(), "message"));
            Point saved = level.GetPlayer().TilePosition();
            Hold(Keys.Up, 3);
            Hold(Keys.Right, 10);
            Die(game, level.GetPlayer());
            // After moving away and dying, Load must be visible. It must resume play at the saved
            // tile with health 100 and an empty entity list in the room.
            Assert.False(Page.FindItem<MenuItem>(MenuOption.Load).Hidden);
            Choose(MenuOption.Load);
            Assert.False(game.MenuSystem.GetInGame());
            Assert.Equal(saved, level.GetPlayer().TilePosition());
            Assert.Equal(100, (int)level.GetPlayer().GetHealth());
            Assert.Empty(Get<List<Entity>>(level.GetCurrentRoom(), "entities"));
        });
    }

    [Fact]
    public void TheGameOverMenuReturnsToTheMainMenu()
    {
        Run(game =>
        {
            DungeonScreen level = Level(Floor(2, 3, true, Room(Ground)));
            Die(game, level.GetPlayer());
            // Back on the game-over menu leads to the main menu.
            Choose(MenuOption.Back);
            Load();
            Assert.IsType<MainMenu>(Page);
        });
    }
}
