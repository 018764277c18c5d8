// The shop (jobs): the card shop, the card packages and the bank, from the main menu through the game's own screens
// (BankScreen and its pages ShopCardsScreen, PackageShopScreen, MoneyShopScreen), their models' taps and the purchase box.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Billing;
using Fencing;
using PestelLib.SharedLogic.Entity;
using PestelLib.UI;
using UiData;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class ShopTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void BuyingACardInTheCardShopSpendsGameMoneyAndGivesTheCard()
        {
            var menu = _game.StartAtMainMenu();
            var money = _game.Core.Context.MoneyModule.Ingame;

            menu.ToCards();
            _game.Frames(5);
            var slot = ViewOf<ShopCardsScreenContext>(Page("Fencing.ShopCardsScreen")).Slots.Items.First(x => !x.IsSlotBlocked);
            var card = ((ShopCardSlotModel) slot.Model).Card.Item.ItemCardState;
            var owned = Owned(card.Id);
            ((ShopCardSlotModel) slot.Model).PurchaseCard();
            Confirm();

            Assert.Equal(money - slot.Price, _game.Core.Context.MoneyModule.Ingame);
            Assert.Equal(owned + card.Quantity, Owned(card.Id));
            Assert.True(slot.IsPurchased);
            Assert.False(slot.ShowPurchaseButton);
        }

        [Fact]
        public void OpeningAGameMoneyPackageSpendsItsPriceAndGivesItsCards()
        {
            var menu = _game.StartAtMainMenu();
            var core = _game.Core;
            var money = core.Context.MoneyModule.Ingame;
            List<Card> given = null;
            core.Context.CardDropModule.EventGivePackage += (cards, id) => given = cards;

            menu.ToPackages();
            _game.Frames(5);
            var package = Package(false);
            Tap(Model(package), "OnInfo");
            _game.Frames(5);
            var popup = Assert.IsAssignableFrom<Component>(_game.Resolve<Gui>().TopDialog);
            Assert.Equal("PackagePopupScreen", popup.GetType().Name);
            Assert.NotEqual(0, ((Collection) Member(ViewOf<Context>(popup), "DropCardsSlots")).ItemsCount);
            Assert.Null(given);
            Tap(popup, "Ok");
            Confirm();

            Assert.NotNull(given);
            var items = given.Where(x => x.Item != null).ToList();
            Assert.NotEmpty(items);
            foreach (var card in items)
            {
                Assert.True(Owned(card.Item.ItemCardState.Id) >= card.Item.ItemCardState.Quantity);
            }
            var price = int.Parse(((Property<string>) Member(package, "PriceProperty")).GetValue());
            Assert.Equal(money - price + given.Where(x => x.Soft != null).Sum(x => x.Soft.value), core.Context.MoneyModule.Ingame);
        }

        [Fact]
        public void ARealMoneyPackIsGivenOnlyWhenTheStoreCompletesThePurchase()
        {
            var menu = _game.StartAtMainMenu();
            var real = _game.Core.Context.MoneyModule.Real;

            menu.ToMoney();
            _game.Frames(5);
            var pack = Items(ViewOf<Context>(Page("Fencing.Shop.MoneyShopScreen")), "HardMoney").First();
            Tap(Model(pack), "OnClick");
            Confirm();

            Assert.Contains("Billing stand-in: purchase of 'hard_1' is pending; nothing is paid", UnityEngine.Debug.Lines);
            Assert.Equal(real, _game.Core.Context.MoneyModule.Real);

            Assert.True(BillingStandIn.CompletePurchaseForTest("hard_1"));
            Assert.Equal(real + _game.Core.Defs.BankCards.Find(x => x.Id == "hard_1").Amount, _game.Core.Context.MoneyModule.Real);
            Assert.Contains(UnityEngine.Debug.Lines, l => l.StartsWith("MyTracker: Flurry.purchase", StringComparison.Ordinal)); // the analytics
        }

        // SoftMoneyModel: a game money pack of the bank (MoneyType.SoftMoney) is paid with real money, at once.
        [Fact]
        public void AGameMoneyPackIsPaidWithRealMoney()
        {
            var menu = _game.StartAtMainMenu();
            var core = _game.Core;
            var ingame = core.Context.MoneyModule.Ingame;
            var real = core.Context.MoneyModule.Real;
            var def = core.Defs.BankCards.Find(x => x.Id == "soft_1");

            menu.ToMoney();
            _game.Frames(5);
            Tap(Model(Items(ViewOf<Context>(Page("Fencing.Shop.MoneyShopScreen")), "SoftMoney").First()), "OnClick");
            Confirm();

            Assert.Equal(ingame + def.Amount, core.Context.MoneyModule.Ingame);
            Assert.Equal(real - (int) def.Price, core.Context.MoneyModule.Real);
        }

        // A card, a package or a game money pack the player can't pay: the game's "not enough money" box, and nothing changes.
        [Fact]
        public void APurchaseThePlayerCantPayShowsTheGamesMessageAndChangesNothing()
        {
            var menu = _game.StartAtMainMenu();
            var core = _game.Core;
            core.State.Ingame = 100;
            core.State.Real = 5;
            var cards = core.Context.ItemCardModule.OwnedCards.Sum(x => x.Quantity);

            menu.ToCards();
            _game.Frames(5);
            var slot = ViewOf<ShopCardsScreenContext>(Page("Fencing.ShopCardsScreen")).Slots.Items.First(x => !x.IsSlotBlocked);
            ((ShopCardSlotModel) slot.Model).PurchaseCard();
            Refused();
            Assert.False(slot.IsPurchased);

            var bank = _game.Resolve<Gui>().Get<BankScreen>();
            bank.SwitchToPackageShopScreen();
            _game.Frames(5);
            Tap(Model(Package(true)), "OnStartBuy");
            Refused();

            bank.SwitchToMoneyShopScreen();
            _game.Frames(5);
            Tap(Model(Items(ViewOf<Context>(Page("Fencing.Shop.MoneyShopScreen")), "SoftMoney").First()), "OnClick");
            Refused();

            Assert.Equal(100, core.Context.MoneyModule.Ingame);
            Assert.Equal(5, core.Context.MoneyModule.Real);
            Assert.Equal(cards, core.Context.ItemCardModule.OwnedCards.Sum(x => x.Quantity));
        }

        // The purchase box on top: the user taps its first button (buy).
        private void Confirm()
        {
            _game.Frames(2);
            var box = Assert.IsType<MessageBoxScreen>(_game.Resolve<Gui>().TopDialog);
            Assert.Equal("Do you want to buy it?", ViewOf<MessageBoxContext>(box).Description);
            box.OnPressA();
            _game.Frames(5);
        }

        // The game's "not enough money" box on top: the user taps cancel.
        private void Refused()
        {
            _game.Frames(2);
            var box = Assert.IsType<MessageBoxScreen>(_game.Resolve<Gui>().TopDialog);
            Assert.Equal("You don't have enough money.", ViewOf<MessageBoxContext>(box).Description);
            box.OnPressB();
            _game.Frames(2);
        }

        private int Owned(string cardId)
        {
            var state = _game.Core.Context.ItemCardModule.GetCardStateById(cardId);
            return state == null ? 0 : state.Quantity;
        }

        // The package shop's package paid with real money (hard) or game money.
        private object Package(bool hard)
        {
            return Items(ViewOf<Context>(Page("Fencing.Shop.PackageShopScreen")), "Packages").First(x => (bool) Member(x, "IsHard") == hard);
        }

        // The bank's page on top of it (a dialog over BankScreen); the shop's pages are internal to the game: found by name.
        private Component Page(string typeName)
        {
            var page = Assert.IsAssignableFrom<Component>(_game.Resolve<Gui>().TopDialog);
            Assert.Equal(typeName, page.GetType().FullName);
            Assert.IsType<BankScreen>(_game.Resolve<Gui>().TopScreen);
            return page;
        }

        // What a screen shows: the context it set on its UIRootContext.
        private static T ViewOf<T>(Component screen) where T : Context
        {
            var root = screen.GetComponent<UIRootContext>();
            return (T) typeof(UIRootContext).GetField("_context", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(root);
        }

        private static List<object> Items(object context, string collection)
        {
            return ((IEnumerable) Member(Member(context, collection), "Items")).Cast<object>().ToList();
        }

        private static object Model(object context)
        {
            return ((IModelReference) context).Model;
        }

        private static object Member(object target, string name)
        {
            return target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        // A tap on a bindable method.
        private static void Tap(object target, string bindableMethod)
        {
            target.GetType().GetMethod(bindableMethod).Invoke(target, null);
        }
    }
}
