/*
 * Builds the display options screen, pairing label rows with a fullscreen toggle and an episode
 * style selector. Choosing either control, or pressing left or right on it, goes to the same
 * handlers. These handlers update both the item shown on screen and the stored setting or episode
 * theme. Opening the screen enables the style selector only when no game is in progress.
 */
using Game;

namespace App.Menus;

class DisplayOptionsMenu : MenuScreen
{
    public DisplayOptionsMenu(MainGame engine) : base(engine)
    {
        AddItem(new MenuItem(MenuOption.None, "Fullscreen:", null));
        AddItem(new ToggleMenuItem(MenuOption.Fullscreen, () => ToggleFullscreen(), false));
        AddItem(new MenuItem(MenuOption.Style, "Menu style:", null));
        AddItem(new OptionMenuItem(MenuOption.Style, "", new string[] { "EPISODE 1", "EPISODE 2", "EPISODE 3", "EPISODE 4" }, () => MenuSelect()));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.GoBack()));
        SetParentPage(MenuPage.Main);
    }

    public override void OnOpen()
    {
        // Style changes are allowed only while EpisodeTheme.Ingame is false.
        SetItemState(MenuOption.Style, !EpisodeTheme.Ingame);
        SetParentToRoot();
    }

    public void ToggleFullscreen()
    {
        // Flips the displayed toggle first and then the setting, so both change together on every
        // call.
        this.FindItem<ToggleMenuItem>(MenuOption.Fullscreen).Toggle();
        GameSettings.ToggleFullscreen();
    }

    private void MenuSelect()
    {
        MenuSelect(true);
    }

    private void MenuSelect(bool right = true)
    {
        if (right)
        {
            this.FindItem<OptionMenuItem>(MenuOption.Style).Advance();
        }
        else
        {
            this.FindItem<OptionMenuItem>(MenuOption.Style).Retreat();
        }
        // The selected index is cast to EpisodeId, so the four option strings must stay in enum
        // order: index 1 selects the second EpisodeId value.
        EpisodeTheme.CurrentEpisode = (EpisodeTheme.EpisodeId)this.FindItem<OptionMenuItem>(MenuOption.Style).SelectedIndex;
        // Glyphs are refreshed after the episode changes so the menus draw in the new style.
        engine.MenuSystem.RefreshGlyphs();
    }

    public override void AdjustRight()
    {
        // Fullscreen has only two states, so left and right both just toggle it.
        if (this.IsItemSelected(MenuOption.Fullscreen))
        {
            ToggleFullscreen();
            return;
        }
        if (this.IsItemSelected(MenuOption.Style))
        {
            MenuSelect(true);
            return;
        }
        base.AdjustRight();
    }

    public override void AdjustLeft()
    {
        if (this.IsItemSelected(MenuOption.Fullscreen))
        {
            ToggleFullscreen();
            return;
        }
        if (this.IsItemSelected(MenuOption.Style))
        {
            MenuSelect(false);
            return;
        }
        base.AdjustLeft();
    }
}
