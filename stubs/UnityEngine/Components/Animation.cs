// Stand-in for the Unity engine (animation): Animation, Animator, clips, controllers and state machine behaviours; each keeps what is set and the state last played; a host clip's root motion goes to the object's OnAnimatorMove.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public float frameRate = 30f;
        public AnimationEvent[] events = new AnimationEvent[0];
        // The root's motion per second, in the animated object's own space.
        public Vector3 averageSpeed;

        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float length;
        public float time;
    }

    // The legacy animation component: a play lasts the clip's length in game time.
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private AnimationClip _playing;
        private float _playStart;

        public AnimationClip clip;
        public bool playAutomatically = true;

        public bool isPlaying
        {
            get { return _playing != null && Time.time < _playStart + _playing.length; }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!_states.TryGetValue(name, out state))
                {
                    AnimationClip c = clip != null && clip.name == name ? clip : null;
                    state = new AnimationState();
                    state.clip = c;
                    state.length = c != null ? c.length : 0f;
                    _states[name] = state;
                }
                return state;
            }
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            _playing = clip;
            _playStart = Time.time;
            return true;
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            _playing = state.clip != null ? state.clip : clip;
            _playStart = Time.time;
            return _playing != null;
        }

        public void Stop()
        {
            _playing = null;
        }

        public void Rewind()
        {
            _playStart = Time.time;
        }

        public void Sample()
        {
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    // Overrides clips of a controller by the name of the original clip.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> _overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController;

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip c;
                if (_overrides.TryGetValue(name, out c))
                {
                    return c;
                }
                if (runtimeAnimatorController != null)
                {
                    foreach (AnimationClip original in runtimeAnimatorController.animationClips)
                    {
                        if (original != null && original.name == name)
                        {
                            return original;
                        }
                    }
                }
                return null;
            }
            set { _overrides[name] = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal int _fullPathHash;
        internal int _shortNameHash;
        internal float _normalizedTime;
        internal float _length;

        public int shortNameHash
        {
            get { return _shortNameHash; }
        }

        public float normalizedTime
        {
            get { return _normalizedTime; }
        }

        public float length
        {
            get { return _length; }
        }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == _shortNameHash || hash == _fullPathHash;
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip _clip;
        internal float _weight;

        public AnimationClip clip
        {
            get { return _clip; }
        }

        public float weight
        {
            get { return _weight; }
        }
    }

    // Keeps its parameters and, per layer, the state last played or cross-faded; no transitions run. A state played whose
    // clip (the controller's, else the host's clip of that state name) has events sends them to the object at their time
    // (held while the animator's speed is 0); a play ends the layer's play before it, whose events not yet due are dropped,
    // so a state entered again plays its clip from its start. Its state info gives the clip's length.
    public class Animator : Behaviour
    {
        private sealed class PendingEvent
        {
            public Animator Animator;
            public int Layer;
            public int State;
            public float Due;
            public string FunctionName;
        }

        private static readonly Dictionary<int, AnimationClip> _hostClips = new Dictionary<int, AnimationClip>();
        private static readonly List<PendingEvent> _pending = new List<PendingEvent>();
        private static readonly HashSet<Animator> _moving = new HashSet<Animator>();

        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private readonly Dictionary<int, int> _layerStates = new Dictionary<int, int>();
        private readonly Dictionary<int, float> _layerTimes = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _layerLengths = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        private readonly HashSet<int> _knownStates = new HashSet<int>();

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        public Vector3 rootPosition;

        // The root motion of the state playing on the base layer: its host clip's speed turned to the object's facing.
        public Vector3 velocity
        {
            get { return transform.rotation * RootSpeed * speed; }
        }

        public Vector3 deltaPosition
        {
            get { return velocity * Time.deltaTime; }
        }

        // A CRC-32 of the name, as a stable id for a state or parameter.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { float c = GetFloat(name); SetFloat(name, dampTime > 0f ? c + (value - c) * Mathf.Min(1f, deltaTime / dampTime) : value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { _ints[id] = value; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) && v; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _triggers.Remove(id); }

        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { float w; return _layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int l = layer < 0 ? 0 : layer;
            SendDueEvents(this, l);
            _pending.RemoveAll(e => e.Animator == this && e.Layer == l);
            _knownStates.Add(stateNameHash);
            _layerStates[l] = stateNameHash;
            _layerTimes[l] = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            _layerLengths.Remove(l);
            ScheduleEvents(l, stateNameHash);
            if (RootSpeed != Vector3.zero)
            {
                _moving.Add(this);
            }
        }

        // The host's clip for a state name that the prefabs' controllers hold (the source has no controller assets): its events
        // in order, evenly spaced, the last at the clip's end.
        public static void AddHostClip(string stateName, float length, params string[] eventFunctions)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = stateName;
            clip.length = length;
            clip.events = new AnimationEvent[eventFunctions.Length];
            for (int i = 0; i < eventFunctions.Length; i++)
            {
                clip.events[i] = new AnimationEvent { functionName = eventFunctions[i], time = length * (i + 1) / eventFunctions.Length };
            }
            _hostClips[StringToHash(stateName)] = clip;
        }

        // A host's clip that also moves the root (a move state's), at averageSpeed per second in the object's own space.
        public static void AddHostClip(string stateName, float length, Vector3 averageSpeed, params string[] eventFunctions)
        {
            AddHostClip(stateName, length, eventFunctions);
            _hostClips[StringToHash(stateName)].averageSpeed = averageSpeed;
        }

        private Vector3 RootSpeed
        {
            get
            {
                AnimationClip clip;
                return _hostClips.TryGetValue(GetCurrentStateHash(0), out clip) ? clip.averageSpeed : Vector3.zero;
            }
        }

        // Called by the frame loop after Update: an animator whose state moves its root hands the motion to its object's script
        // (OnAnimatorMove), as Unity's root motion does.
        internal static void MoveRoots()
        {
            foreach (Animator animator in new List<Animator>(_moving))
            {
                if (animator == null || animator.RootSpeed == Vector3.zero)
                {
                    _moving.Remove(animator);
                }
                else if (animator.isActiveAndEnabled)
                {
                    animator.gameObject.SendMessage("OnAnimatorMove", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void ScheduleEvents(int layer, int stateHash)
        {
            AnimationClip clip = null;
            if (runtimeAnimatorController != null)
            {
                foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                {
                    if (c != null && StringToHash(c.name) == stateHash)
                    {
                        clip = c;
                    }
                }
            }
            if (clip == null && !_hostClips.TryGetValue(stateHash, out clip))
            {
                return;
            }
            _layerLengths[layer] = clip.length;
            foreach (AnimationEvent e in clip.events)
            {
                _pending.Add(new PendingEvent { Animator = this, Layer = layer, State = stateHash, Due = Time.time + e.time / Mathf.Max(speed, 0.0001f), FunctionName = e.functionName });
            }
        }

        // Called by the frame loop after Update: sends the events due of the states still playing.
        internal static void RunEvents()
        {
            SendDueEvents(null, -1);
        }

        // Sends the events due (of one animator's layer before it leaves its state: due within this frame; or of all).
        private static void SendDueEvents(Animator animator, int layer)
        {
            foreach (PendingEvent e in _pending.ToArray())
            {
                if (animator != null && (e.Animator != animator || e.Layer != layer))
                {
                    continue;
                }
                if (animator == null && e.Animator != null && e.Animator.speed <= 0f)
                {
                    e.Due += Time.deltaTime;
                    continue;
                }
                if (Time.time + (animator != null ? Time.deltaTime : 0f) < e.Due)
                {
                    continue;
                }
                _pending.Remove(e);
                if (e.Animator != null && e.Animator.isActiveAndEnabled && e.Animator.GetCurrentStateHash(e.Layer) == e.State)
                {
                    e.Animator.gameObject.SendMessage(e.FunctionName, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        internal static void ClearEvents()
        {
            _pending.Clear();
            _hostClips.Clear();
            _moving.Clear();
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
        {
            Play(StringToHash(stateName), layer, normalizedTimeOffset);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
        {
            Play(StringToHash(stateName), layer, 0f);
        }

        // The state last played or cross-faded on the layer (0 if none).
        public int GetCurrentStateHash(int layerIndex)
        {
            int s;
            return _layerStates.TryGetValue(layerIndex, out s) ? s : 0;
        }

        // A state played, or one the host has a clip for (the controllers' states).
        public bool HasState(int layerIndex, int stateID)
        {
            return _knownStates.Contains(stateID) || _hostClips.ContainsKey(stateID);
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            int s = GetCurrentStateHash(layerIndex);
            float t;
            info._shortNameHash = s;
            info._fullPathHash = s;
            info._normalizedTime = _layerTimes.TryGetValue(layerIndex, out t) ? t : 0f;
            info._length = _layerLengths.TryGetValue(layerIndex, out t) ? t : 0f;
            return info;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new AnimatorClipInfo[0];
        }
    }

    // Base of the behaviours that an animator controller's states call.
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
