// Back to the main menu (job): from the main menu to a screen and back (MainMenuScreen.Settings, SettingsScreen.GoBack,
// Gui.GoBack, MainMenuScreen.OnEnable and its Show).
using System;
using System.Linq;
using Fencing;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class MenuTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void SettingsBackReturnsToTheMainMenu()
        {
            var menu = _game.StartAtMainMenu();
            var logged = UnityEngine.Debug.Lines.Count;
            menu.Settings();
            _game.Frames(30);
            var settings = Assert.IsType<SettingsScreen>(_game.TopScreen);

            settings.GoBack();
            _game.Frames(30);

            Assert.Same(menu, _game.TopScreen);
            Assert.True(menu.gameObject.activeSelf);
            Assert.DoesNotContain(UnityEngine.Debug.Lines.Skip(logged), l => l.StartsWith("Exception", StringComparison.Ordinal));
        }
    }
}
