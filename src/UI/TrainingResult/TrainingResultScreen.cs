/*
 * Result screen shown after training. Init must run first: it injects dependencies, links the
 * context and this screen, and sets the rating from the share of successful actions. It then
 * starts a coroutine that animates the progress bar with particles and afterwards enables
 * completion and exit.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UiData;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    [RequireComponent(typeof(TrainingResultContext))]
    public class TrainingResultScreen : BaseScreenModel
    {
		[Dependency]
		protected Gui _Gui;
		[SerializeField]
        private ParticleSystem _barParticles;
		
        private TrainingResultContext _viewModel;
		[SerializeField]
		private float _trainingProgressBarSpeed = 2f;
	
        public void Init(TrainingData data, BattleAction action, int scores)
        {
            ContainerHolder.Container.BuildUp(this);
			InitParent();
            _viewModel = GetComponent<TrainingResultContext>();
            _viewModel.Model = this;
            _viewModel.Scores = 0;
            _viewModel.ActionName = action.Name;
            _viewModel.ScoresToTrain = 0;
            // The counts are cast to float before dividing. For example, 3 successes out of 4 give
            // 0.75 and rating 2, 4 out of 4 give rating 3, and fewer than half give rating 1.
            float rateAction = (float)data.SuccessActions / data.ActionsCount;
            if (rateAction >= 1)
            {
                _viewModel.Rating = 3;
            }
            else if (rateAction >= 0.5f)
            {
                _viewModel.Rating = 2;
            }
            else
            {
                _viewModel.Rating = 1;
            }

            StartCoroutine(ShowTrainingProgress());
        }

        [BindableMethod]
        public void ToMainMenu()
        {
            Close();
        }

        IEnumerator ShowTrainingProgress()
        {
            float initialValue = 0f;
            float finishValue = 0f;
            
            // Caps the target fill at 1.
            if (finishValue > 1f)
                finishValue = 1f;

            _viewModel.TrainingProgress = initialValue;

            yield return new WaitForSeconds(.7f);

            _barParticles.Play();

            float current = 0f;

            while (current < 1f)
            {
                // Advances a blend factor from 0 to 1 using unscaled time, so the bar keeps moving
                // even when game time is paused.
                current += Time.unscaledDeltaTime * _trainingProgressBarSpeed / (finishValue - initialValue);
                float newValue = Mathf.Lerp(initialValue, finishValue, current);
                // The particles stop once the blend passes 0.8, before the bar reaches its target.
                if (current > 0.8f) _barParticles.Stop();
                _viewModel.TrainingProgress = newValue;
                
                yield return null;
            }

            _barParticles.Stop();
            // Sets the exact target after the loop ends.
            _viewModel.TrainingProgress = finishValue;
            yield return new WaitForSeconds(1f);
            _viewModel.TrainingCompleted = true;
            _viewModel.ExitAvailable = true;
        }
	}
}
