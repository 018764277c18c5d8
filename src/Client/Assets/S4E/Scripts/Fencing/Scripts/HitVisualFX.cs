/*
 * Plays a pooled hit effect at the weapon's intersection point whenever the player's attack
 * reports an approved hit, and registers that effect with the replayable events queue. SafeStart
 * subscribes to the hit event and caches the opponent's constructor. OnHitApproved hands the queue
 * callbacks that show the effect, despawn it and focus the replay camera. OnDestroy unsubscribes
 * and removes the last registered event.
 */
using PestelLib.ObjectsPool;
using PestelLib.Replay;
using UnityEngine;
using UnityDI;

namespace Fencing
{
    public class HitVisualFX : InitableMonoBehaviour
    {
        [SerializeField]
        private GameObject _vfxPrefab;

        [Dependency] private CameraStack _cameraStack;
        [Dependency] private PoolManager _poolManager;
        [Dependency] private Sportsman _sportsman;
        [Dependency] private PlayerAttack _attack;
        [Dependency] private ReplayManager _replayManager;
        [Dependency] private ReplayableEventsQueue _replayableEventsQueue;
        [Dependency] private ReplayCameraController _replayCameraController;

        private SportsmanConstructor _constructor;
        private BaseVFX _vfx;

        private ReplayableEvent _replayableEvent;
        private GameObject newParticle;

        protected override void SafeStart()
        {
            _attack.OnHitApproved += OnHitApproved;

            // Show parents each effect to this opponent's chest origin when one exists, so the
            // effect moves with the opponent.
            _constructor = _sportsman.Opponent.GetComponent<SportsmanConstructor>();
        }

        private void Show(Vector3 pos, Vector3 normal)
        {
            // Only one effect exists at a time: the previous particle returns to the pool before a
            // new one spawns.
            if (newParticle != null)
                _poolManager.Despawn(newParticle);
            newParticle = _poolManager.Spawn(_vfxPrefab);
            if (_constructor.ChestOrigin != null)
            {
                newParticle.transform.SetParent(_constructor.ChestOrigin);
            }
            _vfx = newParticle.GetComponent<BaseVFX>();
            _vfx.transform.position = pos;
            // Turns the prefab's forward axis onto the collider's forward vector.
            _vfx.transform.rotation = Quaternion.FromToRotation(Vector3.forward, normal);
            _vfx.Show();
        }

        private void OnHitApproved()
        {
            // Only the latest event is kept, so OnDestroy removes just that one.
            _replayableEvent = _replayableEventsQueue.ProcessEvent(() => Show(_attack.Damager.IntersectionPoint, _attack.Damager.ColliderForward),
                () => { },
                () => _poolManager.Despawn(newParticle),
                () => _replayCameraController.FocusCamera(_attack.Damager.IntersectionPoint));
        }

        private void OnDestroy()
        {
            if (_attack != null)
            {
                _attack.OnHitApproved -= OnHitApproved;
            }

            if (_replayableEvent != null)
            {
                _replayableEventsQueue.RemoveEvent(_replayableEvent);
            }
        }
    }
}
