// The campaign (job): from the main menu to the campaign map and its first open level (MainMenuScreen.ToCampaign,
// CampaignMMXScreen, CampaignMMXEventModel).
using System;
using System.Linq;
using Fencing;
using S;
using UiData;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class CampaignTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void MainMenuOpensTheMapWithTheFirstLevelOpenAndItsTapSelectsIt()
        {
            var menu = _game.StartAtMainMenu();

            menu.ToCampaign();
            _game.Frames(60);

            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var onScreen = map.GetCurrentTierViewModel().EventsOnScreen.Items.ToList();
            var first = onScreen.First(e => !e.Locked && !e.Passed);
            Assert.Equal("stage_1_city1_1", first.Id);
            Assert.Equal(EventState.Available, first.EventState);
            Assert.All(onScreen.Skip(1), e => Assert.True(e.Locked));

            ((CampaignMMXEventModel) first.Model).OnSelect();
            _game.Frames(60);

            Assert.True(first.Selected);
            Assert.True(map.GetComponent<UIRootContext>().FindProperty<bool>("HasSelectedEvent", null).GetValue());
        }
    }
}
