/*
 * Each frame eases the camera's rotation toward one built from the midpoint between player and
 * opponent, raised by one unit. The camera's position is never moved.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ArenaCameraMotion : InitableMonoBehaviour
    {
        [Dependency("Player")]
        private Player _player;

        [Dependency("Opponent")]
        private AISportsman _opponent;

        protected override void SafeStart()
        {
            base.SafeStart();

            ContainerHolder.Container.BuildUp(this);
        }

        public override void SafeUpdate()
        {
            base.SafeUpdate();
            var location = transform.position;
            var target = (_player.transform.position + _opponent.transform.position) / 2f;

            target.y += 1;

            // The look direction runs from the target point to the camera. The quaternion's own z
            // component, not an Euler angle, is cleared, and each frame the slerp covers four
            // times the frame time of the remaining turn.
            var targetRotation = Quaternion.LookRotation(location - target);
            targetRotation.z = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 4);
        }
    }
}
