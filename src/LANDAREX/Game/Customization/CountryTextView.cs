/*
 * Shows one side's country text texture on the attached RawImage. Start injects the dependencies,
 * then takes the player's texture when the type is Left and the opponent's for any other value.
 * The texture is read once, so later changes are not shown.
 */
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    [RequireComponent(typeof(RawImage))]
    public class CountryTextView : MonoBehaviour
    {
        [Dependency("Player")]
        private SportsmanCustomizationBase _playerCustomization;
        
        [Dependency("Opponent")]
        private SportsmanCustomizationAI _opponentCustomization;
        
        [Dependency]
        private RawImage _rawImage;

        [SerializeField]
        private CustomizationFlagType _type;
        
        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            
            _rawImage.texture = _type == CustomizationFlagType.Left
                ? _playerCustomization.CountryTextTexture
                : _opponentCustomization.CountryTextTexture;
        }
    }
}
