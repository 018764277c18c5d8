// The player's equipment and repertoire from the main menu: cards, weapon, battle actions, styles.
using System;
using System.Linq;
using System.Reflection;
using Fencing;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using S;
using UiData;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class EquipmentTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        // What the screen's bindings see: the context its root holds.
        private static T ViewModel<T>(Component screen)
        {
            var data = typeof(UIDataContext).GetProperty("DataObject", BindingFlags.Instance | BindingFlags.NonPublic);
            return (T)data.GetValue(screen.GetComponent<UIRootContext>());
        }

        [Fact]
        public void EquipsABoughtCardOnTheCustomizationScreen()
        {
            var menu = _game.StartAtMainMenu();
            var cards = _game.Core.Context.ItemCardModule;
            _game.Execute(new CommandRefreshShopCards());
            var bought = _game.Core.Context.ShopCardsModule.ShopSlots[0].CardId;
            _game.Execute(new CommandPurchaseShopCard { SlotId = 0 });
            var type = _game.Core.Defs.ItemCardsById[bought].Type;
            var powerBefore = cards.CardEffects.Power;
            ItemCardDef equipped = null;
            cards.NewCardEquipped += def => equipped = def;

            menu.Customization();
            _game.Frames(30);
            var screen = Assert.IsType<CustomizationScreen>(_game.TopScreen);
            var view = ViewModel<CustomizationContext>(screen);
            var slot = view.Slots.First(s => s.CardType == type);
            view.Slots.SelectItem(view.Slots.IndexOf(slot));
            slot.Cards.SelectItem(slot.Cards.IndexOf(slot.Cards.First(c => c.SelectedCardModel.CardState.Id == bought)));
            screen.EquipSelectedCard();
            _game.Frames(5);

            Assert.Equal(bought, cards.GetEquippedCardIdByType(type));
            Assert.Equal(bought, equipped.Id);
            Assert.True(cards.CardEffects.Power > powerBefore);
            Assert.Equal(cards.CardEffects.Power, view.PlayerFullPower);
        }
    }
}
