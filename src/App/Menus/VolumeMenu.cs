using Game;

namespace App.Menus;

class VolumeMenu : MenuScreen
{
    public VolumeMenu(MainGame engine) : base(engine)
    {
        // Volume Setup
        AddItem(new MenuItem(MenuOption.None, "Volume:", null));
        AddItem(new ValueSlider(MenuOption.Volume, () => OpenVolume(), () => Volume()));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.GoBack()));
        NavigateTo(MenuPage.Main);
    }

    public override void OnOpen()
    {
        ShowRootScreen();
    }

    private void OpenVolume()
    {
        if (Input.Mouse.IsPressed(MouseButton.Left))
        {
            engine.MenuSystem.SetPopup(this.FindItem<ValueSlider>(MenuOption.Volume));
        }
    }

    private void Volume()
    {
        GameSettings.SetVolume((int)this.FindItem<ValueSlider>(MenuOption.Volume).GetValue() / 100f);
    }
}
