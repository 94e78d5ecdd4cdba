/*
 * Builds the in-game pause screen: a heading, resume and restart actions, shortcuts to the video,
 * sound and controls pages, and a return to the main menu.
 */
using Game;

namespace App.Menus;

class PauseMenu : MenuScreen
{
    public PauseMenu(MainGame engine) : base(engine)
    {
        // Pause Menu
        AddItem(new LabelMenuItem("GAME IS PAUSED"));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new MenuItem(MenuOption.Back, "Continue game", () => engine.MenuSystem.HideMenu()));
        AddItem(new MenuItem(MenuOption.Restart, "Restart level", () => RestartLevel()));
        AddItem(new MenuItem(MenuOption.Video, "Video", () => engine.MenuSystem.ShowScreen(MenuPage.Video, false)));
        AddItem(new MenuItem(MenuOption.Sound, "Sound", () => engine.MenuSystem.ShowScreen(MenuPage.Sound, false)));
        AddItem(new MenuItem(MenuOption.Controls, "Controls", () => engine.MenuSystem.ShowScreen(MenuPage.Controls, true)));
        AddItem(new MenuItem(MenuOption.Stop, "Return to main menu", engine.ShowMainMenu));
        // Index 2 is "Continue game", past the heading and the blank row, so confirming at once
        // resumes play.
        SelectIndex(2);
    }

    private void RestartLevel()
    {
        // The menu is hidden before the level restarts, in the same order GameOverMenu uses.
        engine.MenuSystem.HideMenu();
        engine.RestartLevel();
    }
}
