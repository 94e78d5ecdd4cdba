/*
 * Saves a changed Jump key and a 30 percent volume, overwrites both in memory, then loads them
 * back from the saved settings, all without Run or the game thread.
 */
using Game;
using Microsoft.Xna.Framework.Input;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SaveThenLoadKeepsAChangedBindingAndVolume()
    {
        GameSettings.ResetBindings();
        GameSettings.keyboard[PlayerAction.Jump] = Keys.J;
        GameSettings.SetVolume(0.3f);
        GameSettings.Save();

        GameSettings.ResetBindings();
        GameSettings.SetVolume(1f);
        GameSettings.Load();

        Assert.Equal(Keys.J, GameSettings.keyboard[PlayerAction.Jump]);
        Assert.Equal(30, GameSettings.GetVolumePercent());
    }
}
