/*
 * The bindable view of one event on the tower: its icon, background, id, whether it is current,
 * passed or a boss event, and an integer animation state. Each value lives in a private readonly
 * Property object; a get-only property exposes that same object for binding, and a plain property
 * reads and writes through it. IsBossEventProperty breaks the pattern as a public field. Model is
 * set once in the constructor.
 */
using PestelLib.SharedLogic.Modules;
using S;
using UiData;
using UnityEngine;

namespace Fencing
{
    public class TowerEventContext : Context, IModelReference
    {
        /// <summary>
        /// Because the backing fields are readonly, the Property objects handed to bindings are
        /// never replaced.
        /// </summary>
        private readonly Property<string> _privateIconProperty = new Property<string>(false);

        private readonly Property<string> _privateBackgroundProperty = new Property<string>(false);

        private readonly Property<bool> _privateIsCurrentEventProperty = new Property<bool>(false);

        private readonly Property<bool> _privateIsPassedProperty = new Property<bool>(false);
        private readonly Property<string> _privateIdProperty = new Property<string>(false);


        /// <summary>
        /// Unlike its siblings, this is a public, non-readonly field, so it can be reassigned. A
        /// binding keeps whichever object it received.
        /// </summary>
        public Property<bool> IsBossEventProperty = new Property<bool>(false);

        public TowerEventContext(object obj)
        {
            Model = obj;
        }

        public Property<string> IconProperty
        {
            get { return _privateIconProperty; }
        }

        public string Icon
        {
            get { return IconProperty.GetValue(); }
            set { IconProperty.SetValue(value); }
        }

        public Property<string> BackgroundProperty
        {
            get { return _privateBackgroundProperty; }
        }

        public string Background
        {
            get { return BackgroundProperty.GetValue(); }
            set { BackgroundProperty.SetValue(value); }
        }

        public Property<bool> IsCurrentEventProperty
        {
            get { return _privateIsCurrentEventProperty; }
        }

        public bool IsCurrentEvent
        {
            get { return IsCurrentEventProperty.GetValue(); }
            set { IsCurrentEventProperty.SetValue(value); }
        }

        public Property<bool> IsPassedProperty
        {
            get { return _privateIsPassedProperty; }
        }

        public bool IsPassed
        {
            get { return IsPassedProperty.GetValue(); }
            set { IsPassedProperty.SetValue(value); }
        }

        public Property<string> IdProperty
        {
            get { return _privateIdProperty; }
        }

        public string Id
        {
            get { return IdProperty.GetValue(); }
            set { IdProperty.SetValue(value); }
        }

        public bool IsBossEvent
        {
            get { return IsBossEventProperty.GetValue(); }
            set { IsBossEventProperty.SetValue(value); }
        }

        private readonly Property<int> _privateAnimationStateProperty = new Property<int>(false);

        public Property<int> AnimationStateProperty
        {
            get { return _privateAnimationStateProperty; }
        }

        public int AnimationState
        {
            get { return AnimationStateProperty.GetValue(); }
            set { AnimationStateProperty.SetValue(value); }
        }

        /// <summary>
        /// The private setter means Model is only assigned through the constructor.
        /// </summary>
        public object Model { get; private set; }
    }
}
