/*
 * Controls one city marker on the campaign map. It follows a world locator through
 * AlignToWorldObject and shows the city name in a normal or flipped label. An Animation clip plays
 * the lock-to-unlock change. Awake injects dependencies and starts the marker locked; Init clears
 * the lock only for unlocked cities. StartFlight moves the city grid to the player's current tier
 * with the map disallowed, then runs the stored callback once.
 */
using PestelLib.UI;
using S;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic;
using System;

namespace Fencing
{
    [RequireComponent(typeof(Animation))]
    public class CityMapMarker : MonoBehaviour
    {
        [SerializeField] private Text _cityText;
        [SerializeField] private Text _cityFlippedText;
        [SerializeField] private AlignToWorldObject _worldAligner;
        [SerializeField] private GameObject _hintToPress;
        [SerializeField] private Animation _animation;
        [SerializeField] private GameObject _lockedObject;

        private Action _callback;

        [Dependency] private PestelLib.UI.Gui    _gui;
        [Dependency] private SharedLogicCore _sharedLogicCore;

        public Transform Locator { get; private set; }
        public Transform Target => _worldAligner.Target;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _animation = GetComponent<Animation>();
            _lockedObject.SetActive(true);

        }

        private void OnEnable()
        {
            SetHintShown(false);
        }

        /// <summary>
        /// Points the aligner at the map camera and resets the labels to the unflipped one.
        /// </summary>
        public void Init(Camera bindCamera, bool isUnlocked)
        {
            _worldAligner.OverrideCamera = bindCamera;
            if (isUnlocked)
            {
                _lockedObject.SetActive(false);    
            }

            _cityText.transform.parent.gameObject.SetActive(true);
            _cityFlippedText.transform.parent.gameObject.SetActive(false);
        }

        public void SetLocator(Transform locator)
        {
            Locator = locator;
            _worldAligner.SetTarget(locator);
        }

        public void Unlock()
        {
            _animation.Play();    
        }

        public bool IsPlayingAnim()
        {
            return _animation.isPlaying;
        }

        /// <summary>
        /// Shows the lock object and poses the marker at the first frame of the unlock clip.
        /// </summary>
        public void SetLocked()
        {
            _lockedObject.SetActive(true);
            _animation.Rewind();
            _animation.clip.SampleAnimation(this.gameObject, 0);
        }

        /// <summary>
        /// Poses the marker at the last frame of the unlock clip without playing it.
        /// </summary>
        public void SetUnlocked()
        {
            _lockedObject.SetActive(true);
            _animation.clip.SampleAnimation(this.gameObject, _animation.clip.length);
        }

        public void SetCallback(Action callback)
        {
            _callback = callback;
        }

        public void SetHintShown(bool isShown)
        {
            _hintToPress.SetActive(isShown);
        }

        /// <summary>
        /// Both labels get the same name, so FlipText only has to switch which parent is active.
        /// </summary>
        public void SetInfo(int level, string localizedCityName)
        {
            _cityText.text = localizedCityName;
            _cityFlippedText.text = localizedCityName;

            _cityText.transform.parent.gameObject.SetActive(true);
            _cityFlippedText.transform.parent.gameObject.SetActive(false);
        }

        public void FlipText()
        {
            _cityText.transform.parent.gameObject.SetActive(false);
            _cityFlippedText.transform.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Passing mapAllowed false keeps FocusOn from opening or closing the map while the camera
        /// flies to the current tier.
        /// </summary>
        public void StartFlight()
        {
            var cityGrid = ContainerHolder.Container.Resolve<CityGrid>();
            var unlockTierDef = _sharedLogicCore.Context.CampaignModule.GetCurrentTierDef();
            cityGrid.FocusOn(unlockTierDef, mapAllowed: false);
            Continue();
        }

        /// <summary>
        /// The callback is cleared after it runs, so a second call does nothing until SetCallback
        /// is called again.
        /// </summary>
        private void Continue()
        {
            if (_callback != null)
            {
                _callback();
                _callback = null;
            }
        }
    }
}
