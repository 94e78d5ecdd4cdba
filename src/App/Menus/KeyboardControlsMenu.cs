/*
 * Defines two keyboard binding screens: the first lists the action keys and links to a second
 * screen holding the four movement keys. Choosing a binding entry opens, as a popup, whatever the
 * base class's GetKeyBinding builds for that option. The second screen names the first as its
 * parent page, and Back on both screens calls CancelChanges rather than GoBack.
 */
using System;
using App.Menus;
using Game;
using Microsoft.Xna.Framework.Graphics;

namespace App.Menus
{
    class KeyboardControlsMenu : MenuScreen
    {
        public KeyboardControlsMenu(MainGame engine) : base(engine)
        {
            // Input Setup
            AddItem(new MenuItem(MenuOption.KeyMove, "Move", () => engine.MenuSystem.ShowScreen(MenuPage.KeyboardMove, false)));
            AddItem(new KeyboardBindingEntry(MenuOption.KeyAction, "Action", () => GetInput(MenuOption.KeyAction)));
            AddItem(new KeyboardBindingEntry(MenuOption.KeyStep, "Step", () => GetInput(MenuOption.KeyStep)));
            AddItem(new KeyboardBindingEntry(MenuOption.KeyJump, "Jump", () => GetInput(MenuOption.KeyJump)));
            AddItem(new KeyboardBindingEntry(MenuOption.KeyInventory, "Inventory", () => GetInput(MenuOption.KeyInventory)));
            AddItem(new KeyboardBindingEntry(MenuOption.KeyShoot, "Shoot", () => GetInput(MenuOption.KeyShoot)));
            AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.CancelChanges()));
            SetParentPage(MenuPage.Controls);
        }

        /// <summary>
        /// Every binding entry on this screen goes through here, and the MenuOption passed selects
        /// which binding the popup is built for.
        /// </summary>
        private void GetInput(MenuOption action)
        {
            engine.MenuSystem.SetPopup(GetKeyBinding(action));
        }
    }

    class KeyboardMoveMenu : MenuScreen
    {
        public KeyboardMoveMenu(MainGame engine) : base(engine)
        {
            AddItem(new KeyboardBindingEntry(MenuOption.KeyUp, "Up", () => GetInput(MenuOption.KeyUp)));
            AddItem(new KeyboardBindingEntry(MenuOption.KeyDown, "Down", () => GetInput(MenuOption.KeyDown)));
            AddItem(new KeyboardBindingEntry(MenuOption.KeyLeft, "Left", () => GetInput(MenuOption.KeyLeft)));
            AddItem(new KeyboardBindingEntry(MenuOption.KeyRight, "Right", () => GetInput(MenuOption.KeyRight)));
            AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.CancelChanges()));
            // With the keyboard page as parent, this screen sits one level below the list of
            // action keys.
            SetParentPage(MenuPage.Keyboard);
        }

        private void GetInput(MenuOption action)
        {
            engine.MenuSystem.SetPopup(GetKeyBinding(action));
        }
    }
}
