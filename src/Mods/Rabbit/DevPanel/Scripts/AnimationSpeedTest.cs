/*
 * Scales the animator's attack speed by a tunable multiplier. Once the SportsmanConstructor
 * reports a model, Update sets AttackSpeedMultiplier to the animator's TimeScale times the
 * multiplier every frame. For example, a TimeScale of 0.8 with a multiplier of 1.5 gives 1.2.
 */
using S;
using UnityDI;
using UnityEngine;

public class AnimationSpeedTest : InitableMonoBehaviour
 {
     private Fencing.SportsmanConstructor _sportsmanContructor;
     public float AttackSpeedMultiplier { get; set; }
     private Animator _animator;

     void Awake()
     {
         AttackSpeedMultiplier = 1;
     }

     protected override void SafeStart()
     {
         base.SafeStart();
         _sportsmanContructor = GetComponent<Fencing.SportsmanConstructor>();
         _sportsmanContructor.SubscribeOnModelChanged(OnModelChanged);
     }

     private void OnDestroy()
     {
         _sportsmanContructor.UnsubscribeOnModelChanged(OnModelChanged);
     }

     private void OnModelChanged()
     {
         _animator = _sportsmanContructor.Animator;
     }

    // Update is called once per frame
    void Update ()
    {
        // Stays idle until the first model-changed callback supplies an animator.
        if (_animator == null)
        {
            return;
        }
        var timeScale = _animator.GetFloat("TimeScale");
        _animator.SetFloat("AttackSpeedMultiplier", timeScale * AttackSpeedMultiplier);
    }
}
