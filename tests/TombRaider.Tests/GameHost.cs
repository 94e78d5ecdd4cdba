using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using App.Menus;
using Game;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The one MainGame of the test process, run on a thread of its own as the program runs it on
/// its main thread. A frame is what MonoGame's loop does: the game's tick, then the work that
/// the loading threads hand to the UI thread. Keys arrive in MonoGame's keyboard state.
/// </summary>
static class GameHost
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static readonly Assembly MonoGame = typeof(Keyboard).Assembly;
    /// <summary>
    /// One background thread runs every test's action in turn, so the single MainGame is only
    /// touched from that thread.
    /// </summary>
    static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
    /// <summary>
    /// MonoGame's Threading.Run carries out work that other threads have queued for the UI thread.
    /// </summary>
    static readonly MethodInfo threadingRun = MonoGame.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", Any);
    /// <summary>
    /// MonoGame's private list of pressed keys. Changing it is how the tests press keys.
    /// </summary>
    static List<Keys> keys => (List<Keys>)typeof(Keyboard).GetField("_keys", Any).GetValue(null);
    static MainGame game;
    static object platform;
    static MethodInfo sdlRunLoop;
    static readonly string rooms4 = Path.Combine("Content", "Rooms4.dat");
    static byte[] shippedRooms4;

    static GameHost()
    {
        // Background, so the thread does not keep the test process alive.
        new Thread(() =>
        {
            foreach (Action action in work.GetConsumingEnumerable())
                action();
        }) { IsBackground = true }.Start();
    }

    /// <summary>Runs the action on the game's thread, starting the game the first time.</summary>
    public static void Run(Action<MainGame> action)
    {
        ExceptionDispatchInfo error = null;
        using (var done = new ManualResetEventSlim())
        {
            work.Add(() =>
            {
                try
                {
                    // The game is created on the first Run, on this thread.
                    game ??= Start();
                    action(game);
                }
                catch (Exception e)
                {
                    // Captured here and thrown on the caller's thread with its original stack
                    // trace.
                    error = ExceptionDispatchInfo.Capture(e);
                }
                // After every test, passed or failed, the shipped Rooms4.dat is written back and
                // all keys are released.
                File.WriteAllBytes(rooms4, shippedRooms4);
                keys?.Clear();
                done.Set();
            });
            done.Wait();
        }
        error?.Throw();
    }

    static MainGame Start()
    {
        // This must be set before MainGame is created, so MonoGame takes this thread as its main
        // thread.
        MonoGame.GetType("Microsoft.Xna.Framework.Threading").GetField("_mainThreadId", Any).SetValue(null, Environment.CurrentManagedThreadId);
        // The game then starts with default settings.
        File.Delete(SettingsFile);
        // Read before any test overwrites the file.
        shippedRooms4 = File.ReadAllBytes(rooms4);
        var started = new MainGame();
        started.RunOneFrame();
        // With a variable time step, each Tick updates once without waiting for real time to pass.
        started.IsFixedTimeStep = false;
        platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", Any).GetValue(started);
        sdlRunLoop = platform.GetType().GetMethod("SdlRunLoop", Any);
        // DungeonScreen.Update does nothing while inactive, and the test window may not have
        // focus.
        platform.GetType().GetProperty("IsActive", Any).SetValue(platform, true);
        return started;
    }

    public static string SettingsFile => Path.Combine(AppContext.BaseDirectory, "Settings");

    public static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            // One frame runs SDL's events, then the game's tick, then the queued UI work.
            sdlRunLoop.Invoke(platform, null);
            game.Tick();
            threadingRun.Invoke(null, null);
        }
    }

    /// <summary>Frames until the condition holds; fails after the given number of frames.</summary>
    public static void Until(Func<bool> condition, int limit = 3000)
    {
        for (int i = 0; !condition(); i++)
        {
            // The check comes before each frame, so at most limit frames run.
            Assert.True(i < limit, "timed out");
            Frames();
        }
    }

    /// <summary>Does the loading threads' work on the UI thread until the new screen is loaded.</summary>
    public static void Load()
    {
        Frames();
        // Only the queued work runs, with no ticks, until loading ends.
        while (Loading)
            threadingRun.Invoke(null, null);
        Frames();
    }

    /// <summary>From now on the player holds these keys, and only these.</summary>
    public static void Down(params Keys[] held)
    {
        // The held set is replaced; with no arguments all keys are released.
        keys.Clear();
        keys.AddRange(held);
    }

    public static void Hold(Keys key, int frames)
    {
        Down(key);
        Frames(frames);
        // Releasing for one frame lets the next press of the same key count as new.
        Down();
        Frames();
    }

    public static void Press(params Keys[] sequence)
    {
        foreach (Keys key in sequence)
            Hold(key, 1);
    }

    /// <summary>The player's mouse, through the X server (xdotool) as a real one reaches SDL.</summary>
    public static void Mouse(string action)
    {
        System.Diagnostics.Process.Start("xdotool", action).WaitForExit();
        Frames(2);
    }

    /// <summary>Moves the pointer to the point of the game's window.</summary>
    public static void Point(int x, int y)
    {
        // Placed one pixel left, then moved right by 1, so SDL sees a real motion event at (x, y).
        Microsoft.Xna.Framework.Input.Mouse.SetPosition(x - 1, y);
        Mouse("mousemove_relative 1 0");
    }

    /// <summary>Puts the cursor on the page's item, as the arrow keys would, and presses Enter.</summary>
    public static void Choose(MenuOption option)
    {
        // This selects the item directly and does not step to it with the arrow keys.
        Page.SelectAction(option);
        Press(Keys.Enter);
    }

    public static T Get<T>(object owner, string field) => (T)owner.GetType().GetField(field, Any).GetValue(owner);

    public static GameScreen Screen => Get<GameScreen>(game, "screen");

    public static bool Loading => Screen.IsLoading || Get<bool>(game, "isLoading");

    public static MenuScreen Page => Get<MenuScreen>(game.MenuSystem, "current");

    public static IPopup Popup => Get<IPopup>(game.MenuSystem, "popup");

    /// <summary>Back to the main menu with the default settings, as after a first start.</summary>
    public static void MainMenu()
    {
        // Each test starts from the same stored settings and with no popup.
        GameSettings.ResetBindings();
        GameSettings.SetVolume(0.5f);
        GameSettings.Save();
        game.MenuSystem.SetPopup(null);
        game.ShowMainMenu();
        Load();
        Page.SelectIndex(0);
    }

    /// <summary>
    /// A tile byte is its character's index in this string. A character not listed gives -1, which
    /// becomes byte 255 and ends the room early.
    /// </summary>
    const string Tiles = ".#??????????_?LRBh???db?aeo";

    /// <summary>
    /// A room of a rooms file: 4 rows of 10 tiles ('.' none, '#' wall, '_' floor, 'h' half wall,
    /// 'd' door, 'b' breakable floor, 'e'/'o'/'a' extending floor in, out or automatic, 'L'/'R'/'B'
    /// elevator shaft floors) and its entities.
    /// </summary>
    public static byte[] Room(string rows, params byte[] entities)
    {
        var room = new List<byte>();
        foreach (char tile in rows.Replace(" ", ""))
            room.Add((byte)Tiles.IndexOf(tile));
        room.AddRange(entities);
        // 255 ends the room, as Read expects.
        room.Add(255);
        return room.ToArray();
    }

    /// <summary>A rooms file: one floor of rooms side by side, Lara on the first one's tile.</summary>
    public static byte[] Floor(int x, int y, bool right, params byte[][] rooms)
    {
        // 252 starts a floor of rooms.Length by 1 rooms. Then comes 253 (facing right) or 254, and
        // Lara's tile. A tile above 255 wraps when cast to byte.
        var file = new List<byte> { 252, (byte)rooms.Length, 1, (byte)(right ? 253 : 254), (byte)x, (byte)y };
        foreach (byte[] room in rooms)
            file.AddRange(room);
        return file.ToArray();
    }

    /// <summary>
    /// Starts the level that the test writes as episode 4's rooms file (the shipped one is
    /// put back after the test).
    /// </summary>
    public static DungeonScreen Level(params byte[] rooms)
    {
        // Overwrites episode 4's rooms file. Run writes the shipped one back after the test.
        File.WriteAllBytes(rooms4, rooms);
        game.MenuSystem.HideMenu();
        game.ShowLevel(4);
        Load();
        return (DungeonScreen)Screen;
    }
}
