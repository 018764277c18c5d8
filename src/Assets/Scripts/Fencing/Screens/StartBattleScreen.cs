/*
 * Shows the round-start banner for a battle, plays the tutorial or standard animation, and hides
 * itself after a fixed delay. Awake creates the view model and caches the Animation, so Init must
 * come after it. Suspend stops both the animation and the hide coroutine. Resuming restarts both
 * from the beginning, so the full delay runs again after every resume.
 */
using S;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class StartBattleScreen : BaseScreenModel
    {
        [SerializeField] private AnimationClip _standardAnim;
        [SerializeField] private AnimationClip _tutorialAnim;
        
        private RoundLogicBase _round;
        StartRoundContext _viewModel;
        private Animation _animation;
        private float _time;
        private bool _isSuspended;
        private Coroutine _routine;

        private void Awake()
        {
            _viewModel = new StartRoundContext();
            _animation = GetComponent<Animation>();
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
        }

        public void Init(RoundLogicBase roundLogic)
        {
            InitParent();
            _round = roundLogic;
            // RoundIdx counts from zero and the view model shows it counting from one, so index 0
            // displays as round 1.
            _viewModel.RoundNum = roundLogic.RoundIdx + 1;

            _routine = StartCoroutine(HideScreen());
            if (_round.IsTutorial())
            {
                _animation.Play(_tutorialAnim.name);
            }
            else
            {
                _animation.Play(_standardAnim.name);
            }
        }
        
        public void Suspend(bool isSuspend)
        {
            // A call with the state already in place returns early, so resuming twice does not
            // start a second hide coroutine.
            if (_isSuspended == isSuspend)
            {
                return;
            }

            _isSuspended = isSuspend;
            _viewModel.IsSuspended = _isSuspended;
            if (_isSuspended)
            {
                _animation.Stop();
                if (_routine != null)
                {
                    StopCoroutine(_routine);
                }
                
            }
            else
            {
                
                if (_round.IsTutorial())
                {
                    _animation.Play(_tutorialAnim.name);
                }
                else
                { 
                    _animation.Play(_standardAnim.name);
                }

                _routine = StartCoroutine(HideScreen());
            }
        }

        private IEnumerator HideScreen()
        {
            // Tutorial rounds hide after 1 second and other rounds after 2.5 seconds.
            if (_round.IsTutorial())
            {
                yield return new WaitForSeconds(1);
            }
            else
            {
                yield return new WaitForSeconds(2.5f);
            }

            Hide();
        }
    }
}
