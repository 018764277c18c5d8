// Stand-in for the maker's framework (PestelLib.DeadlyFastFSM): the holder of a generated state machine and the actions its states run on enter and on update.
using System;
using UnityEngine;

namespace PestelLib.DeadlyFastFSM
{
    public interface IDeadlyFastFsm
    {
    }

    public interface IStateAction
    {
        void OnEnter();

        void Update();
    }
}

namespace PestelLib.DeadlyFastFSM.Actions
{
    public class OnEnterAction : IStateAction
    {
        private readonly Action _action;

        public OnEnterAction(Action action)
        {
            _action = action;
        }

        public void OnEnter()
        {
            _action();
        }

        public void Update()
        {
        }
    }

    public class OnUpdateAction : IStateAction
    {
        private readonly Action _action;

        public OnUpdateAction(Action action)
        {
            _action = action;
        }

        public void OnEnter()
        {
        }

        public void Update()
        {
            _action();
        }
    }

    // Cross-fades the owner's animator to StateName ("A|B" picks one at random) on enter. With WaitUntilFinish, OnFinish is called
    // once the state has played through (normalized time 1, or its clip's length; without clip data a state lasts NominalLength
    // seconds), else right away.
    public class AnimatorCrossfade : IStateAction
    {
        public const float NominalLength = 1f;

        public string StateName;
        public float TransitTime = 0.25f;
        public bool AlwaysInstantTransition;
        public bool WaitUntilFinish;
        public bool ContinueOnSelfTransition;
        public Action OnFinish;

        private readonly MonoBehaviour _owner;
        private Animator _animator;
        private float _elapsed;
        private bool _waiting;

        public AnimatorCrossfade(MonoBehaviour owner)
        {
            _owner = owner;
        }

        public string SelectedStateName { get; private set; }

        public void OnEnter()
        {
            if (_animator == null && _owner != null)
            {
                _animator = _owner.GetComponentInChildren<Animator>();
            }
            _waiting = false;
            SelectedStateName = Pick(StateName);
            if (!string.IsNullOrEmpty(SelectedStateName) && _animator != null)
            {
                int hash = Animator.StringToHash(SelectedStateName);
                bool sameState = _animator.GetCurrentAnimatorStateInfo(0).shortNameHash == hash;
                if (!(ContinueOnSelfTransition && sameState))
                {
                    _animator.CrossFadeInFixedTime(SelectedStateName, AlwaysInstantTransition ? 0f : TransitTime);
                    _elapsed = 0f;
                }
            }
            if (WaitUntilFinish && _animator != null && !string.IsNullOrEmpty(SelectedStateName))
            {
                _waiting = true;
            }
            else if (OnFinish != null)
            {
                OnFinish();
            }
        }

        public void Update()
        {
            if (!_waiting)
            {
                return;
            }
            _elapsed += Time.deltaTime * _animator.speed;
            AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
            bool played = info.shortNameHash == Animator.StringToHash(SelectedStateName) && info.normalizedTime >= 1f;
            if (played || _elapsed >= (info.length > 0f ? info.length : NominalLength))
            {
                _waiting = false;
                if (OnFinish != null)
                {
                    OnFinish();
                }
            }
        }

        private static string Pick(string stateName)
        {
            if (string.IsNullOrEmpty(stateName) || stateName.IndexOf('|') < 0)
            {
                return stateName;
            }
            string[] names = stateName.Split('|');
            return names[UnityEngine.Random.Range(0, names.Length)];
        }
    }
}
