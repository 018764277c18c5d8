// Stand-in for the Unity engine (UnityEngine.SceneManagement, AsyncOperation): no scene data; loads complete on the next frame and raise their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;

        public bool isDone
        {
            get { return _isDone; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            if (_isDone)
            {
                return;
            }
            _isDone = true;
            Action<AsyncOperation> handler = completed;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int Handle;

        public bool IsValid() { return Handle != 0; }

        public override bool Equals(object other) { return other is Scene && ((Scene)other).Handle == Handle; }
        public override int GetHashCode() { return Handle; }
    }

    public static class SceneManager
    {
        private sealed class SceneInfo
        {
            public int Handle;
            public string Name;
            public bool Loaded;
        }

        private sealed class PendingLoad
        {
            public SceneInfo Scene;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        private static readonly List<SceneInfo> _scenes = new List<SceneInfo>();
        private static readonly List<PendingLoad> _pending = new List<PendingLoad>();
        private static int _nextHandle;
        private static SceneInfo _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            ResetScenes();
        }

        internal static void ResetScenes()
        {
            _scenes.Clear();
            _pending.Clear();
            _active = Add("Start");
            _active.Loaded = true;
        }

        private static SceneInfo Add(string name)
        {
            SceneInfo info = new SceneInfo();
            info.Handle = ++_nextHandle;
            info.Name = name;
            _scenes.Add(info);
            return info;
        }

        private static Scene Wrap(SceneInfo info)
        {
            Scene s = new Scene();
            s.Handle = info == null ? 0 : info.Handle;
            return s;
        }

        // The scene that the scene objects are in (one here: the active one).
        internal static Scene ActiveScene
        {
            get { return Wrap(_active); }
        }

        private static List<SceneInfo> Loaded()
        {
            return _scenes.FindAll(s => s.Loaded);
        }

        private static void SetActive(SceneInfo info)
        {
            if (info == _active)
            {
                return;
            }
            Scene previous = Wrap(_active);
            _active = info;
            UnityAction<Scene, Scene> handler = activeSceneChanged;
            if (handler != null)
            {
                handler(previous, Wrap(info));
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode);
        }

        private static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            PendingLoad load = new PendingLoad();
            load.Scene = Add(name);
            load.Mode = mode;
            load.Operation = new AsyncOperation();
            _pending.Add(load);
            return load.Operation;
        }

        public static bool UnloadScene(string sceneName)
        {
            SceneInfo info = Loaded().Find(s => s.Name == sceneName);
            if (info == null)
            {
                return false;
            }
            Unload(info, true);
            return true;
        }

        private static void Unload(SceneInfo info, bool switchActive)
        {
            info.Loaded = false;
            if (switchActive && info == _active)
            {
                List<SceneInfo> loaded = Loaded();
                if (loaded.Count > 0)
                {
                    SetActive(loaded[0]);
                }
            }
            UnityAction<Scene> handler = sceneUnloaded;
            if (handler != null)
            {
                handler(Wrap(info));
            }
        }

        // Called by the frame loop: completes the loads queued before this frame.
        internal static void ProcessPending()
        {
            if (_pending.Count == 0)
            {
                return;
            }
            PendingLoad[] loads = _pending.ToArray();
            _pending.Clear();
            foreach (PendingLoad load in loads)
            {
                if (!load.Operation.allowSceneActivation)
                {
                    _pending.Add(load);
                    continue;
                }
                if (load.Mode == LoadSceneMode.Single)
                {
                    foreach (SceneInfo other in Loaded())
                    {
                        Unload(other, false);
                    }
                }
                load.Scene.Loaded = true;
                if (load.Mode == LoadSceneMode.Single)
                {
                    SetActive(load.Scene);
                }
                UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
                if (handler != null)
                {
                    handler(Wrap(load.Scene), load.Mode);
                }
                load.Operation.Complete();
            }
        }
    }
}
