// Stand-in for the maker's framework (PestelLib.Localization.LocalizationData): the texts of the current locale, from the "Localization" data file (locale -> key -> text).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PestelLib.SharedLogic.Entities;
using UnityEngine;

namespace PestelLib.Localization
{
    public class LocalizationData
    {
        public const string DataFile = "Localization";
        public const string DefaultLocale = "en_US";

        private readonly Dictionary<string, Dictionary<string, string>> _locales;
        private Dictionary<string, string> _texts;
        private string _currentLocale;

        public event Action OnChangeLocale;

        public LocalizationData()
        {
            TextAsset asset = Resources.Load<TextAsset>(DataFile);
            _locales = asset != null
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text)
                : null;
            if (_locales == null)
            {
                _locales = new Dictionary<string, Dictionary<string, string>>();
            }
            SelectLocale(PlayerPrefs.GetString("CurrentLocale", DefaultLocale));
        }

        public string CurrentLocale
        {
            get { return _currentLocale; }
            set
            {
                if (value == _currentLocale)
                {
                    return;
                }
                SelectLocale(value);
                if (OnChangeLocale != null)
                {
                    OnChangeLocale();
                }
            }
        }

        // The text of the key in the current locale, else in the default locale, else the key itself.
        public string Get(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            string text;
            if (_texts != null && _texts.TryGetValue(key, out text))
            {
                return text;
            }
            Dictionary<string, string> fallback;
            if (_locales.TryGetValue(DefaultLocale, out fallback) && fallback.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        public TimerContainer GetTimerContainer()
        {
            return new TimerContainer();
        }

        private void SelectLocale(string locale)
        {
            _currentLocale = locale;
            if (!_locales.TryGetValue(locale ?? string.Empty, out _texts))
            {
                _locales.TryGetValue(DefaultLocale, out _texts);
            }
        }
    }
}
