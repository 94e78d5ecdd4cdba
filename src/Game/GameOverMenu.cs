/*
 * Builds the game-over screen with restore, restart and main-menu choices, plus labels explaining
 * the controls. Restore and restart both hide the menu before calling the engine.
 */
namespace Game;

class GameOverMenu : MenuScreen
{
    public GameOverMenu(MainGame engine) : base(engine)
    {
        AddItem(new LabelMenuItem("GAME OVER"));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new MenuItem(MenuOption.Load, "  Restore saved game", () => LoadSaveGame()));
        AddItem(new MenuItem(MenuOption.Restart, "      Restart level", () => RestartLevel()));
        AddItem(new MenuItem(MenuOption.Back, "  Return to main menu", engine.ShowMainMenu));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new LabelMenuItem("Use the UP / DOWN keys"));
        AddItem(new LabelMenuItem("and press SELECT to confirm"));
        // Index 2 is the restore entry, past the heading and the blank row.
        SelectIndex(2);
    }

    /// <summary>
    /// Turns the restore entry on or off through the Load option's item state.
    /// </summary>
    public void SetRestoreEnabled(bool value)
    {
        this.SetItemState(MenuOption.Load, value);
    }

    private void LoadSaveGame()
    {
        engine.MenuSystem.HideMenu();
        engine.RestoreSavedGame();
    }

    private void RestartLevel()
    {
        engine.MenuSystem.HideMenu();
        engine.RestartLevel();
    }
}
