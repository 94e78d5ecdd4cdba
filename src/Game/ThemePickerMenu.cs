/*
 * Abstract menu screen that only passes the game on to the MenuScreen constructor.
 */
namespace Game
{
    internal abstract class ThemePickerMenu : MenuScreen
    {
        public ThemePickerMenu(MainGame game) : base(game)
        {
        }
    }
}
