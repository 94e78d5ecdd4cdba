/*
 * Lists the four episodes. Choosing one sets the current episode and checks that its room data
 * exists. It then calls ShowLevel when skip intro is set, or LoadLevel otherwise. Back calls
 * CancelChanges instead of GoBack.
 */
using Game;

namespace App.Menus;

class EpisodeMenu : ThemePickerMenu
{
    public EpisodeMenu(MainGame engine) : base(engine)
    {
        AddItem(new MenuItem(MenuOption.Episode1, "Episode 1", () => StartGame(1)));
        AddItem(new MenuItem(MenuOption.Episode2, "Episode 2", () => StartGame(2)));
        AddItem(new MenuItem(MenuOption.Episode3, "Episode 3", () => StartGame(3)));
        AddItem(new MenuItem(MenuOption.Episode4, "Episode 4", () => StartGame(4)));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.CancelChanges()));
        SetParentPage(MenuPage.Main);
    }

    private void StartGame(int episode)
    {
        // Set the Episode
        EpisodeTheme.CurrentEpisode = (EpisodeTheme.EpisodeId)(episode - 1);

        // Check Rooms File
        if (!ContentLoader.ContentExists($"Rooms{episode}", "dat"))
        {
            engine.MenuSystem.SetPopup(new MessageDialog(MenuOption.Episode3, "Episode not available.", 1));
            return;
        }

        // Check Skip Intro
        if (GameSettings.IsSkipIntro())
        {
            engine.ShowLevel(episode);
        }
        else
        {
            engine.LoadLevel(episode);
        }
    }
}
