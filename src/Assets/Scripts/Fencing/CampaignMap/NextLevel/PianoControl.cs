using System;
using UnityEngine;

namespace Fencing
{
    // The campaign screen's row of tier keys: shows the selected tier, and when the player lets go of a key
    // (while enabled) reports that key's index through OnBecameInactive.
    public class PianoControl : MonoBehaviour
    {
        public event Action<int> OnBecameInactive = index => { };

        private CampaignMMXContext _viewModel;
        private bool _isEnabled = true;

        public int SelectedIndex { get; private set; }

        public void Init(CampaignMMXContext viewModel)
        {
            _viewModel = viewModel;
            UpdateSelection();
        }

        public void SetEnabled(bool isEnabled)
        {
            _isEnabled = isEnabled;
        }

        public void UpdateSelection()
        {
            if (_viewModel != null)
            {
                SelectedIndex = _viewModel.SelectedTierIndex;
            }
        }

        public void ReleaseKey(int index)
        {
            if (!_isEnabled)
            {
                return;
            }

            SelectedIndex = index;
            OnBecameInactive(index);
        }
    }
}
