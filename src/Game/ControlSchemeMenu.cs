/*
 * Lets the player open the keyboard or gamepad binding pages, or restore the default bindings.
 * Reset restores the defaults, saves them, refreshes the bindings the menus show and confirms with
 * a message popup. Back calls CancelMenu.
 */
namespace Game;

class ControlSchemeMenu : MenuScreen
{
    public ControlSchemeMenu(MainGame engine) : base(engine)
    {
        AddItem(new MenuItem(MenuOption.Keyboard, "Keyboard", () => engine.MenuSystem.ShowScreen(MenuPage.Keyboard, false)));
        AddItem(new MenuItem(MenuOption.Gamepad, "Gamepad", () => engine.MenuSystem.ShowScreen(MenuPage.Gamepad, false)));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new MenuItem(MenuOption.DefaultControls, "Reset", () => ResetControls()));
        AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.CancelMenu()));
        SetParentPage(MenuPage.Main);
    }

    public override void OnOpen()
    {
        SetParentToRoot();
    }

    private void ResetControls()
    {
        GameSettings.ResetBindings();
        // Save runs right after the reset, and RefreshBindings runs before the popup, so the
        // binding screens show the defaults.
        GameSettings.Save();
        engine.MenuSystem.RefreshBindings();
        engine.MenuSystem.SetPopup(new MessageDialog(MenuOption.Help, "Controls reset to default.", 1));
    }
}
