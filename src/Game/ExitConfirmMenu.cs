/*
 * Asks the player to confirm quitting: one entry backs out through CancelChanges and the other
 * calls the engine's QuitGame.
 */
namespace Game;

class ExitConfirmMenu : MenuScreen
{
    public ExitConfirmMenu(MainGame engine) : base(engine)
    {
        AddItem(new MenuItem(MenuOption.Back, "Don't exit", () => engine.MenuSystem.CancelChanges()));
        AddItem(new MenuItem(MenuOption.Confirm, "Exit now", engine.QuitGame));
        SetParentPage(MenuPage.Main);
    }
}
