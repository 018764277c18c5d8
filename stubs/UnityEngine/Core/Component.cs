// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): components, enabled state, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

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

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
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

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return _gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { _gameObject.GetComponents(results); }
        public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { _gameObject.GetComponentsInChildren(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { _gameObject.GetComponentsInChildren(includeInactive, results); }
        public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return _gameObject.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>() { return _gameObject.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return _gameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { _gameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { _gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, parameter, options); }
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

        public bool useGUILayout { get; set; }

        public static void print(object message)
        {
            Debug.Log(message);
        }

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

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopCoroutines(this, null, null, methodName);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopAllCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelInvoke(this, methodName);
        }

        public bool IsInvoking()
        {
            return EngineLoop.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineLoop.IsInvoking(this, methodName);
        }
    }
}
