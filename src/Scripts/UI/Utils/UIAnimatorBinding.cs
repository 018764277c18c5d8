/*
 * Writes a bound int into the Animator integer parameter named _stateName, and enables the
 * Animator only while that value differs from DefaultState. Bind applies the current value once
 * and then follows property changes until Unbind.
 */
using System;
using UiData;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Animator))]
[AddComponentMenu("NData/Animator Binding")]
public class UIAnimatorBinding : UIBinding
{
    /// <summary>
    /// The value that switches the Animator off.
    /// </summary>
    public const int DefaultState = 0;
    [SerializeField]
    private string _stateName = null;
    private Animator _animator;
    private Property<int> _animatorNameProperty;

    protected override void Bind()
    {
        base.Bind();
        this._animator = GetComponent<Animator>();
        UIDataContext dataContext = GetContext(Path);
        if (dataContext != null)
        {
            _animatorNameProperty = dataContext.FindProperty<int>(Path, this);
            if (_animatorNameProperty != null)
            {
                _animatorNameProperty.OnChange += OnChange;
            }
            OnChange();
        }
    }

    protected override void Unbind()
    {
        base.Unbind();
        if (_animatorNameProperty != null)
        {
            _animatorNameProperty.OnChange -= OnChange;
            _animatorNameProperty = null;
        }
    }

    protected override void OnChange()
    {
        base.OnChange();
        var newAnimatorState = _animatorNameProperty.GetValue();
        _animator.SetInteger(_stateName, newAnimatorState);
        // A value of 0 disables the Animator, freezing it at its current pose; any other value
        // enables it again.
        _animator.enabled = newAnimatorState != DefaultState;
    }
}
