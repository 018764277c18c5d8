/*
 * Plays a looping preview of one battle action on a character: each time the animator enters an
 * Idle-tagged state, an Attack trigger fires after _timeInIdle seconds. The bound text value names
 * the action to show. Its clip is looked up in _stateToClips and swapped into the animator through
 * an override controller once the character is back in Idle.
 */
using System;
using System.Collections;
using System.Linq;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
  public class RepertuarCharacter : UITextBinding
  {
    [Dependency]
    private Animator _animator = null;

    [Dependency]
    private AnimEventDispatcher _animEventDispatcher = null;

    [SerializeField]
    private string _currentAnimName = "step_attack_fast";

    [SerializeField]
    private float _timeInIdle = 1.5f;
    
    [SerializeField]
    private StateToClip[] _stateToClips;

    private Coroutine _attackCoroutine;

    public override void Awake ()
    {
      base.Awake ();
      ContainerHolder.Container.BuildUp(this);

      _animEventDispatcher.OnAnimatorStateEnterEvent += AnimEventDispatcherOnOnAnimatorStateEnterEvent;
    }

    private void AnimEventDispatcherOnOnAnimatorStateEnterEvent (AnimationStateInfo stateInfo)
    {
      if (_animEventDispatcher.AnimTag == "Idle")
      {
        // Cancels a pending trigger, so re-entering Idle restarts the wait instead of firing
        // twice.
        if (_attackCoroutine != null)
          StopCoroutine(_attackCoroutine);

        _attackCoroutine = StartCoroutine(PlayAttack());
      }
    }

    void Update()
    {
      // Feeds the local z offset to the animator's Position parameter every frame.
      _animator.SetFloat("Position", transform.localPosition.z);
    }
    
    IEnumerator PlayAttack()
    {
      yield return new WaitForSeconds(_timeInIdle);
      _animator.SetTrigger("Attack");
    }

    protected override void ApplyNewValue (string newValue)
    {
      StateToClip newState = _stateToClips.FirstOrDefault(x => x.AnimName == newValue);
      if (newState == null)
      {
        Debug.LogWarning("Anim " + newValue + " not found in _stateToClips");
        return;
      }
      StartCoroutine(SetNewAnim(newState.AnimClip));
    }

    IEnumerator SetNewAnim(AnimationClip clip)
    {
      // Checks once per frame, so the clip is swapped only while an Idle-tagged state plays.
      while (_animEventDispatcher.AnimTag != "Idle")
      {
        yield return new WaitForEndOfFrame();
      }
      SetAnimationClip(clip);
    }
    
    void SetAnimationClip(AnimationClip clip)
    {
      // Wraps the current controller, which after the first swap is itself an override controller.
      var aoc = new AnimatorOverrideController();
      aoc.runtimeAnimatorController = _animator.runtimeAnimatorController;
      aoc[_currentAnimName] = clip;
      _animator.runtimeAnimatorController = aoc;
      _currentAnimName = clip.name;
    }

    [Serializable]
    public class StateToClip
    {
      public string AnimName;
      public AnimationClip AnimClip;
    }
  }
}
