/*
 * Declares the enums shared by menus and input: menu pages, the options shown on them, player
 * actions, and mouse buttons.
 */
using System;

namespace Game
{
    // all menu items
    public enum MenuPage
    {
        Main,
        Ingame,
        GameOver,
        Episodes,
        Options,
        Video,
        Sound,
        Controls,
        Keyboard,
        KeyboardMove,
        Gamepad,
        Exit
    }

    public enum MenuOption
    {
        Start,
        Restart,
        Load,
        Help,
        Stop,
        Episode1,
        Episode2,
        Episode3,
        Episode4,
        Options,
        Video,
        Sound,
        Controls,
        Skip,
        Fullscreen,
        Style,
        Volume,
        ContinuousMusic,
        Keyboard,
        Gamepad,
        DefaultControls,
        KeyMove,
        KeyUp,
        KeyDown,
        KeyLeft,
        KeyRight,
        KeyStep,
        KeyJump,
        KeyAction,
        KeyShoot,
        KeyInventory,
        /// <summary>
        /// Each Btn option matches a Key option with the same suffix. The four direction keys have
        /// only Key entries.
        /// </summary>
        BtnMove,
        BtnStep,
        BtnJump,
        BtnAction,
        BtnShoot,
        BtnInventory,
        Apply,
        Back,
        Confirm,
        /// <summary>
        /// None comes last, after every real option.
        /// </summary>
        None
    }

    // actions
    public enum PlayerAction
    {
        Up,
        Down,
        Right,
        Left,
        Move,
        Step,
        Jump,
        Action,
        Shoot,
        Inventory
    }

    // mouse
    public enum MouseButton
    {
        Left,
        Right,
        Middle,
        Extra1,
        Extra2,
        WheelUp,
        WheelDown,
        /// <summary>
        /// The wheel directions are treated as buttons; None is the last value.
        /// </summary>
        None
    }
}
