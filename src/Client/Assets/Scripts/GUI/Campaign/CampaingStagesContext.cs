/*
 * Bindable view model for the campaign stages screen. Its Model is the owning CampaignStages
 * component, and it exposes an event collection and a loading flag.
 */
using UiData;

namespace Fencing
{
    public class CampaignStagesContext : Context, IModelReference
    {
        private readonly Collection<CampaignMMXEventContext> _privateEvents = new Collection<CampaignMMXEventContext>(false);
        private readonly Property<bool> _privateLoadingProperty = new Property<bool>(false);
        public CampaignStagesContext(object model)
        {
            Model = model;
        }
        
        public object Model { get; private set; }
        public Collection<CampaignMMXEventContext> Events { get { return _privateEvents; } }
        public Property<bool> LoadingProperty { get { return _privateLoadingProperty; } }
        /// <summary>
        /// Loading reads and writes through LoadingProperty, so a binding attached to the property
        /// sees every assignment made here.
        /// </summary>
        public bool Loading { get { return LoadingProperty.GetValue(); } set { LoadingProperty.SetValue(value); } }
    }
}
