/*
 * Star-rating prompt. The star toggles decide whether the rating counts as positive and whether
 * the action buttons are enabled. Each bindable choice writes an outcome to PlayerPrefs, saves and
 * closes the screen. The view model is created in Awake, before injection in Start.
 */
using System;
using System.Linq;
using PestelLib.SharedLogic.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class RatingScreen : MonoBehaviour
    {
        [Dependency] private PestelLib.UI.Gui _gui;
        [Dependency] private MRGS _mrgs;

        [SerializeField] private FencingToggleGroup _ratingStarsGroup;
        
        private RatingScreenContext _viewModel;

        private void Awake()
        {
            _viewModel = new RatingScreenContext(this);
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
        }

        void Start()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        private void OnEnable()
        {
            // Each enable clears the stars, so the buttons start disabled until a star is picked.
            _ratingStarsGroup.SetAllTogglesOff();

            _ratingStarsGroup.OnToggleSwitched += CalculateRating;
            _viewModel.IsButtonsAvailable = _ratingStarsGroup.AnyTogglesOn();
        }

        private void OnDestroy()
        {
            _ratingStarsGroup.OnToggleSwitched -= CalculateRating;
        }

        private void CalculateRating()
        {
            // Four or more active stars count as positive. For example, 4 stars is positive and 3
            // is not.
            _viewModel.IsRatingPositive = _ratingStarsGroup.ActiveToggles().ToList().Count >= 4;
            _viewModel.IsButtonsAvailable = _ratingStarsGroup.AnyTogglesOn();
        }

        private void Close()
        {
            // Saves before closing so the flags written by the choice methods are persisted.
            PlayerPrefs.Save();
            _gui.Close(gameObject);
        }

        [BindableMethod]
        public void AskLater()
        {
            // Stores the current local time as DateTime.ToBinary text, alongside the ask-later
            // flag.
            PlayerPrefs.SetString("LastRatingTimeStamp", DateTime.Now.ToBinary().ToString());
            PlayerPrefs.SetInt("ShowRatingLater", 1);

            Close();
        }

        [BindableMethod]
        public void Dismiss()
        {
            PlayerPrefs.SetInt("ShowRatingRated", 1);
            Close();
        }

        [BindableMethod]
        public void RateInApp()
        {
            _gui.Show<FeedbackScreen>(PestelLib.UI.GuiScreenType.Popup, false, true);
            PlayerPrefs.SetInt("ShowRatingRated", 1);

            Close();
        }

        [BindableMethod]
        public void RateInStore()
        {
            Application.OpenURL(GameReferences.MarketUri);
            PlayerPrefs.SetInt("ShowRatingRated", 1);

            Close();
        }
    }
}
