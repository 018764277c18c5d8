/*
 * Creates its own loading view model in Awake and attaches it to the root context on this object;
 * SetLoading turns the flag on and OnDisable turns it off.
 */
using UiData;
using UnityEngine;

namespace Fencing
{
    public class TutorialLoadingScreen : MonoBehaviour
    {
        private TutorialLoadingContext _viewModel;

        private void Awake()
        {
            _viewModel = new TutorialLoadingContext();
            GetComponent<UIRootContext>().SetContext(_viewModel);
        }

        private void OnDisable()
        {
            _viewModel.IsLoading = false;
        }

        public void SetLoading()
        {
            _viewModel.IsLoading = true;
        }
    }
}
