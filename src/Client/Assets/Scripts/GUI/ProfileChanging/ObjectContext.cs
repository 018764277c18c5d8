/*
 * One selectable character entry: a PlayerChar Id plus bindable name, description, model and
 * active flag. SetAsActive writes the Id to the Player registered under "Player", the same key
 * ChangeCharacterScreen injects. ChangeCharacterScreen updates Activated when that player raises
 * OnChangeCharacter.
 */
using PestelLib.SharedLogic;
using UiData;
using UnityDI;

namespace Fencing
{
    public class ObjectContext : Context
    {
        /// <summary>
        /// This is a plain field, not a Property, so changing it sends nothing to bindings. It is
        /// what SetAsActive sends and what ChangeCharacterScreen compares with the player's gender.
        /// </summary>
        public S.PlayerChar Id;
        
        private readonly Property<string> _privateNameProperty = new Property<string>(false);
        private readonly Property<string> _privateDescriptionProperty = new Property<string>(false);
        private readonly Property<string> _privateModelProperty = new Property<string>(false);
        private readonly Property<bool> _privateActivatedProperty = new Property<bool>(false);
        
        public Property<string> NameProperty { get { return _privateNameProperty; } }
        public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }
        public Property<string> DescriptionProperty { get { return _privateDescriptionProperty; } }
        public string Description { get { return DescriptionProperty.GetValue(); } set { DescriptionProperty.SetValue(value); } }
        public Property<string> ModelProperty { get { return _privateModelProperty; } }
        public string Model { get { return ModelProperty.GetValue(); } set { ModelProperty.SetValue(value); } }
        public Property<bool> ActivatedProperty { get { return _privateActivatedProperty; } }
        public bool Activated { get { return ActivatedProperty.GetValue(); } set { ActivatedProperty.SetValue(value); } }

        [BindableMethod]
        public void SetAsActive()
        {
            // The player is looked up by the "Player" key on each call instead of being injected
            // into this context.
            var sportsman = ContainerHolder.Container.Resolve<Player>("Player");
            sportsman.SetGender(Id);
        }
    }
}
