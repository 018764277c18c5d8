/*
 * View-model for the loading overlay with five bindable values: loading state, title, description,
 * auto-close flag and whether any description text exists. Each is a private readonly Property
 * exposed through a getter and a typed wrapper. The wrapper calls GetValue or SetValue on that
 * same object, so bindings and code share one instance. LoadingScreen sets Model to itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UiData;

namespace Fencing
{
    public class LoadingScreenContext : Context, IModelReference
    {
        private readonly Property<bool> _privateIsLoadingProperty = new Property<bool>();
        private readonly Property<string> _privateTitleProperty = new Property<string>();
        private readonly Property<string> _privateDescriptionProperty = new Property<string>();
        /// <summary>
        /// IsAutoClose is only stored here; this context never acts on it.
        /// </summary>
        private readonly Property<bool> _privateIsAutoCloseProperty = new Property<bool>();
        /// <summary>
        /// HasDescription is set apart from Title and Description, so the owner must keep it
        /// matched whenever it changes either one.
        /// </summary>
        private readonly Property<bool> _privateHasDescriptionProperty = new Property<bool>();

        public LoadingScreenContext()
        {
        }

        public object Model { get; set; }

        public Property<bool> IsLoadingProperty
        {
            get { return _privateIsLoadingProperty; }
        }

        public bool IsLoading
        {
            get { return IsLoadingProperty.GetValue(); }
            set { IsLoadingProperty.SetValue(value); }
        }

        public Property<string> TitleProperty
        {
            get { return _privateTitleProperty; }
        }

        public string Title
        {
            get { return TitleProperty.GetValue(); }
            set { TitleProperty.SetValue(value); }
        }

        public Property<string> DescriptionProperty
        {
            get { return _privateDescriptionProperty; }
        }

        public string Description
        {
            get { return DescriptionProperty.GetValue(); }
            set { DescriptionProperty.SetValue(value); }
        }

        public Property<bool> IsAutoCloseProperty
        {
            get { return _privateIsAutoCloseProperty; }
        }

        public bool IsAutoClose
        {
            get { return IsAutoCloseProperty.GetValue(); }
            set { IsAutoCloseProperty.SetValue(value); }
        }

        public Property<bool> HasDescriptionProperty
        {
            get { return _privateHasDescriptionProperty; }
        }

        public bool HasDescription
        {
            get { return HasDescriptionProperty.GetValue(); }
            set { HasDescriptionProperty.SetValue(value); }
        }
    }
}
