/*
 * View model for the money shop: bindable collections of hard-currency offer tiles and
 * soft-currency pack tiles, plus the owning screen as Model.
 */
using UiData;

namespace Fencing.Shop
{
    internal class MoneyShopContext:Context, IModelReference
    {
        public Collection<MoneyContext> HardMoney { get; } = new Collection<MoneyContext>();

        public Collection<MoneyContext> SoftMoney { get; } = new Collection<MoneyContext>();
        
        public MoneyShopContext(object model)
        {
            this.Model = model;
        }
        
        public object Model { get; }
    }
}
