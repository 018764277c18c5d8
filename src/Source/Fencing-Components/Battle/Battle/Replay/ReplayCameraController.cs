/*
 * Switches the view into and out of replay mode by listening to the replay manager. When a replay
 * begins, it picks a random replay camera in the player's hierarchy, restores that camera's
 * settings and pushes it on the camera stack. It then hides the HUD, suspends battle input, stops
 * character sounds and shows the replay screen. When the replay ends, it removes that same camera
 * and hides the replay screen. The chosen camera is kept in _cam between the two events, so an end
 * must follow a begin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CameraTools.Sources;
using DarkTonic.MasterAudio;
using DG.Tweening;
using PestelLib.Replay;
using PestelLib.UI;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;
using Random = System.Random;

namespace Fencing
{
    public class ReplayCameraController : InitableMonoBehaviour
    {
        [Dependency] private ReplayManager _replayManager;
        [Dependency] private CameraStack _cameraStack;
        [Dependency] private Gui _gui;
        [Dependency("Player")] private Player _player;

        private Camera _cam;

        protected override void SafeStart()
        {
            _replayManager.OnReplayBegin += ReplayManagerOnOnReplayBegin;
            _replayManager.OnReplayEnd += ReplayManagerOnOnReplayEnd;
        }

        private void OnDestroy()
        {
            Destroy();
        }

        /// <summary>
        /// Removes both handlers and is called from OnDestroy, so the manager keeps no handlers of
        /// a destroyed object.
        /// </summary>
        private void Destroy()
        {
            _replayManager.OnReplayBegin -= ReplayManagerOnOnReplayBegin;
            _replayManager.OnReplayEnd -= ReplayManagerOnOnReplayEnd;
        }

        public override void SafeUpdate()
        {
            if (_replayManager.IsPlaying)
            {
            }
        }

        public static void StopSoundsOnReplay()
        {
            MasterAudio.StopBus("Character");
        }
        
        private void ReplayManagerOnOnReplayBegin()
        {
            _cam = ReplayCameras.RandomElement();
            _cam.GetComponent<CameraSettings>().RestoreSettings();
            _cameraStack.Push(_cam);
            SetHudEnabled(false);
            StopSoundsOnReplay();
            _gui.Show<ReplayScreen>(GuiScreenType.Screen);
        }

        private void SetHudEnabled(bool en)
        {
            if (!en)
            {
                _gui.Hide<HUDScreen>();
                _gui.Get<BattleInputContainerScreen>().SetSuspend(true);
            }
        }
        private void ReplayManagerOnOnReplayEnd()
        {
            _cameraStack.RemoveCamera(_cam);
            SetHudEnabled(true);
            _gui.Hide<ReplayScreen>();
        }

        /// <summary>
        /// Rebuilt on each access from the objects tagged ReplayCamera whose root matches the
        /// player's root, then mapped to their Camera components.
        /// </summary>
        public List<Camera> ReplayCameras => GameObject.FindGameObjectsWithTag("ReplayCamera")
            .Where(x => x.transform.root == _player.transform.root).ToList()
            .ConvertAll(x => x.GetComponent<Camera>());

        public void FocusCamera(Vector3 pos)
        {
            var cam = _cameraStack.TopCamera;
            if (cam.GetComponent<CameraSettings>().IsStaticCamera)
                return;
            var tr = cam.transform;
            // Both tweens last 2.5 seconds and the field of view narrows to 30. SetUpdate(true)
            // runs them independent of Time.timeScale.
            tr.DOLookAt(pos, 2.5f).SetUpdate(true);
            DOTween.To(() => cam.fieldOfView, (fov) => cam.fieldOfView = fov, 30.0f, 2.5f).SetUpdate(true);
        }
    }
}
