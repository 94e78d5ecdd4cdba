/*
 * Tests of start-up behaviour run through the statically imported GameHost helpers, mostly inside
 * Run callbacks that hand over the live game. They check that the main menu and its music appear
 * at start, that a missing settings file is rewritten with defaults, that a long error log keeps
 * its newer half, and that a failed content load is logged and shown and closes the game.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Menus;
using Game;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static GameHost;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuWithItsMusic()
    {
        Run(game =>
        {
            MainMenu();
            Assert.IsType<MenuGameScreen>(Screen);
            Assert.IsType<MainMenu>(Page);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.True(game.IsMouseVisible);
        });
    }

    [Fact]
    public void MissingSettingsAreWrittenWithTheDefaults()
    {
        Run(game =>
        {
            File.Delete(SettingsFile);
            GameSettings.Load();
            string settings = File.ReadAllText(SettingsFile);
            Assert.Contains("volume=\"50\"", settings);
            Assert.Contains("fullscreen=\"false\"", settings);
            Assert.Contains("action=\"Shoot\" button=\"Space\"", settings);
        });
    }

    static string ErrorFile => Path.Combine(AppContext.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".error.log");

    [Fact]
    public void ALongErrorLogIsCutToItsNewerHalf()
    {
        File.WriteAllLines(ErrorFile, Enumerable.Range(0, 300).Select(i => "line " + i));
        ErrorLog.TrimLog();
        string[] lines = File.ReadAllLines(ErrorFile);
        Assert.Equal(150, lines.Length);
        Assert.Equal("line 150", lines[0]);
    }

    [Fact]
    public void AnErrorIsAppendedToTheLogShownAndClosesTheGame()
    {
        Run(game =>
        {
            bool closed = false;
            // Cancelling the exit records the close request but keeps the game alive for the rest
            // of the callback.
            game.Exiting += (sender, e) => { closed = true; e.Cancel = true; };
            // The seeded entry shows that the new error is appended rather than overwriting the
            // log.
            File.WriteAllText(ErrorFile, "earlier" + Environment.NewLine);
            var shown = new StringWriter();
            TextWriter stderr = Console.Error;
            // Captures the error text shown on Console.Error; the finally block restores the real
            // stream for later tests.
            Console.SetError(shown);
            try
            {
                Assert.Null(ContentLoader.LoadContent<Texture2D>("Textures/Missing"));
                // Advancing frames lets the game react to the failed load before closed is
                // checked.
                Frames();
            }
            finally
            {
                Console.SetError(stderr);
                // Clears the private static flag through reflection so the error state does not
                // carry into later tests.
                typeof(MainGame).GetField("criticalError", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            }
            Assert.True(closed);
            Assert.StartsWith("earlier", File.ReadAllText(ErrorFile));
            Assert.Contains("Could not load Textures/Missing", File.ReadAllText(ErrorFile));
            Assert.Contains("Could not load Textures/Missing", shown.ToString());
        });
    }
}
