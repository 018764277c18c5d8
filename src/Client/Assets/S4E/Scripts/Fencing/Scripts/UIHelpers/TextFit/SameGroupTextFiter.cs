/*
 * Signs a Text into a named TextFitManager group while it is enabled, so every text in that group
 * ends up with the same font size. It also asks the manager to refit the group whenever an
 * ITextChanger reports new text.
 */
using PestelLib.QualitySwitcher;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class SameGroupTextFiter : MonoBehaviour
    {
        [Dependency] private TextFitManager _fitManager;
        [Dependency] private Text _text;

        /// <summary>
        /// Must match a name in TextFitManager's group list, because the manager indexes its
        /// dictionary directly and throws KeyNotFoundException for unknown groups.
        /// </summary>
        [SerializeField, HideInInspector] private string _groupName;
        /// <summary>
        /// Optional explicit change source. If it is unset or not an ITextChanger, the source comes
        /// from GetComponent or ends up null.
        /// </summary>
        [SerializeField] private MonoBehaviour _changeSourceSerialize;

        private ITextChanger _changeSource;

        public string GroupName { get { return _groupName; } set { _groupName = value; } }

        /// <summary>
        /// Awake runs before OnEnable on the same object, so the manager is injected by the time
        /// OnEnable registers the text.
        /// </summary>
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            if (_changeSourceSerialize == null)
            {
                _changeSource = GetComponent<ITextChanger>();
            }
            else
            {
                _changeSource = _changeSourceSerialize as ITextChanger;
            }

            if (_changeSource != null)
            {
                _changeSource.EventTextChange += TextChangerOnTextChange;
            }
        }

        private void OnDestroy()
        {
            if (_changeSource != null)
            {
                _changeSource.EventTextChange -= TextChangerOnTextChange;
            }
        }

        private void TextChangerOnTextChange()
        {
            _fitManager.StartUpdateGroup(GroupName);
        }

        /// <summary>
        /// Only enabled texts take part in the shared size; disabling removes the text and marks
        /// the group for a refit.
        /// </summary>
        private void OnEnable()
        {
            _fitManager.AddTextToGroup(GroupName, _text);
        }

        private void OnDisable()
        {
            _fitManager.RemoveTextToGroup(GroupName, _text);
        }
    }
}
