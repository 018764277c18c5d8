/*
 * Shows one configured side's HUD flag texture on the attached RawImage. After injecting
 * dependencies in Awake it reads the texture from storage, and reads it again on every enable. It
 * does not listen for changes, so a new texture appears only on the next enable.
 */
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    [RequireComponent(typeof(RawImage))]
    public class CustomizationFlagView : MonoBehaviour
    { 
        [SerializeField]
        private CustomizationFlagType _flag;

        [Dependency]
        private RawImage _rawImage;
        
        [Dependency]
        private CustomizationDataStorage _customizationDataStorage;
        
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            
            ChangeFlagForHud(_flag);
        }

        private void OnEnable()
        {
            ChangeFlagForHud(_flag);
        }

        private void ChangeFlagForHud(CustomizationFlagType customizationFlagType)
        {
            if (customizationFlagType == _flag)
            {
                _rawImage.texture = _customizationDataStorage.GetFlagForHud(_flag);
            }
        }
    }
}
