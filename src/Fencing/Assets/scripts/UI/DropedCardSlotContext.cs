/*
 * Wraps a dropped card slot model for UI binding and exposes one Icon value through a Property.
 * Model and DropedCardSlotModel hold the same instance.
 */
using PestelLib.SharedLogic.Defs;
using UiData;

namespace Fencing
{
    public class DropedCardSlotContext : Context, IModelReference
    {
        public DropedCardSlotContext(DropedCardSlotModel model)
        {
            Model = DropedCardSlotModel = model;
        }

        public DropedCardSlotModel DropedCardSlotModel { get; }

        public object Model { get; }

        private Property<string> IconProperty { get; } = new Property<string>(false);
        public string Icon
        {
            get { return IconProperty.GetValue(); }
            set { IconProperty.SetValue(value); }
        }
    }
}
