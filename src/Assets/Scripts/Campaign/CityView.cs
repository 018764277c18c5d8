/*
 * Switches a city scene between its base and alternate look, depending on whether the campaign
 * reports an alternate view for the tier. The effects object, each configured material entry and
 * the sky background are all set from that one flag. Initialize must be called before UpdateView
 * because it injects the shared logic reference. All changes go to shared materials, so every
 * renderer using those materials changes too.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using PestelLib.SharedLogic.Defs;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class CityView : MonoBehaviour
    {
        [SerializeField, UsedImplicitly] private Texture _baseSkyTexture;
        [SerializeField, UsedImplicitly] private Texture _alternateSkyTexture;
        [SerializeField, UsedImplicitly] private GameObject _effects;
        [SerializeField, UsedImplicitly] private List<AlternateViewInfo> _cityViewInfos;

        [Dependency, UsedImplicitly] private PestelLib.SharedLogic.SharedLogicCore _sharedLogic;

        public void Initialize()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void UpdateView(CampaignTierDef tierDef, Renderer background)
        {
            var hasAlternateView = _sharedLogic.Context.CampaignModule.HasAlternateView(tierDef);

            _effects.SetActive(hasAlternateView);

            _cityViewInfos.ForEach(view => view.UpdateView(hasAlternateView));

            // Sets "_Tex2" on the background's first shared material to the alternate or base sky.
            background
                .sharedMaterials[0]
                .SetTexture("_Tex2", hasAlternateView
                                        ? _alternateSkyTexture
                                        : _baseSkyTexture);
        }
            
        [Serializable]
        private class AlternateViewInfo
        {
            [SerializeField, UsedImplicitly] private MeshRenderer _meshRenderer;
            [SerializeField, UsedImplicitly] private int _targetMaterialIndex;
            [SerializeField, UsedImplicitly] private string _textureProperty;
            [SerializeField, UsedImplicitly] private Texture _basicTexture;
            [SerializeField, UsedImplicitly] private Texture _replacementTexture;
            [SerializeField, UsedImplicitly] private List<MaterialFloatPropertyInfo> _floatProperties = new List<MaterialFloatPropertyInfo>();

            public void UpdateView(bool isAlternate)
            {
                // _targetMaterialIndex must be a valid index into the renderer's shared materials.
                _meshRenderer.sharedMaterials[_targetMaterialIndex].SetTexture(_textureProperty,
                                                                                 isAlternate 
                                                                                     ? _replacementTexture 
                                                                                     : _basicTexture);

                _floatProperties.ForEach(property =>
                {
                    _meshRenderer.sharedMaterials[_targetMaterialIndex]
                                 .SetFloat(property.PropertyName,
                                           isAlternate
                                               ? property.ReplacementPropertyValue
                                               : property.BasePropertyValue);
                });
            }
                
            [Serializable]
            private class MaterialFloatPropertyInfo
            {
                [SerializeField, UsedImplicitly] public string PropertyName;
                [SerializeField, UsedImplicitly] public float BasePropertyValue;
                [SerializeField, UsedImplicitly] public float ReplacementPropertyValue;
            }
        }
    }
}
