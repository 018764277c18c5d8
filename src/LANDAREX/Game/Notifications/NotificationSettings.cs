/*
 * Holds serialized notification presets, each a name plus a list of screen names, in two forms: a
 * list of custom presets and one default preset. The Screens property reads and replaces the
 * default preset's list directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    [Serializable]
    public class NotificationPreset
    {
        public string NotificationName;

        public List<string> Screens;
    }

    public class NotificationSettings : MonoBehaviour
    {
        [SerializeField]
        private List<NotificationPreset> _customPresets;

        [SerializeField]
        private NotificationPreset _defaultPreset;

        public List<NotificationPreset> CustomPresets
        {
            get => _customPresets;
            set => _customPresets = value;
        }

        /// <summary>
        /// This returns the stored list itself, so changes made to it change the default preset.
        /// </summary>
        public List<string> Screens
        {
            get => _defaultPreset.Screens;
            set => _defaultPreset.Screens = value;
        }
    }
}
