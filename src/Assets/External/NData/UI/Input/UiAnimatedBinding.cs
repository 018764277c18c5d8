/*
 * Boolean binding that drives an Animator on its own object. True attaches or re-enables an
 * Animator with the serialized controller. False destroys or disables it, depending on the
 * serialized action, and can restore the position and scale captured at bind time.
 */
using PestelLib.SharedLogic.Modules;
using UiData;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.External.NData.UI
{
    public class UiAnimatedBinding : UIBooleanBinding
    {
        [SerializeField]
        private RuntimeAnimatorController _animatorController;
        [SerializeField]
        private ActionWhenSwitchOff _action;
        [SerializeField]
        private bool isResetScale;
        [SerializeField]
        private bool isResetPosition;
        private Animator _animator;
        private Vector3 _startPos;
        private Vector3 _startScale;

        private enum ActionWhenSwitchOff
        {
            Disabling,
            Destroying
        }
        
        /// <summary>
        /// Captures world position and local scale at bind time, so the reset options on switch-off
        /// return to these values.
        /// </summary>
        protected override void Bind()
        {
            base.Bind();
            _startPos = transform.position;
            _startScale = transform.localScale;
        }

        protected override void ApplyNewValue(bool newValue)
        {
	        if (newValue)
	        {
		        // The Animator is added lazily. After Destroy, Unity's null comparison reports the
		        // destroyed component as null, so the next true value adds a fresh one.
		        if (_animator == null)
		        {
			        _animator = gameObject.AddComponent<Animator>();
		        }
		        _animator.enabled = true;
		        _animator.runtimeAnimatorController = _animatorController;
	        }
	        else if (_animator != null)
	        {
		        // Reached only once an Animator exists, so a false value before any true does
		        // nothing, not even the position or scale reset.
		        switch (_action)
		        {
			        case ActionWhenSwitchOff.Destroying:
				        Destroy(_animator);
				        break;
			        case ActionWhenSwitchOff.Disabling:
				        _animator.enabled = false;
				        break;
		        }

		        if (isResetPosition)
		        {
			        transform.position = _startPos;
		        }

		        if (isResetScale)
		        {
			        transform.localScale = _startScale;
		        }
	        }
        }
    }
}
