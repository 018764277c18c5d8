// A group of tab/star toggles (the objects under it, or the ones set in the inspector): keeps which are on. Select turns
// one on (a tab); a tap on a toggle's button turns it on with the ones before it (a row of stars).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class FencingToggleGroup : MonoBehaviour
    {
        [SerializeField] private List<GameObject> _toggles = new List<GameObject>();

        private readonly List<bool> _isOn = new List<bool>();

        public event Action OnToggleSwitched = () => { };

        public int TogglesCount
        {
            get
            {
                CollectToggles();
                return _toggles.Count;
            }
        }

        public IEnumerable<GameObject> ActiveToggles()
        {
            CollectToggles();
            for (int i = 0; i < _toggles.Count; i++)
            {
                if (_isOn[i])
                {
                    yield return _toggles[i];
                }
            }
        }

        public bool AnyTogglesOn()
        {
            CollectToggles();
            return _isOn.Contains(true);
        }

        public void SetAllTogglesOff()
        {
            CollectToggles();
            for (int i = 0; i < _isOn.Count; i++)
            {
                _isOn[i] = false;
            }
        }

        public void SelectFirst()
        {
            Select(0);
        }

        public void SelectSecond()
        {
            Select(1);
        }

        public void SelectThird()
        {
            Select(2);
        }

        private void Select(int index)
        {
            CollectToggles();
            if (index < 0 || index >= _toggles.Count)
            {
                return;
            }
            for (int i = 0; i < _isOn.Count; i++)
            {
                _isOn[i] = i == index;
            }
            OnToggleSwitched();
        }

        private void CollectToggles()
        {
            if (_toggles.Count == 0)
            {
                foreach (Transform child in transform)
                {
                    _toggles.Add(child.gameObject);
                }
            }
            while (_isOn.Count < _toggles.Count)
            {
                int index = _isOn.Count;
                Button button = _toggles[index].GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.AddListener(() => SwitchOnUpTo(index));
                }
                _isOn.Add(false);
            }
        }

        private void SwitchOnUpTo(int index)
        {
            for (int i = 0; i < _isOn.Count; i++)
            {
                _isOn[i] = i <= index;
            }
            OnToggleSwitched();
        }
    }
}
