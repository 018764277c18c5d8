// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): components, enabled state, coroutines, Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return (object)_gameObject == null ? null : _gameObject.transform; }
        }

        internal override string GetObjectName()
        {
            return (object)_gameObject == null ? base.GetObjectName() : _gameObject.name;
        }

        internal override void SetObjectName(string value)
        {
            if ((object)_gameObject == null)
            {
                base.SetObjectName(value);
            }
            else
            {
                _gameObject.name = value;
            }
        }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                EngineLoop.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && (object)gameObject != null && gameObject._lifecycleActive && !_destroyed; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            return EngineLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineLoop.CallMethod(this, methodName, value) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutines(this, routine, null, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                EngineLoop.StopCoroutines(this, null, routine, null);
            }
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }
    }
}
