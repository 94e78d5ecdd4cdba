/*
 * Keeps the game window that Attach stores, and sets its title, position and border; Attach must
 * run before CenterWindow or SetBorderless. The fixed base size and the desktop resolution are
 * read when the type initialises.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game;

static class DisplayWindow
{
    private static GameWindow gameWindow;

    public static void Attach(GameWindow window)
    {
        gameWindow = window;
        window.Title = "Tomb Raider Apocalypse";
    }

    public static void CenterWindow()
    {
        // Subtracts the scaled half size of the window from the screen centre and clamps at 0: if
        // ScaleToPixels(Center) returned 720 on a 1280-wide display, 640 - 720 clamps to 0.
        gameWindow.Position = new Point(Math.Max(0, SystemResolution.Width / 2 - GameSettings.ScaleToPixels(Center)), Math.Max(0, SystemResolution.Height / 2 - GameSettings.ScaleToPixels(Middle)));
    }

    public static void SetBorderless(bool value)
    {
        gameWindow.IsBorderless = value;
    }

    public static readonly System.Drawing.Size SystemResolution = new System.Drawing.Size(GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height);

    public static readonly int Width = 720;

    public static readonly int Height = 576;

    /// <summary>
    /// Static fields initialise in text order, so Width and Height must stay above Center and
    /// Middle, which come to 360 and 288.
    /// </summary>
    public static readonly int Center = Width / 2;

    public static readonly int Middle = Height / 2;
}
