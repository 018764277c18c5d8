// Stand-in for DOTween (DG.Tweening.Tween, Tweener, Sequence): a tween's time advances each frame, sets its value and calls its callbacks when due.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;

        internal float Duration;
        internal float Delay;
        internal int Loops = 1;
        internal LoopType LoopKind = LoopType.Restart;
        internal Ease EaseType = DOTween.DefaultEase;
        internal bool AutoKill = DOTween.defaultAutoKill;
        internal bool IsIndependentUpdate = DOTween.defaultTimeScaleIndependent;
        internal TweenCallback OnCompleteCallback;
        internal Sequence Owner;

        internal bool Active = true;
        internal bool Playing = true;
        internal bool Backwards;
        internal bool Completed;
        internal bool Started;
        internal float DelayElapsed;
        internal float Position;
        private int _loopIndex = -1;

        // Full length of the loops, delay excluded (one loop when they are endless).
        internal float FullDuration
        {
            get { return Loops < 0 ? float.PositiveInfinity : Duration * Math.Max(Loops, 1); }
        }

        // Length as a part of a sequence: delay and loops, one loop when endless.
        internal float SpanInSequence
        {
            get { return Delay + Duration * Math.Max(Loops, 1); }
        }

        public bool IsComplete()
        {
            return Completed;
        }

        public void Play()
        {
            if (Active && !(Completed && !Backwards))
            {
                Playing = true;
            }
        }

        public void PlayBackwards()
        {
            if (Active)
            {
                Backwards = true;
                Playing = true;
            }
        }

        public void Complete()
        {
            if (!Active)
            {
                return;
            }
            if (!Started)
            {
                Started = true;
                Startup();
            }
            Position = Loops < 0 ? Duration : FullDuration;
            Goto(Position);
            Finish();
        }

        public void Kill(bool complete = false)
        {
            if (!Active)
            {
                return;
            }
            if (complete)
            {
                Complete();
                if (!Active)
                {
                    return;
                }
            }
            Active = false;
            Playing = false;
            TweenManager.Remove(this);
            OnKill();
        }

        internal virtual void Startup()
        {
        }

        internal virtual void OnKill()
        {
        }

        // Sets the values for a time within one loop (0..Duration).
        internal abstract void ApplyLocal(float localTime);

        internal virtual void OnLoopStart()
        {
        }

        // Advances a tween that runs by itself.
        internal void Advance(float deltaTime)
        {
            if (!Active || !Playing)
            {
                return;
            }
            float dt = deltaTime * timeScale;
            if (!Backwards)
            {
                if (DelayElapsed < Delay)
                {
                    DelayElapsed += dt;
                    if (DelayElapsed < Delay)
                    {
                        return;
                    }
                    dt = DelayElapsed - Delay;
                    DelayElapsed = Delay;
                }
                if (!Started)
                {
                    Started = true;
                    Startup();
                }
                Position = Math.Min(Position + dt, FullDuration);
                Goto(Position);
                if (Position >= FullDuration)
                {
                    Finish();
                }
            }
            else
            {
                if (!Started)
                {
                    Playing = false;
                    return;
                }
                Completed = false;
                Position = Math.Max(Position - dt, 0f);
                Goto(Position);
                if (Position <= 0f)
                {
                    Playing = false;
                }
            }
        }

        // Sets the tween at a time relative to its start in a sequence (its delay included).
        internal void GotoInSequence(float time)
        {
            float inner = time - Delay;
            if (inner < 0f)
            {
                if (!Started)
                {
                    return;
                }
                inner = 0f;
            }
            if (!Started)
            {
                Started = true;
                Startup();
            }
            float end = Loops < 0 ? Duration : FullDuration;
            Position = Math.Min(inner, end);
            Goto(Position);
            if (Position >= end)
            {
                if (!Completed)
                {
                    Completed = true;
                    if (OnCompleteCallback != null)
                    {
                        OnCompleteCallback();
                    }
                }
            }
            else
            {
                Completed = false;
            }
        }

        private void Goto(float position)
        {
            int loop;
            float inLoop;
            if (Duration <= 0f)
            {
                loop = 0;
                inLoop = 0f;
            }
            else
            {
                loop = (int)Math.Floor(position / Duration);
                inLoop = position - loop * Duration;
                if (Loops >= 0 && loop >= Math.Max(Loops, 1))
                {
                    loop = Math.Max(Loops, 1) - 1;
                    inLoop = Duration;
                }
            }
            if (loop != _loopIndex)
            {
                _loopIndex = loop;
                OnLoopStart();
            }
            bool reversed = LoopKind == LoopType.Yoyo && loop % 2 == 1;
            ApplyLocal(reversed ? Duration - inLoop : inLoop);
        }

        private void Finish()
        {
            Playing = false;
            if (!Completed)
            {
                Completed = true;
                if (OnCompleteCallback != null)
                {
                    OnCompleteCallback();
                }
            }
            if (AutoKill && Active && Completed)
            {
                Kill();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.InOutCubic:
                    if (t < 0.5f)
                    {
                        return 4f * t * t * t;
                    }
                    t -= 1f;
                    return 4f * t * t * t + 1f;
                default:
                    return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tweener of one value read through a getter and written through a setter.
    internal class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _endValue;
        private readonly Func<T, T, float, T> _lerp;
        private T _startValue;

        public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            Duration = duration;
        }

        internal override void Startup()
        {
            _startValue = _getter();
        }

        internal override void ApplyLocal(float localTime)
        {
            float t = Duration > 0f ? localTime / Duration : 1f;
            _setter(_lerp(_startValue, _endValue, Evaluate(EaseType, t)));
        }
    }

    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float Start;
            public Tween Tween;
            public float LastTime = float.NaN;
        }

        private class Callback
        {
            public float Time;
            public TweenCallback Action;
        }

        private readonly List<Item> _items = new List<Item>();
        private readonly List<Callback> _callbacks = new List<Callback>();
        private float _lastAppendStart;
        private float _lastLocal = -1f;

        internal Sequence()
        {
            EaseType = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            Insert(Duration, tween);
            return this;
        }

        public Sequence Join(Tween tween)
        {
            Insert(_lastAppendStart, tween);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            Duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _callbacks.Add(new Callback { Time = Duration, Action = callback });
            return this;
        }

        private void Insert(float start, Tween tween)
        {
            TweenManager.Remove(tween);
            tween.Owner = this;
            _items.Add(new Item { Start = start, Tween = tween });
            _lastAppendStart = start;
            Duration = Math.Max(Duration, start + tween.SpanInSequence);
        }

        internal override void OnLoopStart()
        {
            _lastLocal = -1f;
        }

        internal override void ApplyLocal(float localTime)
        {
            foreach (var item in _items.ToArray())
            {
                if (!item.Tween.Active)
                {
                    continue;
                }
                float raw = localTime - item.Start;
                if (raw < 0f && !item.Tween.Started)
                {
                    continue;
                }
                float time = Math.Max(0f, Math.Min(raw, item.Tween.SpanInSequence));
                if (time != item.LastTime)
                {
                    item.LastTime = time;
                    item.Tween.GotoInSequence(time);
                }
            }
            float last = _lastLocal;
            _lastLocal = localTime;
            foreach (var callback in _callbacks.ToArray())
            {
                bool forward = last < callback.Time && callback.Time <= localTime;
                bool backward = localTime <= callback.Time && callback.Time < last;
                if ((forward || backward) && callback.Action != null)
                {
                    callback.Action();
                }
            }
        }

        internal override void OnKill()
        {
            foreach (var item in _items)
            {
                item.Tween.Kill();
            }
        }
    }
}
