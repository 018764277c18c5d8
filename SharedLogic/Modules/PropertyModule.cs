// The game's shared logic: properties (weapons, styles, colours the player buys once and owns).
using System;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class PropertyModule : SharedLogicModule
    {
        public event Action<string> OnGotProperty = id => { };
        public event Action<string> OnBuyStyle = id => { };

        public PropertyModule(SharedLogicCore core) : base(core)
        {
            Register<CommandBuyProperty>(BuyProperty);
        }

        public bool IsPropertyOwned(string propertyId)
        {
            return State.Properties.Contains(propertyId);
        }

        // Gives a property (bought or won); the styles it pays for are owned then.
        public void GiveProperty(string propertyId)
        {
            if (string.IsNullOrEmpty(propertyId) || IsPropertyOwned(propertyId))
            {
                return;
            }
            State.Properties.Add(propertyId);
            Core.Context.StyleModule.UpdateStyleStates();
            OnGotProperty(propertyId);
            if (Defs.Styles.Exists(x => x.PropertyId == propertyId) || propertyId.Contains("style_"))
            {
                OnBuyStyle(propertyId);
            }
        }

        // The property's prices (game, real and tower money) are paid together; not paid, not given.
        private void BuyProperty(CommandBuyProperty command)
        {
            var def = Defs.PropertyDefs.Find(x => x.Id == command.PropertyId);
            if (def == null || IsPropertyOwned(def.Id))
            {
                Log("CommandBuyProperty: " + command.PropertyId + " is unknown or owned");
                return;
            }
            if (Core.Context.MoneyModule.Spend(def.PriceIngame, def.PriceReal, def.PriceTower))
            {
                GiveProperty(def.Id);
            }
        }
    }
}
