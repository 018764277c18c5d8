/*
 * Shows a localized description of the style currently selected in StylesGroupsScreen each time
 * this component is enabled. Awake resolves the localization table and shared logic core from the
 * container. OnEnable clears the text and starts a coroutine that reads the selected style and
 * fills a format string with the style's localized name, the Roman numeral of the city that
 * unlocks it, and an integer code for its school type.
 */
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using S;
using System;
using System.Collections;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Fencing
{
    public class StyleTextBoxConverter : MonoBehaviour
    {
        [SerializeField] private Text _textConvert;
        [SerializeField] private StylesGroupsScreen _stylesGroupsScreen;

        private LocalizationData _localizationData;
        private SharedLogicCore _sharedLogicCore;
        private StyleDef _selectedStyle;

        public void Awake()
        {
            _localizationData = ContainerHolder.Container.Resolve<LocalizationData>();
            _sharedLogicCore = ContainerHolder.Container.Resolve<SharedLogicCore>();
        }

        public void OnEnable()
        {
            _textConvert.text = string.Empty;
            StartCoroutine(UpdateDisplayText());
        }

        private IEnumerator UpdateDisplayText()
        {
            // Unity treats a yielded bool like any other plain value, so this only waits one frame
            // whatever the text holds; the selected style is read on the next frame.
            yield return _textConvert.text != string.Empty;
            _selectedStyle = _stylesGroupsScreen.SelectedStyle;
            // The format string from "description_open_style" gets three arguments in order: the
            // localized style name, the Roman city number, and the school code from
            // IsColorToSchool.
            _textConvert.text = string.Format(_localizationData.Get("description_open_style"),
                _localizationData.Get(_selectedStyle.Name),
                RomanNumberConvertor.ToRoman(_sharedLogicCore.Context.StyleModule.UnlockStyleCityNumber(_selectedStyle.Id)),
                IsColorToSchool(_selectedStyle.SchoolGroupId));
            StopCoroutine(UpdateDisplayText());
        }

        /// <summary>
        /// Maps the school type to the integer used as the third format argument: Against gives 1,
        /// Neutral gives -1 and ForTheRussianSchool gives 0; any other value throws.
        /// </summary>
        private int IsColorToSchool(StyleSchoolType type)
        {
            switch (type)
            {
                case StyleSchoolType.Against:
                    {
                        return 1;
                    }
                case StyleSchoolType.Neutral:
                    {
                        return -1;
                    }
                case StyleSchoolType.ForTheRussianSchool:
                    {
                        return 0;
                    }
                default:
                    throw new Exception("Style don't have school type");
            }
        }
    }
}
