/*
 * The bindable state of a tower step popup: whether its revenue is ready or already taken, whether
 * to show an effect, its image, its visibility and an integer right border. Each plain property
 * reads and writes the Property object of the same name, and Model is fixed by the constructor.
 */
using UiData;
using UnityEngine;

namespace Fencing
{
    public class TowerStepPopupContext : Context, IModelReference
    {
        /// <summary>
        /// IsRevenueReady and IsRevenueGetted are independent flags; nothing here stops both from
        /// being true together.
        /// </summary>
        public Property<bool> IsRevenueReadyProperty { get; } = new Property<bool>(false);
        public Property<bool> IsRevenueGettedProperty { get; } = new Property<bool>(false);
        public Property<bool> IsShowEffectProperty { get; } = new Property<bool>(false);
        public Property<string> ImageProperty { get; } = new Property<string>(false);
        public Property<bool> IsVisibleProperty { get; } = new Property<bool>(false);
        /// <summary>
        /// A public field rather than a get-only property, so unlike the others it can be
        /// reassigned.
        /// </summary>
        public Property<int> RightBorderProperty = new Property<int>(false);

        public TowerStepPopupContext(object model)
        {
            Model = model;
        }

        public bool IsRevenueReady
        {
            get { return IsRevenueReadyProperty.GetValue(); }
            set { IsRevenueReadyProperty.SetValue(value); }
        }

        public bool IsRevenueGetted
        {
            get { return IsRevenueGettedProperty.GetValue(); }
            set { IsRevenueGettedProperty.SetValue(value); }
        }

        public bool IsShowEffect
        {
            get { return IsShowEffectProperty.GetValue(); }
            set { IsShowEffectProperty.SetValue(value); }
        }

        public string Image
        {
            get { return ImageProperty.GetValue(); }
            set { ImageProperty.SetValue(value); }
        }

        public bool IsVisible
        {
            get { return IsVisibleProperty.GetValue(); }
            set { IsVisibleProperty.SetValue(value); }
        }

        public int RightBorder
        {
            get { return RightBorderProperty.GetValue(); }
            set { RightBorderProperty.SetValue(value); }
        }

        /// <summary>
        /// Get-only, so it is assigned only by the constructor.
        /// </summary>
        public object Model { get; }
    }
}
