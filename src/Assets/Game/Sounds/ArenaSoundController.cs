/*
 * Plays arena ambience, announcer and hit cues in response to game, intro, pause and replay
 * events. SafeStart injects the dependencies, subscribes every handler and mutes the gameplay
 * buses, so nothing sounds until the intro camera starts. Intro start unmutes the Character and
 * Environment buses and fades the intro crowd in; intro end crossfades it into the bout loop. Hit,
 * point and damage events pick cues, and _onHelmDamaged carries head-hit state from
 * PlayWeaponImpactSound into the sound queued by PlayHitSound. Battle end and cleanup mute the
 * buses again.
 */
using DarkTonic.MasterAudio;
using UnityDI;
using UnityEngine;
using PestelLib.Replay;

namespace Fencing
{
    public class ArenaSoundController : InitableMonoBehaviour
    {
        /// <summary>
        /// Target volume that the intro crowd group fades up to over 2 seconds.
        /// </summary>
        [SerializeField] private float _introSoundVolume = 1f;
        [SerializeField] private float _boutSoundVolume = 1f;
        /// <summary>
        /// The crowd and custom cue names may be left empty; MasterAudioExtensions.PlaySound then
        /// skips them.
        /// </summary>
        [SerializeField] private string _crowdSoundIntro;
        [SerializeField] private string _crowdSoundBout;
        [SerializeField] private string _customGotHit;
        [SerializeField] private string _customMadeHit;
        [SerializeField] private string _customDefeat;
        [SerializeField] private string _customWin;

        /// <summary>
        /// The "Player" and "Opponent" keys pick which sportsman's instance is injected into each
        /// field.
        /// </summary>
        [Dependency("Player")] private Player _player;
        [Dependency("Player")] private PlayerAttack _playerAttack;
        [Dependency("Opponent")] private AISportsman _opponent;
        [Dependency("Opponent")] private PlayerAttack _opponentAttack;
        [Dependency] private GameBBMediator _gameMediator;
        [Dependency] private ReplayableEventsQueue _replayableEventsQueue;
        [Dependency] private IntroCamera _introCamera;
        [Dependency] private GamePause _gamePause;
        [Dependency] private UIVolumeControl _volumeControl;
        [Dependency] private ReplayManager _replayManager;
        /// <summary>
        /// Set when a weapon lands on a head hit box. Cleared at the end of PlayHitSound, after its
        /// 0.15 s wait.
        /// </summary>
        private bool _onHelmDamaged;

        protected override void SafeStart()
        {
            // Injection must come first, because ActionProcess dereferences the injected fields to
            // subscribe.
            ContainerHolder.Container.BuildUp(this);
            ActionProcess(true);
            MuteGameplay();
        }

        private void OnDestroy()
        {
            ActionProcess(false);
        }

        private void ActionProcess(bool isActive)
        {
            if (isActive)
            {
                _gameMediator.OnBattlePrepare += OnBattlePrepare;
                _gameMediator.OnRoundPrepare += RoundStart;
                _gameMediator.OnBattleEnd += OnBattleEnd;
                _gameMediator.OnPrepareToCleanUpBattle += OnPrepareToCleanUpBattle;
                _player.OnPointsChanged += OnPlayerPointsChanged;
                _player.OnHitsChanged += OnPlayerHit;
                _opponent.OnPointsChanged += OnOpponentPointsChanged;
                _opponent.OnHitsChanged += OnOpponentHit;
                _playerAttack.OnDealDamage += OnPlayerDealDamage;
                _opponentAttack.OnDealDamage += OnOpponentDealDamage;
                _introCamera.OnStart += OnIntroStart;
                _introCamera.OnEnd += OnIntroEnd;
                _gamePause.OnPauseToggle += OnGamePauseToggle;
                _replayManager.OnReplayEnd += ReplayManagerOnOnReplayEnd;
            }
            else
            {
                // Each source is null-checked, so teardown still works when injection never ran.
                if (_player != null)
                {
                    _player.OnHitsChanged -= OnPlayerHit;
                    _player.OnPointsChanged -= OnPlayerPointsChanged;
                }

                if (_opponent != null)
                {
                    _opponent.OnHitsChanged -= OnOpponentHit;
                    _opponent.OnPointsChanged -= OnOpponentPointsChanged;
                }

                if (_gameMediator != null)
                {
                    _gameMediator.OnBattlePrepare -= OnBattlePrepare;
                    _gameMediator.OnRoundPrepare -= RoundStart;
                    _gameMediator.OnBattleEnd -= OnBattleEnd;
                    _gameMediator.OnPrepareToCleanUpBattle -= OnPrepareToCleanUpBattle;
                }

                if (_introCamera != null)
                {
                    _introCamera.OnStart -= OnIntroStart;
                    _introCamera.OnEnd -= OnIntroEnd;
                }

                if (_gamePause != null)
                {
                    _gamePause.OnPauseToggle -= OnGamePauseToggle;
                }
                
                if (_playerAttack != null)
                {
                    _playerAttack.OnDealDamage -= OnPlayerDealDamage;
                }
                if (_opponentAttack != null)
                {
                    _opponentAttack.OnDealDamage -= OnOpponentDealDamage;
                }
                if (_replayManager != null)
                {
                    _replayManager.OnReplayEnd -= ReplayManagerOnOnReplayEnd;
                }
            }
        }

        private void OnBattlePrepare()
        {
            // The Sound setting is capped at 1 for these buses; for example, a setting of 1.5
            // gives a volume of 1.
            MasterAudio.SetBusVolumeByName("Crowd", Mathf.Min(_volumeControl.Sound, 1f));
            MasterAudio.SetBusVolumeByName("Environment", Mathf.Min(_volumeControl.Sound, 1f));
        }

        private void OnIntroStart()
        {
            MasterAudio.UnmuteBus("Character");
            MasterAudio.UnmuteBus("Environment");

            // The volume is zeroed only when the name is non-empty and the sound played, so the
            // group rises from silence to _introSoundVolume over 2 s.
            if (MasterAudioExtensions.PlaySound(_crowdSoundIntro))
            {
                MasterAudio.SetGroupVolume(_crowdSoundIntro, 0f);
                MasterAudio.FadeSoundGroupToVolume(_crowdSoundIntro, _introSoundVolume, 2f);
            }
        }

        private void OnIntroEnd()
        {
            // If either name is empty, or both are the same, CrossfadeGroups logs and leaves the
            // intro loop playing.
            MasterAudioExtensions.CrossfadeGroups(_crowdSoundIntro, _crowdSoundBout, _boutSoundVolume, 2f);
        }

        private void RoundStart()
        {
            StartCoroutine(DoRoundStart());
        }

        private System.Collections.IEnumerator DoRoundStart()
        {
            // With judge voice-over disabled, no call is announced.
            if (!_gameMediator.RoundLogic.IsJudgeVOEnabled())
            {
                yield break;
            }
            
            // Only the first round gets the full call: En Garde at 0.3 s, Pret at 1.3 s, Allez at
            // 2.3 s. Later rounds play only Allez, at once.
            if (_gameMediator.RoundLogic.RoundIdx == 0)
            {
                yield return new WaitForSeconds(0.3f);
                _replayableEventsQueue.ProcessEvent(() => MasterAudio.PlaySound("VO_En_Garde"), () => { }, () => { });
                yield return new WaitForSeconds(1f);

                _replayableEventsQueue.ProcessEvent(() => MasterAudio.PlaySound("VO_Pret"), () => { }, () => { });
                yield return new WaitForSeconds(1f);
            }

            _replayableEventsQueue.ProcessEvent(() => MasterAudio.PlaySound("VO_Allez"), () => { }, () => { });
        }

        private void OnPlayerHit()
        {
            // A count of zero produces no sound.
            if (_player.Hits == 0) return;
            StartCoroutine(PlayHitSound(_player.Hits, _opponent.transform));
        }

        private void OnOpponentHit()
        {
            if (_opponent.Hits == 0) return;
            StartCoroutine(PlayHitSound(_opponent.Hits, _player.transform));
        }

        private System.Collections.IEnumerator PlayHitSound(int hits, Transform victim)
        {
            // CharHit plays once directly. The queued event below plays it again unless a head hit
            // set _onHelmDamaged.
            MasterAudio.PlaySound3DAtVector3("CharHit", victim.position);

            _replayableEventsQueue.ProcessEvent(() =>
            {
                if (!_onHelmDamaged)
                {
                    MasterAudio.PlaySound3DAtVector3("CharHit", victim.position);
                }
            }, () => { }, () => { });

            // A MaxHits of 0 counts as no limit, so it always gives the short detector. With
            // MaxHits 3, hits 2 gives HitDetectorShort and hits 3 gives HitDetector.
            bool short_touch = hits < _gameMediator.RoundLogic.MaxHits || _gameMediator.RoundLogic.MaxHits == 0;
            string hitDetector = short_touch ? "HitDetectorShort" : "HitDetector";

            yield return new WaitForSeconds(0.15f);

            _replayableEventsQueue.ProcessEvent(() =>
            {
                // The player's HitSound setting is checked when the queued event runs, not when it
                // is queued.
                if (_volumeControl.HitSound)
                {
                    MasterAudio.PlaySound(hitDetector);
                }
            }, () => { }, () => { });
            _onHelmDamaged = false;
        }

        private void OnPlayerPointsChanged(int oldPoints, int newPoints)
        {
            // Without round logic there is nothing to compare against, so no cue plays.
            if (_gameMediator.RoundLogic == null)
            {
                return;
            }
            // The made-hit cue needs a rise that stays below MaxPoints. With MaxPoints 5, a change
            // from 3 to 4 plays it and 4 to 5 does not.
            if (newPoints > oldPoints && _gameMediator.RoundLogic.MaxPoints > newPoints && !_gameMediator.IsRoundEndedBySound)
            {
                MasterAudioExtensions.PlaySound(_customMadeHit);
            }

            // The win check runs whichever way the points moved. It compares against MaxPoints or
            // MaxHits, depending on the round mode.
            if (_gameMediator.IsRoundMaxPoints)
            {
                PlayCustomWin(_gameMediator.RoundLogic.MaxPoints == newPoints);
            }
            else
            {
                PlayCustomWin(_gameMediator.RoundLogic.MaxHits == newPoints);
            }
        }

        private void PlayCustomWin(bool isMaxValue)
        {
            if (isMaxValue)
            {
                MasterAudioExtensions.PlaySound(_customWin);
                // The crowd fade runs even when _customWin is empty, because the return value of
                // PlaySound is ignored here.
                MasterAudio.FadeBusToVolume("Crowd", Mathf.Min(_volumeControl.Sound, 0.2f), 0.75f);
            }
        }

        private void OnOpponentPointsChanged(int oldVal, int newVal)
        {
            // Decreases in the opponent's points trigger nothing.
            if (newVal > oldVal)
            {
                if (_gameMediator.IsMaxPoints)
                {
                    // The crowd is faded to at most 0.2 only if the defeat cue actually played.
                    if (MasterAudioExtensions.PlaySound(_customDefeat))
                    {
                        MasterAudio.FadeBusToVolume("Crowd", Mathf.Min(_volumeControl.Sound, 0.2f), 0.75f);
                    }
                }
                else
                {
                    MasterAudioExtensions.PlaySound(_customGotHit);
                }
            }
        }

        private void OnBattleEnd()
        {
            MuteGameplay();
        }

        private void OnPrepareToCleanUpBattle()
        {
            MuteGameplay();
        }

        private void MuteGameplay()
        {
            // MasterAudio may already be gone during teardown, so the method returns instead of
            // calling into it.
            if (MasterAudio.Instance == null)
            {
                return;
            }

            MasterAudio.StopBus("Crowd");
            // Character is only muted, not stopped; OnIntroStart unmutes it.
            MasterAudio.MuteBus("Character");
            MasterAudio.StopBus("Environment");
        }

        private void OnGamePauseToggle(bool isOn)
        {
            if (isOn)
            {
                MasterAudio.PlaySound("OnPause");
                MasterAudio.PauseBus("Crowd");
                MasterAudio.PauseBus("Character");
                MasterAudio.PauseBus("Environment");
            }
            else
            {
                MasterAudio.PlaySound("OnUnpause");
                MasterAudio.UnpauseBus("Crowd");
                MasterAudio.UnpauseBus("Character");
                MasterAudio.UnpauseBus("Environment");
                // The bout crowd loop is started again on unpause, unless its name is empty.
                MasterAudioExtensions.PlaySound(_crowdSoundBout);
            }
        }
        
        private void OnPlayerDealDamage(BattleAction action, Collider hitBox)
        {
            // The player's attack lands on the opponent, so the opponent's hit boxes are checked.
            PlayWeaponImpactSound(_opponent.BodyConstructor, hitBox);
        }

        private void OnOpponentDealDamage(BattleAction action, Collider hitBox)
        {
            PlayWeaponImpactSound(_player.BodyConstructor, hitBox);
        }

        private void PlayWeaponImpactSound(SportsmanConstructor constructor, Collider hitBox)
        {
            // Only head hits matter here; any other collider is ignored.
            if (hitBox == constructor.HeadHitBox)
            {
                // This flag makes PlayHitSound's queued CharHit skip, so HeadMetalHit is not
                // layered with it.
                _onHelmDamaged = true;
                MasterAudio.PlaySound("HeadMetalHit");
            }
        }

        private void ReplayManagerOnOnReplayEnd()
        {
            // Crowd is stopped before the post-match loop starts.
            MasterAudio.StopBus("Crowd");
            MasterAudio.PlaySound("PostMatchLoop");
        }
    }
}
