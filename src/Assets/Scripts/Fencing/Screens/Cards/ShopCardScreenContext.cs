/*
 * Holds the bindable state of a card shop screen: a fixed collection of slot contexts, a flag for
 * whether cards can be refreshed, the time-to-refresh text and the refresh price, plus the model
 * object the context was built for. Each plain property reads and writes through its matching
 * Property object.
 */
using UiData;

namespace Fencing
{
    public class ShopCardsScreenContext : Context, IModelReference
    {
        public ShopCardsScreenContext(object model)
        {
            Model = model;
        }

        /// <summary>
        /// Slots returns the same readonly collection for the whole life of the context, so callers
        /// fill it rather than replace it.
        /// </summary>
        public Collection<ShopCardSlotContext> Slots => _privateCardsProperty;

        public Property<bool> CanRefreshCardsProperty { get; } = new Property<bool>(false);
        public bool CanRefreshCards
        {
            get { return CanRefreshCardsProperty.GetValue(); }
            set { CanRefreshCardsProperty.SetValue(value); }
        }

        public Property<string> TimeToRefreshProperty { get; } = new Property<string>(false);
        public string TimeToRefresh
        {
            get { return TimeToRefreshProperty.GetValue(); }
            set { TimeToRefreshProperty.SetValue(value); }
        }

        public Property<int> RefreshPriceProperty { get; } = new Property<int>(false);
        public int RefreshPrice
        {
            get { return RefreshPriceProperty.GetValue(); }
            set { RefreshPriceProperty.SetValue(value); }
        }

        private readonly Collection<ShopCardSlotContext> _privateCardsProperty = new Collection<ShopCardSlotContext>();
        public object Model { get; }
    }
}
