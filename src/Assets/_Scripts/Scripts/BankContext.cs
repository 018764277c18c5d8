// The bank screen's view model: which shop page is open, which pages are offered, new cards, and the player's money.
using UiData;

namespace Fencing
{
    public class BankContext : Context, IModelReference
    {
        public BankContext(BankScreen bankScreen)
        {
            Model = bankScreen;
        }

        public object Model { get; private set; }

        public readonly VariableContext<MoneyContext> RealAmountEzVariableContext = new VariableContext<MoneyContext>();

        public MoneyContext RealAmount
        {
            get { return RealAmountEzVariableContext.Value; }
            set { RealAmountEzVariableContext.Value = value; }
        }

        private readonly Property<bool> _privateIsMoneyProperty = new Property<bool>();

        public Property<bool> IsMoneyProperty
        {
            get { return _privateIsMoneyProperty; }
        }

        public bool IsMoney
        {
            get { return IsMoneyProperty.GetValue(); }
            set { IsMoneyProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateIsPackageProperty = new Property<bool>();

        public Property<bool> IsPackageProperty
        {
            get { return _privateIsPackageProperty; }
        }

        public bool IsPackage
        {
            get { return IsPackageProperty.GetValue(); }
            set { IsPackageProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateIsCardsProperty = new Property<bool>();

        public Property<bool> IsCardsProperty
        {
            get { return _privateIsCardsProperty; }
        }

        public bool IsCards
        {
            get { return IsCardsProperty.GetValue(); }
            set { IsCardsProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateHasNewCardsProperty = new Property<bool>();

        public Property<bool> HasNewCardsProperty
        {
            get { return _privateHasNewCardsProperty; }
        }

        public bool HasNewCards
        {
            get { return HasNewCardsProperty.GetValue(); }
            set { HasNewCardsProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateIsCardsShopVisibleProperty = new Property<bool>();

        public Property<bool> IsCardsShopVisibleProperty
        {
            get { return _privateIsCardsShopVisibleProperty; }
        }

        public bool IsCardsShopVisible
        {
            get { return IsCardsShopVisibleProperty.GetValue(); }
            set { IsCardsShopVisibleProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateIsPackageShopVisibleProperty = new Property<bool>();

        public Property<bool> IsPackageShopVisibleProperty
        {
            get { return _privateIsPackageShopVisibleProperty; }
        }

        public bool IsPackageShopVisible
        {
            get { return IsPackageShopVisibleProperty.GetValue(); }
            set { IsPackageShopVisibleProperty.SetValue(value); }
        }
    }
}
