/*
 * Pins the character to its starting x and y and lets the animator's root motion move it only
 * along z; OnAnimatorMove takes over root-motion placement each frame.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
  public class RepertuarCharacterAligner : MonoBehaviour
  {
    private Vector3 _initialPosition;

    [Dependency]
    private Animator _animator;
    
    // Use this for initialization
    void Start ()
    {
      ContainerHolder.Container.BuildUp(this);
      _initialPosition = transform.position;
    }
    
    void OnAnimatorMove()
    {
      transform.position = new Vector3(_initialPosition.x, _initialPosition.y, _animator.rootPosition.z);
    }
  }
}
