/*
 * Shows a single volume slider. Choosing it with the left mouse button held opens the slider as a
 * popup, and each applied value is passed to GameSettings as a fraction.
 */
using Game;

namespace App.Menus;

class VolumeMenu : MenuScreen
{
    public VolumeMenu(MainGame engine) : base(engine)
    {
        // Volume Setup
        AddItem(new MenuItem(MenuOption.None, "Volume:", null));
        AddItem(new ValueSlider(MenuOption.Volume, () => OpenVolume(), () => ApplyVolume()));
        AddItem(new MenuItem(MenuOption.None, "", null));
        AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.GoBack()));
        SetParentPage(MenuPage.Main);
    }

    public override void OnOpen()
    {
        SetParentToRoot();
    }

    private void OpenVolume()
    {
        // The popup opens only while the left mouse button is pressed; choosing the item any other
        // way does nothing here.
        if (Input.Mouse.IsPressed(MouseButton.Left))
        {
            engine.MenuSystem.SetPopup(this.FindItem<ValueSlider>(MenuOption.Volume));
        }
    }

    private void ApplyVolume()
    {
        // The cast applies before the division, so 75 becomes 0.75, and a fractional 75.9 also
        // becomes 0.75.
        GameSettings.SetVolume((int)this.FindItem<ValueSlider>(MenuOption.Volume).GetValue() / 100f);
    }
}
