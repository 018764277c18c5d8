/*
 * View model for one money pack tile. Its setters turn numbers into display strings and push
 * values into bindable properties. Model holds the object that created it.
 */
using UiData;

namespace Fencing.Shop
{
    public class MoneyContext:Context, IModelReference
    {
        public Property<string> CountProperty { get; } = new Property<string>();
        public Property<string> PriceProperty { get; } = new Property<string>();
        public Property<string> DiscountProperty { get; } = new Property<string>();
        public Property<bool> HaveDiscountProperty { get; } = new Property<bool>();
        public Property<bool> IsHitProperty { get; } = new Property<bool>();
        public Property<bool> IsHardProperty { get; } = new Property<bool>();
        public Property<string> IconProperty { get; } = new Property<string>();

        public MoneyContext(object model)
        {
            this.Model = model;
        }
        
        /// <summary>
        /// Write-only setters that only push into the Properties; Count is stored as text.
        /// </summary>
        public int Count
        {
            set { CountProperty.SetValue(value.ToString()); }
        }
        
        public string Price
        {
            get { return PriceProperty.GetValue(); }
            set { PriceProperty.SetValue(value); }
        }

        /// <summary>
        /// Also sets HaveDiscountProperty. For example, 0 gives "0" and false, and 15 gives "15"
        /// and true.
        /// </summary>
        public int Discount
        {
            set
            {
                DiscountProperty.SetValue(value.ToString());
                HaveDiscountProperty.SetValue(value > 0);
            }
        }

        public bool IsHit
        {
            set { IsHitProperty.SetValue(value); }
        }

        public bool IsHard
        {
            set { IsHardProperty.SetValue(value); }
        }
        
        public string Icon
        {
            set { IconProperty.SetValue(value); }
        }
        
        public object Model { get; }
    }
}
