/*
 * Shows the round-start banner and focuses the HUD screen while it plays. After the animation's
 * clip length it resets focus and hides itself.
 */
using S;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    [RequireComponent(typeof(Animation))]
    public class StartRoundScreen : BaseScreenModel
    {
        private StartRoundContext _viewModel;
        private Animation _animation;
        private float _time;
        
        /// <summary>
        /// Defaults to an empty delegate, so ResetSportsmans can invoke it with no subscribers and
        /// without a null check.
        /// </summary>
        public Action<StartRoundScreen>   OnResetSportsmans = delegate { };

        private void Awake()
        {
            _viewModel = new StartRoundContext();
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
            _animation = GetComponent<Animation>();
            // The hide delay is read once here from the default clip's length, so each Init waits
            // for exactly one play of that clip.
            _time = _animation.clip.length;
        }

        public void Init(RoundLogicBase roundLogic)
        {
            InitParent();
            _viewModel.RoundName = "start_round_text";
            _viewModel.RoundNum = roundLogic.RoundIdx + 1;
            _viewModel.IsTutorial = roundLogic.IsTutorial();
            StartCoroutine(HideScreen());
            Gui.FocusScreen<HUDScreen>();
        }
        
        public void ResetSportsmans()
        {
            OnResetSportsmans(this);
        }
        
        private IEnumerator HideScreen()
        {
            yield return new WaitForSeconds(_time);
            Gui.ResetFocusScreen(false);
            Hide();
        }
    }
}
