// Stand-in for the Unity engine (the player loop): the host's frame loop, the lifecycle messages, coroutines, Invoke and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string MethodName;
            public float Time;
            public float RepeatRate;
        }

        private sealed class PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        private const BindingFlags InstanceFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<PendingDestroy> _destroys = new List<PendingDestroy>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool CreatingAssets { get; set; }

        internal static int Suspended { get; set; }

        // Whether the game has quit (Application.Quit): no frame runs after it, until a new run (Reset).
        public static bool HasQuit { get; internal set; }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++)
            {
                RunFrame();
            }
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !HasQuit; i++)
            {
                if (done())
                {
                    return true;
                }
                RunFrame();
            }
            return done();
        }

        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if ((object)go.transform._parent == null)
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            HasQuit = false;
            Time.ResetClock();
            Application.ResetDataPath();
            PlayerPrefs.ClearMemory();
            Resources.ClearCache();
            UnityEngine.SceneManagement.SceneManager.ResetScenes();
            Input.ResetInput();
            Debug.ClearLines();
            Animator.ClearEvents();
        }

        private static void RunFrame()
        {
            Time.unscaledDeltaTime = Time.FrameDuration;
            Time.deltaTime = Time.FrameDuration * Time.timeScale;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.time += Time.deltaTime;
            UnityEngine.SceneManagement.SceneManager.ProcessPending();
            RunStarts();
            RunFixedUpdates();
            RunMessage("Update");
            Animator.RunEvents();
            Animator.MoveRoots();
            RunInvokes();
            RunCoroutines(false);
            RunMessage("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
            Time.frameCount++;
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._started && mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    object result = Call(mb, "Start");
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null && mb.isActiveAndEnabled)
                    {
                        StartCoroutine(mb, routine, "Start");
                    }
                }
            }
        }

        private static void RunFixedUpdates()
        {
            int steps = 0;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time && steps < 10)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                RunMessage("FixedUpdate");
                steps++;
            }
            if (steps == 10)
            {
                Time.fixedTime = Time.time;
            }
        }

        private static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._started && mb.isActiveAndEnabled && FindMethod(mb.GetType(), message, 0) != null)
                {
                    Call(mb, message);
                }
            }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.ToArray();
        }

        internal static int RootIndex(Transform t)
        {
            int index = 0;
            foreach (GameObject go in _objects)
            {
                if (ReferenceEquals(go.transform, t))
                {
                    return index;
                }
                if ((object)go.transform._parent == null && !go._isAsset)
                {
                    index++;
                }
            }
            return index;
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        // --- lifecycle ---

        internal static void OnComponentAdded(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if ((object)mb == null)
            {
                return;
            }
            _behaviours.Add(mb);
            if (Suspended == 0 && component.gameObject._lifecycleActive)
            {
                AwakeAndEnable(mb);
            }
        }

        private static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb._destroyed && mb.gameObject._lifecycleActive)
            {
                Call(mb, "OnEnable");
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if ((object)mb == null || (object)mb.gameObject == null || !mb.gameObject._lifecycleActive || mb._destroyed)
            {
                return;
            }
            if (behaviour.enabled)
            {
                AwakeAndEnable(mb);
            }
            else
            {
                Call(mb, "OnDisable");
            }
        }

        internal static void RefreshActive(GameObject go)
        {
            if (Suspended > 0)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now == go._lifecycleActive)
            {
                if (!now)
                {
                    return;
                }
                foreach (Transform child in go.transform._children.ToArray())
                {
                    RefreshActive(child.gameObject);
                }
                return;
            }
            go._lifecycleActive = now;
            if (now)
            {
                foreach (Component c in go.ComponentList.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && !mb._destroyed && go._lifecycleActive)
                    {
                        AwakeAndEnable(mb);
                    }
                }
            }
            else
            {
                foreach (Component c in go.ComponentList.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && !mb._destroyed)
                    {
                        if (mb.enabled && mb._awoken)
                        {
                            Call(mb, "OnDisable");
                        }
                        StopAllCoroutines(mb);
                    }
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                RefreshActive(child.gameObject);
            }
        }

        // --- destroy ---

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroy entry = new PendingDestroy();
            entry.Target = obj;
            entry.Time = delay > 0f ? Time.time + delay : -1f;
            _destroys.Add(entry);
        }

        private static void RunDestroys()
        {
            foreach (PendingDestroy entry in _destroys.ToArray())
            {
                if (entry.Time < 0f || entry.Time <= Time.time)
                {
                    _destroys.Remove(entry);
                    DestroyNow(entry.Target);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                Deactivate(go);
                DestroyHierarchy(go);
                Transform parent = go.transform._parent;
                if ((object)parent != null)
                {
                    parent._children.Remove(go.transform);
                }
                return;
            }
            Component component = obj as Component;
            if ((object)component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                DestroyComponent(component, true);
                component.gameObject.ComponentList.Remove(component);
                return;
            }
            obj._destroyed = true;
        }

        private static void Deactivate(GameObject go)
        {
            if (!go._lifecycleActive)
            {
                return;
            }
            go._lifecycleActive = false;
            foreach (Component c in go.ComponentList.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null && !mb._destroyed && mb.enabled && mb._awoken)
                {
                    Call(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        private static void DestroyHierarchy(GameObject go)
        {
            foreach (Transform child in go.transform._children.ToArray())
            {
                DestroyHierarchy(child.gameObject);
            }
            foreach (Component c in go.ComponentList.ToArray())
            {
                DestroyComponent(c, false);
            }
            go._destroyed = true;
            go._lifecycleActive = false;
            _objects.Remove(go);
        }

        private static void DestroyComponent(Component component, bool disable)
        {
            if (component._destroyed)
            {
                return;
            }
            MonoBehaviour mb = component as MonoBehaviour;
            if ((object)mb != null)
            {
                if (disable && mb.enabled && mb._awoken && mb.gameObject._lifecycleActive)
                {
                    Call(mb, "OnDisable");
                }
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb._awoken)
                {
                    Call(mb, "OnDestroy");
                }
                _behaviours.Remove(mb);
            }
            component._destroyed = true;
        }

        // --- messages by reflection ---

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(InstanceFlags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            _methods[key] = found;
            return found;
        }

        private static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Invoke(m, mb, null);
        }

        internal static void CallObjectMessage(object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m != null)
            {
                Invoke(m, target, null);
            }
        }

        internal static object CallMethod(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            if (m != null && (value != null || m.GetParameters()[0].ParameterType.IsClass))
            {
                return Invoke(m, mb, new object[] { value });
            }
            m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Invoke(m, mb, null);
        }

        internal static bool CallMessage(Component target, string name, object value)
        {
            Type type = target.GetType();
            MethodInfo m = FindMethod(type, name, 1);
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Invoke(m, target, new object[] { value });
                return true;
            }
            m = FindMethod(type, name, 0);
            if (m != null)
            {
                Invoke(m, target, null);
                return true;
            }
            return false;
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy || owner._destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.Owner = owner;
            c.Routine = routine;
            c.MethodName = methodName;
            c.Stack.Push(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Waiting = current;
                c.WaitFrame = Time.frameCount;
                c.WaitStart = Time.time;
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.Done = true;
            c.Stack.Clear();
            _coroutines.Remove(c);
        }

        private static bool IsDue(Coroutine c, bool endOfFrame)
        {
            object w = c.Waiting;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            WaitForSeconds seconds = w as WaitForSeconds;
            if (seconds != null)
            {
                return Time.time >= c.WaitStart + seconds.Seconds;
            }
            Coroutine other = w as Coroutine;
            if (other != null)
            {
                return other.Done;
            }
            AsyncOperation operation = w as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            return Time.frameCount > c.WaitFrame;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!c.Done && IsDue(c, endOfFrame))
                {
                    Advance(c);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine coroutine, IEnumerator routine, string methodName)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!ReferenceEquals(c.Owner, owner))
                {
                    continue;
                }
                if (ReferenceEquals(c, coroutine) || (routine != null && ReferenceEquals(c.Routine, routine)) || (methodName != null && c.MethodName == methodName))
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (ReferenceEquals(c.Owner, owner))
                {
                    Finish(c);
                }
            }
        }

        // --- Invoke ---

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            InvokeEntry entry = new InvokeEntry();
            entry.Owner = owner;
            entry.MethodName = methodName;
            entry.Time = Time.time + time;
            entry.RepeatRate = repeatRate;
            _invokes.Add(entry);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            _invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (methodName == null || e.MethodName == methodName));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in _invokes.ToArray())
            {
                if (!_invokes.Contains(entry) || entry.Time > Time.time)
                {
                    continue;
                }
                if (entry.RepeatRate > 0f)
                {
                    entry.Time += entry.RepeatRate;
                }
                else
                {
                    _invokes.Remove(entry);
                }
                if (Object.IsAlive(entry.Owner))
                {
                    Call(entry.Owner, entry.MethodName);
                }
            }
        }
    }
}
