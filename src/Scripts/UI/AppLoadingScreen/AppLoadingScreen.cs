/*
 * Creates the loading screen's view-model on Awake, binds it to the UIRootContext on this object,
 * and sets its first state text.
 */
using UiData;
using UnityEngine;

namespace Fencing
{
    public class AppLoadingScreen : MonoBehaviour
    {
        public AppLoadingScreenContext ViewModel { get; private set; }

        private void Awake()
        {
            ViewModel = new AppLoadingScreenContext();
            GetComponent<UIRootContext>().SetContext(ViewModel);
            ViewModel.State = "Authorization...";
        }
    }
}
