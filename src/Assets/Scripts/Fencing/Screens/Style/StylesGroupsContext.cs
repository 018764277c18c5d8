/*
 * Bindable view model for the style-groups screen. It holds a collection of group contexts, flags
 * for the info panel, the loading state and the mastered popup, and a mastered text value. The
 * model passed to the constructor is kept in Model for IModelReference. The StyleGroups collection
 * is fixed when the context is created, so callers add and remove groups in it rather than
 * replacing it.
 */
using UiData;

namespace Fencing
{
    public class StylesGroupsContext : Context, IModelReference
    {
        readonly Collection<GroupContext> _privateStyleGroups = new Collection<GroupContext>(false);
        public UiData.Collection<GroupContext> StyleGroups => _privateStyleGroups;

        public Property<bool> InfoVisibleProperty { get; } = new Property<bool>(false);

        public bool InfoVisible
        {
            get { return InfoVisibleProperty.GetValue(); }
            set { InfoVisibleProperty.SetValue(value); }
        }

        public Property<bool> IsLoadingProperty { get; } = new Property<bool>(false);

        public bool IsLoading
        {
            get { return IsLoadingProperty.GetValue(); }
            set { IsLoadingProperty.SetValue(value); }
        }

        public Property<string> MasteredProperty { get; } = new Property<string>(false);

        public string Mastered
        {
            get { return MasteredProperty.GetValue(); }
            set { MasteredProperty.SetValue(value); }
        }

        public Property<bool> IsMasteredPopupVisibleProperty { get; } = new Property<bool>(false);

        public bool IsMasteredPopupVisible
        { 
            get { return IsMasteredPopupVisibleProperty.GetValue(); }
            set { IsMasteredPopupVisibleProperty.SetValue(value); }
        }

        public StylesGroupsContext(object model)
        {
            Model = model;
        }

        /// <summary>
        /// Model has a private setter and is assigned only in the constructor.
        /// </summary>
        public object Model { get; private set; }
    }
}
