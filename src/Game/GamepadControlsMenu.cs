/*
 * Gamepad controls page. The Move row cycles movement among the LS, RS and DPad labels, writes the
 * choice into GameSettings.gamepad and saves at once. Each action row opens a binding popup, and
 * Back calls MenuSystem.CancelChanges.
 */
using App.Menus;

namespace Game
{
    class GamepadControlsMenu : MenuScreen
    {
        public GamepadControlsMenu(MainGame engine) : base(engine)
        {
            // Selecting the Move row steps it forward, the same as AdjustRight.
            AddItem(new OptionMenuItem(MenuOption.BtnMove, "Move", new string[] { Input.Gamepad.ButtonLabel(GamepadButton.LS), Input.Gamepad.ButtonLabel(GamepadButton.RS), Input.Gamepad.ButtonLabel(GamepadButton.DPad) }, () => ControlStick()));
            AddItem(new GamepadBindingEntry(MenuOption.BtnAction, "Action", () => GetInput(MenuOption.BtnAction)));
            AddItem(new GamepadBindingEntry(MenuOption.BtnStep, "Step", () => GetInput(MenuOption.BtnStep)));
            AddItem(new GamepadBindingEntry(MenuOption.BtnJump, "Jump", () => GetInput(MenuOption.BtnJump)));
            AddItem(new GamepadBindingEntry(MenuOption.BtnInventory, "Inventory", () => GetInput(MenuOption.BtnInventory)));
            AddItem(new GamepadBindingEntry(MenuOption.BtnShoot, "Shoot", () => GetInput(MenuOption.BtnShoot)));
            AddItem(new MenuItem(MenuOption.Back, "Back", () => engine.MenuSystem.CancelChanges()));
            SetParentPage(MenuPage.Controls);
        }

        /// <summary>
        /// A call with no arguments resolves to this overload rather than the optional-parameter
        /// one; it steps forward.
        /// </summary>
        private void ControlStick()
        {
            ControlStick(true);
        }

        private GamepadButton SelectedMoveButton()
        {
            // Maps the shown label back to its button by comparing against the labels the row was
            // built from. Any other text falls back to LS.
            if (FindItem<OptionMenuItem>(MenuOption.BtnMove).SelectedItem == Input.Gamepad.ButtonLabel(GamepadButton.RS))
                return GamepadButton.RS;

            if (FindItem<OptionMenuItem>(MenuOption.BtnMove).SelectedItem == Input.Gamepad.ButtonLabel(GamepadButton.DPad))
                return GamepadButton.DPad;

            return GamepadButton.LS;
        }

        private void ControlStick(bool right = true)
        {
            // Steps through the choices, applying each one, and keeps stepping while
            // GamepadInput.IsMovementBound() is true, so the choice kept is the first one for
            // which it is false. Right advances and left retreats, and both wrap at the ends.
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

                GameSettings.gamepad[PlayerAction.Move] = SelectedMoveButton();
            }
            while (GamepadInput.IsMovementBound());

            GameSettings.Save();
        }

        private void GetInput(MenuOption action)
        {
            engine.MenuSystem.SetPopup(GetButtonBinding(action));
        }

        public override void AdjustRight()
        {
            // The Move row handles left and right itself; every other row uses the MenuScreen
            // behaviour.
            if (this.IsItemSelected(MenuOption.BtnMove))
            {
                ControlStick(true);
                return;
            }
            base.AdjustRight();
        }

        public override void AdjustLeft()
        {
            if (this.IsItemSelected(MenuOption.BtnMove))
            {
                ControlStick(false);
                return;
            }
            base.AdjustLeft();
        }
    }
}
