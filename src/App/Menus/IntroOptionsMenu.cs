/*
 * Offers a single skip-intro toggle. Choosing it, or pressing left or right on it, flips both the
 * displayed toggle and the stored setting. Back returns to the previous screen.
 */
using Game;

namespace App.Menus;

class IntroOptionsMenu : MenuScreen
{
    public IntroOptionsMenu(MainGame engine) : base(engine)
    {
        AddItem(new MenuItem(MenuOption.None, "Skip intro:", null));
        AddItem(new ToggleMenuItem(MenuOption.Skip, () => ToggleSkipIntro(), false));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.GoBack()));
        SetParentPage(MenuPage.Main);
    }

    private void ToggleSkipIntro()
    {
        // The display and the setting are flipped together so they stay in step; the toggle is
        // built unset.
        this.FindItem<ToggleMenuItem>(MenuOption.Skip).Toggle();
        GameSettings.ToggleSkipIntro();
    }

    public override void AdjustLeft()
    {
        // Left and right both toggle, since the option has only two states.
        if (this.IsItemSelected(MenuOption.Skip))
        {
            ToggleSkipIntro();
            return;
        }
        base.AdjustLeft();
    }

    public override void AdjustRight()
    {
        if (this.IsItemSelected(MenuOption.Skip))
        {
            ToggleSkipIntro();
            return;
        }
        base.AdjustRight();
    }
}
