/*
 * Builds the top-level menu. Each entry opens another page through ShowScreen, except Help, which
 * shows the engine's help popup. Exit leads to a confirmation page instead of quitting directly.
 */
using Game;

namespace App.Menus;

class MainMenu : MenuScreen
{
    public MainMenu(MainGame engine) : base(engine)
    {
        AddItem(new MenuItem(MenuOption.Start, "Start game", () => engine.MenuSystem.ShowScreen(MenuPage.Episodes, false)));
        AddItem(new MenuItem(MenuOption.Options, "Game options", () => engine.MenuSystem.ShowScreen(MenuPage.Options, false)));
        AddItem(new MenuItem(MenuOption.Video, "Video", () => engine.MenuSystem.ShowScreen(MenuPage.Video, false)));
        AddItem(new MenuItem(MenuOption.Sound, "Sound", () => engine.MenuSystem.ShowScreen(MenuPage.Sound, false)));
        // Controls is the only page here opened with the second ShowScreen argument set to true,
        // as it is on the pause menu.
        AddItem(new MenuItem(MenuOption.Controls, "Controls", () => engine.MenuSystem.ShowScreen(MenuPage.Controls, true)));
        AddItem(new MenuItem(MenuOption.Help, "Help", () => engine.MenuSystem.SetPopup(engine.Help)));
        AddItem(new MenuItem(MenuOption.Back, "Exit", () => engine.MenuSystem.ShowScreen(MenuPage.Exit, false)));
    }
}
