// Stand-in for the maker's PestelLib.UI Gui: makes screens from blank placeholder prefabs under the main canvas, keeps the back stack, the dialogs and the focus.
using System;
using System.Collections.Generic;
using UiData;
using UnityEngine;
using UnityEngine.UI;

namespace PestelLib.UI
{
    public class Gui : MonoBehaviour
    {
        [SerializeField] private Canvas _mainCanvas;
        [SerializeField] private Canvas _playerStatCanvas;

        private readonly List<Component> _screens = new List<Component>();
        private readonly Dictionary<Component, GuiScreenType> _screenTypes = new Dictionary<Component, GuiScreenType>();
        private readonly HashSet<Component> _visible = new HashSet<Component>();
        private readonly List<Component> _stack = new List<Component>();
        private readonly List<Component> _dialogs = new List<Component>();
        private Component _focusScreen;

        // Newly made screens and the frame they were made in: their Show is raised once they have started
        // (their Start ran and that frame ended), since the screens finish their set-up in Start.
        private readonly Dictionary<Component, int> _madeFrames = new Dictionary<Component, int>();

        public event Action<Component, Component> OnChangeScreen = (oldScreen, newScreen) => { };
        public event Action<GameObject, ScreenEvent> OnScreenEvent = (screen, screenEvent) => { };

        public Canvas MainCanvas
        {
            get { return Canvas(ref _mainCanvas, "MainCanvas"); }
        }

        public Canvas PlayerStatCanvas
        {
            get { return Canvas(ref _playerStatCanvas, "PlayerStatCanvas"); }
        }

        // The screen on top of the back stack, or null while that one is hidden (Hide shows no screen under the one hidden).
        // A GameScreen (a fight's loading screen) leaves the back stack when the next screen shows over it.
        public Component TopScreen
        {
            get { return _stack.Count > 0 && _visible.Contains(_stack[_stack.Count - 1]) ? _stack[_stack.Count - 1] : null; }
        }

        public Component TopDialog
        {
            get { return _dialogs.Count > 0 ? _dialogs[_dialogs.Count - 1] : null; }
        }

        public bool AnyVisibleDialog
        {
            get { return _dialogs.Count > 0; }
        }

        public bool CanGoBack
        {
            get { return _stack.Count > 1; }
        }

        public T Show<T>(GuiScreenType screenType = GuiScreenType.DEFAULT, bool isOverride = false, bool shouldOverrideIfAlreadyOpened = true, bool isReopen = false) where T : Component
        {
            return (T)Show(typeof(T), typeof(T).Name, screenType);
        }

        public T Show<T>(string prefabName, GuiScreenType screenType = GuiScreenType.DEFAULT, bool isOverride = false, bool shouldOverrideIfAlreadyOpened = true, bool isReopen = false) where T : Component
        {
            return (T)Show(typeof(T), prefabName, screenType);
        }

        public Component Show(Type type, GuiScreenType screenType = GuiScreenType.DEFAULT, bool isOverride = false, bool shouldOverrideIfAlreadyOpened = true, bool isReopen = false)
        {
            return Show(type, type.Name, screenType);
        }

        public T Get<T>() where T : Component
        {
            return (T)Find(typeof(T), null);
        }

        public T Get<T>(string prefabName) where T : Component
        {
            return (T)Find(typeof(T), prefabName);
        }

        public void Hide<T>(bool useTranslateAnimation = true) where T : Component
        {
            HideScreen(Find(typeof(T), null), false);
        }

        public void Hide(GameObject screen, bool useTranslateAnimation = true)
        {
            HideScreen(Find(screen), false);
        }

        public void Close<T>() where T : Component
        {
            CloseScreen(Find(typeof(T), null));
        }

        public void Close(GameObject screen)
        {
            var found = Find(screen);
            if (found != null)
            {
                CloseScreen(found);
            }
            else if (screen != null)
            {
                Destroy(screen);
            }
        }

        // Hides the top dialog, else goes back to the screen before the top one.
        public void GoBack()
        {
            if (_dialogs.Count > 0)
            {
                HideScreen(TopDialog, true);
            }
            else if (CanGoBack)
            {
                HideScreen(TopScreen, true);
            }
        }

        public void FocusScreen<T>() where T : Component
        {
            _focusScreen = Find(typeof(T), null);
        }

        public void ResetFocusScreen(bool immediately = false)
        {
            _focusScreen = null;
        }

        // Leaves one entry (the lowest) for each named screen in the back stack.
        public void ClearRepeatingShortcutsInStack(params string[] screenNames)
        {
            var seen = new HashSet<string>();
            var top = TopScreen;
            foreach (var screen in _stack.ToArray())
            {
                var name = screen.GetType().Name;
                if (Array.IndexOf(screenNames, name) >= 0 && !seen.Add(name) && screen != top)
                {
                    _stack.Remove(screen);
                }
            }
        }

        // Drops the semi-modal screens shown over a battle (its result screens, shown SemiModal) from the back stack (the top
        // one stays); the screens shown SemiModalNotCloseable (the main menu, the screen the fight was started from) stay.
        public void ClearSemiBattleScreenIfExists()
        {
            var top = TopScreen;
            foreach (var screen in _stack.ToArray())
            {
                GuiScreenType type;
                if (screen != top && _screenTypes.TryGetValue(screen, out type) && type == GuiScreenType.SemiModal)
                {
                    _stack.Remove(screen);
                }
            }
        }

        // The type a screen's prefab gives it when the caller asks for DEFAULT (prefabs are not in the source).
        private static readonly Dictionary<string, GuiScreenType> PrefabScreenTypes = new Dictionary<string, GuiScreenType>
        {
            { "PackagePopupScreen", GuiScreenType.Popup }
        };

        // The layer a screen's prefab puts it on (default: the screens'): a screen shown hides or closes (ClosePrevious) only the
        // top screen of its own layer, so the battle's HUD overlay and its input screen show together.
        private static readonly Dictionary<string, string> PrefabLayers = new Dictionary<string, string>
        {
            { "HUDScreen", "Hud" }
        };

        // The screens whose prefab unloads them when they are hidden: they are told so (WillBecameUnloaded) while still shown;
        // here they stay made.
        private static readonly HashSet<string> PrefabsUnloadedOnHide = new HashSet<string> { "MkTowerRewardScreen" };

        private static string Layer(Component screen)
        {
            string layer;
            return screen != null && PrefabLayers.TryGetValue(screen.name, out layer) ? layer : string.Empty;
        }

        private Component Show(Type type, string prefabName, GuiScreenType screenType)
        {
            if (screenType == GuiScreenType.DEFAULT && PrefabScreenTypes.ContainsKey(prefabName))
            {
                screenType = PrefabScreenTypes[prefabName];
            }
            var screen = Find(type, prefabName) ?? Make(type, prefabName);
            var oldTop = TopScreen;
            var previous = _stack.FindLast(s => Layer(s) == Layer(screen));
            var index = _stack.IndexOf(screen);
            if (index >= 0 && screenType == GuiScreenType.Popup)
            {
                screenType = _screenTypes[screen]; // a screen of the back stack stays a screen
            }
            _screenTypes[screen] = screenType;
            _stack.Remove(screen);
            _dialogs.Remove(screen);
            if (IsDialog(screenType))
            {
                _dialogs.Add(screen);
            }
            else if (IsStacked(screenType))
            {
                if (screenType == GuiScreenType.Eliminate)
                {
                    foreach (var other in _stack)
                    {
                        SetVisible(other, false);
                    }
                    _stack.Clear();
                }
                else if (index >= 0)
                {
                    // Showing a screen of the back stack goes back to it: the screens of its layer above it leave the stack.
                    foreach (var above in _stack.GetRange(index, _stack.Count - index).FindAll(s => Layer(s) == Layer(screen)))
                    {
                        SetVisible(above, false);
                        _stack.Remove(above);
                    }
                }
                else if (previous != null)
                {
                    SetVisible(previous, false);
                    if (screenType == GuiScreenType.ClosePrevious || _screenTypes[previous] == GuiScreenType.GameScreen)
                    {
                        _stack.Remove(previous);
                    }
                }
                _stack.Add(screen);
            }
            screen.transform.SetAsLastSibling();
            SetVisible(screen, true);
            ChangedTop(oldTop);
            return screen;
        }

        // A screen is made from the blank placeholder prefab of its type, with a root context for its bindings.
        private Component Make(Type type, string prefabName)
        {
            Component screen;
            var prefab = Resources.Load(prefabName, type) as Component;
            if (prefab != null)
            {
                if (prefab.GetComponent<UIRootContext>() == null)
                {
                    prefab.gameObject.AddComponent<UIRootContext>();
                }
                screen = Instantiate(prefab, MainCanvas.transform, false);
            }
            else
            {
                screen = Placeholder.Create(type, prefabName);
                screen.transform.SetParent(MainCanvas.transform, false);
            }
            screen.name = prefabName;
            _screens.Add(screen);
            _madeFrames[screen] = Time.frameCount;
            return screen;
        }

        private void Update()
        {
            foreach (var made in new List<KeyValuePair<Component, int>>(_madeFrames))
            {
                if (made.Key == null || !_visible.Contains(made.Key))
                {
                    _madeFrames.Remove(made.Key);
                }
                else if (Time.frameCount >= made.Value + 2)
                {
                    _madeFrames.Remove(made.Key);
                    Raise(made.Key, ScreenEvent.Show);
                }
            }
        }

        // Hides a screen; showUnder (a going back) shows the screen under it.
        private void HideScreen(Component screen, bool showUnder)
        {
            if (screen == null)
            {
                return;
            }
            if (PrefabsUnloadedOnHide.Contains(screen.name) && _visible.Contains(screen))
            {
                Raise(screen, ScreenEvent.WillBecameUnloaded);
            }
            var oldTop = TopScreen;
            _dialogs.Remove(screen);
            _stack.Remove(screen);
            SetVisible(screen, false);
            if (showUnder && screen == oldTop && _stack.Count > 0)
            {
                SetVisible(_stack[_stack.Count - 1], true);
            }
            ChangedTop(oldTop);
        }

        private void CloseScreen(Component screen)
        {
            if (screen == null)
            {
                return;
            }
            HideScreen(screen, true);
            _screens.Remove(screen);
            _screenTypes.Remove(screen);
            if (_focusScreen == screen)
            {
                _focusScreen = null;
            }
            Destroy(screen.gameObject);
        }

        private void SetVisible(Component screen, bool visible)
        {
            if (visible == _visible.Contains(screen))
            {
                return;
            }
            if (visible)
            {
                _visible.Add(screen);
                screen.gameObject.SetActive(true);
                if (!_madeFrames.ContainsKey(screen))
                {
                    Raise(screen, ScreenEvent.Show);
                }
            }
            else
            {
                _visible.Remove(screen);
                if (!_madeFrames.Remove(screen))
                {
                    Raise(screen, ScreenEvent.Hide);
                }
                if (screen != null)
                {
                    screen.gameObject.SetActive(false);
                }
            }
        }

        private void Raise(Component screen, ScreenEvent screenEvent)
        {
            if (screen == null)
            {
                return;
            }
            foreach (var listener in screen.GetComponents<IScreen>())
            {
                listener.OnScreenEvent(screenEvent);
            }
            OnScreenEvent(screen.gameObject, screenEvent);
        }

        private void ChangedTop(Component oldTop)
        {
            var newTop = TopScreen;
            if (newTop != oldTop)
            {
                OnChangeScreen(oldTop, newTop);
            }
        }

        private Component Find(Type type, string prefabName)
        {
            _screens.RemoveAll(s => s == null);
            for (var i = _screens.Count - 1; i >= 0; i--)
            {
                var screen = _screens[i];
                if (type.IsInstanceOfType(screen) && (prefabName == null || screen.name == prefabName))
                {
                    return screen;
                }
            }
            return null;
        }

        private Component Find(GameObject go)
        {
            _screens.RemoveAll(s => s == null);
            return go == null ? null : _screens.Find(s => s.gameObject == go);
        }

        private Canvas Canvas(ref Canvas canvas, string name)
        {
            if (canvas == null)
            {
                var go = Placeholder.CreateObject(name);
                go.transform.SetParent(transform, false);
                canvas = go.AddComponent<Canvas>();
            }
            if (canvas.GetComponent<GraphicRaycaster>() == null)
            {
                canvas.gameObject.AddComponent<GraphicRaycaster>();
            }
            return canvas;
        }

        private static bool IsDialog(GuiScreenType type)
        {
            return type >= GuiScreenType.Dialog && type <= GuiScreenType.Persistent;
        }

        private static bool IsStacked(GuiScreenType type)
        {
            return type <= GuiScreenType.Battle;
        }
    }
}
