/*
 * A CompositeVFX with serialized child effects, each tagged with a ConfigurationType, where
 * Initialize leaves only the children of the chosen type active.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    public class ConfigurableVFX : CompositeVFX
    {
        public enum ConfigurationType
        {
            Normal, 
            Trail,
        }

        [System.Serializable]
        public class VFXConfiguration
        {
            public ConfigurationType ConfigurationType;
            public GameObject ActiveEffect;
        }

        [UsedImplicitly]
        private ConfigurationType m_currentConfiguration;
        [SerializeField]
        [UsedImplicitly]
        private ConfigurationType m_defaultConfiguration;
        [SerializeField]
        [UsedImplicitly]
        private List<VFXConfiguration> m_configurations = new List<VFXConfiguration>();

        public void Initialize(ConfigurationType configurationType)
        {
            // Every configuration is visited: entries matching the type are activated and all
            // others deactivated. Several entries with the same type are all turned on, and an
            // entry with no ActiveEffect throws.
            m_configurations.ForEach(config => config.ActiveEffect.SetActive(config.ConfigurationType == configurationType));
        }

        /// <summary>
        /// Callers can test this before Initialize; if it returns false, Initialize would
        /// deactivate every child effect.
        /// </summary>
        public bool HasConfiguration(ConfigurationType configuratioType)
        {
            return m_configurations.Exists(item => item.ConfigurationType == configuratioType);
        }
    }
}
