// Stand-in for the maker's UiData (data binding): components holding the context of a UI subtree.
using UnityEngine;

namespace UiData
{
    public abstract class UIDataContext : MonoBehaviour
    {
        internal abstract object DataObject { get; }

        public Property<T> FindProperty<T>(string path, UIBinding binding)
        {
            return FindProperty(path) as Property<T>;
        }

        internal Property FindProperty(string path)
        {
            var data = DataObject;
            return data == null ? null : PathResolver.FindProperty(data, path);
        }

        protected void RebindChildren()
        {
            foreach (var binding in GetComponentsInChildren<UIBinding>(true))
            {
                binding.ContextChanged();
            }
        }
    }

    // The context a screen sets for its subtree.
    public class UIRootContext : UIDataContext
    {
        private Context _context;

        internal override object DataObject
        {
            get { return _context; }
        }

        public void SetContext(Context context)
        {
            _context = context;
            RebindChildren();
        }
    }

    // A component that is itself the context of its subtree.
    public class MonoBehaviourContext : UIDataContext
    {
        internal override object DataObject
        {
            get { return this; }
        }
    }
}
