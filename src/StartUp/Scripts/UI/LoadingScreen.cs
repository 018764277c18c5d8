/*
 * Loading overlay that binds a LoadingScreenContext on Awake and fills it through Init. It reports
 * taps through OnCloseClick, but only after LoadComplete has cleared the loading flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UiData;

namespace Fencing
{
    public class LoadingScreen : MonoBehaviour, IPointerClickHandler
    {
        private LoadingScreenContext _viewModel;

        /// <summary>
        /// Starts as an empty delegate, so invoking it needs no null check.
        /// </summary>
        public System.Action<LoadingScreen> OnCloseClick = delegate { };

        private void Awake()
        {
            _viewModel = new LoadingScreenContext { Model = this };
            GetComponent<UIRootContext>().SetContext(_viewModel);
        }

        public void Init(string title, string desc, bool isAutoClose)
        {
            _viewModel.IsLoading = true;
            // True when either text is non-empty; for example, a null title with a description
            // still counts.
            _viewModel.HasDescription = !string.IsNullOrEmpty(title) || !string.IsNullOrEmpty(desc);
            _viewModel.Title = title;
            _viewModel.Description = desc;
            _viewModel.IsAutoClose = isAutoClose;
        }

        public void LoadComplete()
        {
            _viewModel.IsLoading = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_viewModel.IsLoading)
            {
                OnCloseClick(this);
            }
        }
    }
}
