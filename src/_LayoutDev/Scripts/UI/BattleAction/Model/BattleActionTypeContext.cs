/*
 * A bindable context that pairs a BattleActionType Id with a Name. Only Name changes go through a
 * Property.
 */
using PestelLib.SharedLogic;
using S;
using UiData;

namespace Fencing
{
    public class BattleActionTypeContext : Context
    {
        public BattleActionType Id { get; set; }

        private readonly Property<string> _privateNameProperty = new Property<string>();

        public Property<string> NameProperty => _privateNameProperty;

        public string Name
        {
            get => NameProperty.GetValue();
            set => NameProperty.SetValue(value);
        }
    }
}
