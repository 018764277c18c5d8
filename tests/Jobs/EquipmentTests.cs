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

        // A card bought in the card shop, chosen in its slot on the customization screen and equipped: the slot holds it, the
        // player's effects take it and the screen shows the new power.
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
            var view = GameSession.ViewModel<CustomizationContext>(screen);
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

        // The weapon screen lists the weapons, each in its preview; the sabre, a property, is refused while the player can't pay
        // for it (nothing changes), then bought through the price box: it is owned, paid, equipped, shown equipped and previewed.
        [Fact]
        public void WeaponScreenRefusesTheSabreUntilThePlayerCanPayThenBuysAndEquipsIt()
        {
            var menu = _game.StartAtMainMenu();
            var money = _game.Core.Context.MoneyModule;
            var ingame = money.Ingame;

            menu.ChangeWeapon();
            _game.Frames(10);
            var screen = Assert.IsType<ChangeWeaponScreen>(_game.TopScreen);
            Assert.Equal(new[] { "weapon_epee", "weapon_sabre", "weapon_foil_05" }, screen.ViewModel.Objects.Select(w => w.Name));
            screen.NextPage();
            screen.NextPage();
            var sabre = screen.ViewModel.Objects.SelectedItem;
            var property = (PropertyModel)((IModelReference)sabre.Property).Model;
            property.Buy();
            _game.Frames(5);

            Assert.IsType<MessageBoxScreen>(_game.TopScreen).OnPressB();
            Assert.False(_game.Core.Context.PropertyModule.IsPropertyOwned("prop_sabre"));
            Assert.Equal(ingame, money.Ingame);
            Assert.False(sabre.Equipped);

            _game.Core.State.Ingame = sabre.Property.PriceIngame;
            property.Buy();
            _game.Frames(5);
            var box = Assert.IsType<MessageBoxPriceScreen>(_game.TopScreen);
            Assert.Contains("Sabre", GameSession.ViewModel<MessageBoxContext>(box).Description);
            box.OnPressB();
            _game.Frames(30);

            Assert.True(_game.Core.Context.PropertyModule.IsPropertyOwned("prop_sabre"));
            Assert.Equal(0, money.Ingame);
            Assert.Equal("sabre", _game.Core.Context.ItemCardModule.GetEquippedCardIdByType(ItemCardType.Weapon));
            Assert.Equal(new[] { false, true, false }, screen.ViewModel.Objects.Select(w => w.Equipped));
            Assert.Equal(new[] { "epee(Clone)", "sabre(Clone)", "foil_05(Clone)" }, screen.Slot.Cast<Transform>().Select(t => t.name));
            Assert.Equal("sabre(Clone)", screen.Slot.Cast<Transform>().Single(t => t.gameObject.activeSelf).name);
        }

        // A style opens with its locker (as the player's level opens it); on the style screen the user chooses it and it becomes
        // the current style; a style still locked (russian) can't be chosen.
        [Fact]
        public void ChoosesAnOpenedStyleOnTheStyleScreen()
        {
            var menu = _game.StartAtMainMenu();
            var styles = _game.Core.Context.StyleModule;
            _game.Execute(new CommandUnlockLocker { LockerId = "style_italian_locker" });

            menu.GoToStyleGroupScreen();
            _game.Frames(20);
            var screen = UnityEngine.Object.FindObjectOfType<StylesGroupsScreen>();
            Assert.True(screen.gameObject.activeInHierarchy);
            var groups = GameSession.ViewModel<StylesGroupsContext>(screen).StyleGroups;
            var russian = groups.First(g => g.Id == "russian");
            var italian = groups.First(g => g.Id == "italian");
            Assert.False(russian.Owned);
            Assert.True(italian.Owned);
            groups.SelectItem(groups.IndexOf(russian));
            russian.Style.SetActive();
            Assert.Equal("classic", styles.CurrentStyleId);
            groups.SelectItem(groups.IndexOf(italian));
            italian.Style.SetActive();
            _game.Frames(2);

            Assert.Equal("italian", styles.CurrentStyleId);
            Assert.True(italian.Style.Activated);
            Assert.False(groups.First(g => g.Id == "classic").Style.Activated);
        }
    }
}
