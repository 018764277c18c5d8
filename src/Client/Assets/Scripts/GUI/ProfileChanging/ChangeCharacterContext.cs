/*
 * View model for ChangeCharacterScreen that holds the selectable character entries, with the
 * screen as its Model.
 */
using UiData;

namespace Fencing
{
    public class ChangeCharacterContext : Context, IModelReference
    {
        private readonly Collection<ObjectContext> _privateObjects = new Collection<ObjectContext>(false);
        public ChangeCharacterContext(ChangeCharacterScreen model)
        {
            Model = model;
        }
        
        public object Model { get; private set; }
        public Collection<ObjectContext> Objects { get { return _privateObjects; } }
    }
}
