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
            NavigateTo(MenuPage.Controls);
        }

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
            NavigateTo(MenuPage.Keyboard);
        }

        private void GetInput(MenuOption action)
        {
            engine.MenuSystem.SetPopup(GetKeyBinding(action));
        }
    }
}

namespace Game
{
    class GamepadControlsMenu : MenuScreen
    {
        public GamepadControlsMenu(MainGame engine) : base(engine)
        {
            AddItem(new OptionMenuItem(MenuOption.BtnMove, "Move", new string[] { Input2.Gamepad.ButtonLabel(GamepadButton.LS), Input2.Gamepad.ButtonLabel(GamepadButton.RS), Input2.Gamepad.ButtonLabel(GamepadButton.DPad) }, () => ControlStick()));
            AddItem(new GamepadBindingEntry(MenuOption.BtnAction, "Action", () => GetInput(MenuOption.BtnAction)));
            AddItem(new GamepadBindingEntry(MenuOption.BtnStep, "Step", () => GetInput(MenuOption.BtnStep)));
            AddItem(new GamepadBindingEntry(MenuOption.BtnJump, "Jump", () => GetInput(MenuOption.BtnJump)));
            AddItem(new GamepadBindingEntry(MenuOption.BtnInventory, "Inventory", () => GetInput(MenuOption.BtnInventory)));
            AddItem(new GamepadBindingEntry(MenuOption.BtnShoot, "Shoot", () => GetInput(MenuOption.BtnShoot)));
            AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.CancelChanges()));
            NavigateTo(MenuPage.Controls);
        }

        private void ControlStick()
        {
            ControlStick(true);
        }

        private GamepadButton UpdateCstl()
        {
            if (FindItem<OptionMenuItem>(MenuOption.BtnMove).SelectedItem == Input2.Gamepad.ButtonLabel(GamepadButton.RS))
                return GamepadButton.RS;

            if (FindItem<OptionMenuItem>(MenuOption.BtnMove).SelectedItem == Input2.Gamepad.ButtonLabel(GamepadButton.DPad))
                return GamepadButton.DPad;

            return GamepadButton.LS;
        }

        private void ControlStick(bool right = true)
        {
            do
            {
                if (right)
                {
                    FindItem<OptionMenuItem>(MenuOption.BtnMove).Advance();
                }
                else
                {
                    FindItem<OptionMenuItem>(MenuOption.BtnMove).Retreat();
                }

                GameSettings.gamepad[PlayerAction.Move] = UpdateCstl();
            }
            while (GamepadInput.IsMovementBound());

            GameSettings.Save();
        }

        private void GetInput(MenuOption action)
        {
            engine.MenuSystem.SetPopup(GetButtonBinding(action));
        }

        public override void AdjustLeft()
        {
            if (this.IsItemSelected(MenuOption.BtnMove))
            {
                ControlStick(true);
                return;
            }
            base.AdjustLeft();
        }

        public override void AdjustRight()
        {
            if (this.IsItemSelected(MenuOption.BtnMove))
            {
                ControlStick(false);
                return;
            }
            base.AdjustRight();
        }
    }
}
