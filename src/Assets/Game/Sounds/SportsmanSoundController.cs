/*
 * Plays footstep and weapon-whoosh sounds from the animation events of the sportsman's current
 * model. SafeStart registers TryInit for model changes, and TryInit hooks the handlers to the
 * model's sound dispatcher. Footsteps go through the replay queue, while whooshes play directly.
 * Both play at this object's position, and only while the constructor reports the sportsman
 * visible. OnDestroy removes the model-change subscription.
 */
using DarkTonic.MasterAudio;
using UnityDI;
using PestelLib.Replay;

namespace Fencing
{
    public class SportsmanSoundController : InitableMonoBehaviour
    {
        [Dependency] private SportsmanConstructor _constructor;
        [Dependency] private ReplayableEventsQueue _replayableEventsQueue;

        protected override void SafeStart()
        {
            // TryInit runs on each model change, so handlers are attached to every new model's
            // dispatcher.
            _constructor.SubscribeOnModelChanged(TryInit);
        }

        private void TryInit()
        {
            var dispatcher = _constructor.AnimEventSoundDispatcher;
            // Models without a sound dispatcher produce no step or whoosh sounds.
            if (dispatcher == null)
            {
                return;
            }

            dispatcher.OnStepSoft += PlayStepSoft;
            dispatcher.OnStepHard += PlayStepHard;
            dispatcher.OnStepNorm += PlayStepNorm;
            dispatcher.OnWeaponWhoosh += PlayWeaponWhoosh;
        }

        private void PlayStepSoft()
        {
            PlayReplayableSound("StepSoft");
        }

        private void PlayStepHard()
        {
            PlayReplayableSound("StepHard");
        }

        private void PlayStepNorm()
        {
            PlayReplayableSound("StepNorm");
        }

        private void PlayWeaponWhoosh()
        {
            PlaySimpleSound("WeaponWhoosh");
        }

        private void PlayReplayableSound(string soundName)
        {
            // Hidden sportsmen stay silent.
            if (!_constructor.IsVisible())
                return;

            // The playback lambda is passed to the replay queue; the other two callbacks are
            // empty.
            _replayableEventsQueue.ProcessEvent(() => { MasterAudio.PlaySound3DAtVector3(soundName, transform.position); }, () => { }, () => { });
        }

        private void PlaySimpleSound(string soundName)
        {
            if (!_constructor.IsVisible())
                return;

            // Played directly, without going through the replay queue.
            MasterAudio.PlaySound3DAtVector3(soundName, this.transform.position);
        }

        private void OnDestroy()
        {
            // The null check covers destruction before the constructor was injected.
            if (_constructor != null)
            {
                _constructor.UnsubscribeOnModelChanged(TryInit);
            }
        }
    }
}
