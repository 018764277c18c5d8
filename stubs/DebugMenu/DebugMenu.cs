// Stand-in for the maker's debug menu (SM.Core.Unity): a menu of named items and sub-menus that keeps its items and their
// actions; nothing is drawn, a press (the user's tap on an item) runs the item's action.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SM.Core.Unity
{
    public interface IDebugMenu
    {
    }

    public abstract class DebugMenuItem
    {
        private readonly string _name;

        protected DebugMenuItem(IDebugMenu root, string name)
        {
            Root = root;
            _name = name;
        }

        public IDebugMenu Root { get; private set; }

        public virtual string Name
        {
            get { return _name; }
        }

        public virtual void Draw(float height)
        {
        }
    }

    // An item that runs its action; its label can change (a function).
    public class DebugMenuButton : DebugMenuItem
    {
        private readonly Func<string> _label;
        private readonly Action _action;

        public DebugMenuButton(IDebugMenu root, Func<string> label, Action action)
            : base(root, null)
        {
            _label = label;
            _action = action;
        }

        public override string Name
        {
            get { return _label(); }
        }

        public void Press()
        {
            if (_action != null)
            {
                _action();
            }
        }
    }

    public class DebugSubMenu : DebugMenuItem
    {
        public readonly List<DebugMenuItem> Items = new List<DebugMenuItem>();

        public DebugSubMenu(IDebugMenu root, string name)
            : base(root, name)
        {
        }

        public void Add(DebugMenuItem item)
        {
            Items.Add(item);
        }

        public void Add(string name, Action action)
        {
            Add(() => name, action);
        }

        public void Add(Func<string> label, Action action = null)
        {
            Items.Add(new DebugMenuButton(Root, label, action));
        }
    }

    public abstract class DebugMenu<T> : MonoBehaviour, IDebugMenu where T : DebugMenu<T>
    {
        protected DebugSubMenu m_root;

        protected virtual void Awake()
        {
            Init();
        }

        protected virtual void OnDestroy()
        {
            DeInit();
        }

        protected virtual void Init()
        {
            m_root = new DebugSubMenu(this, name);
        }

        protected virtual void DeInit()
        {
        }

        protected void BuildExit()
        {
            m_root.Add("Exit", null);
        }

        protected virtual void OnResolutionChange()
        {
        }
    }
}
