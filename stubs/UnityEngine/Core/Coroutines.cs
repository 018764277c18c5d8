// Stand-in for the Unity engine (UnityEngine.Coroutine and the yield instructions): run by the EngineLoop scheduler.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal object Waiting;
        internal int WaitFrame;
        internal float WaitStart;
        internal bool Done;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f)
                {
                    _until = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < _until;
                if (!wait)
                {
                    _until = -1f;
                }
                return wait;
            }
        }

        public override void Reset()
        {
            _until = -1f;
        }
    }
}
