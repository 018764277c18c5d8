// Shows the cards a booster (card package) gave; continuing or going to the equipment closes it and ends the notification.
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Entity;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class BoosterRewardScreen : MonoBehaviour, IScreen
    {
        [Dependency] private Gui _gui;

        private CardRewardScreenContext _viewModel;
        private Action _onComplete;

        public string PackageType { get; private set; }

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _viewModel = new CardRewardScreenContext(this);
            var rootContext = GetComponent<UiData.UIRootContext>();
            if (rootContext != null)
            {
                rootContext.SetContext(_viewModel);
            }
        }

        public void Initialize(List<Card> cards, Action onComplete, S.RewardScreenState state, string packageType)
        {
            PackageType = packageType;
            _onComplete = onComplete;

            _viewModel.IsEquipmentVisible = state == S.RewardScreenState.EquipmentAnd2Buttons || state == S.RewardScreenState.OnlyEquipment;
            _viewModel.isContinueVisible = state != S.RewardScreenState.OnlyEquipment;

            _viewModel.Cards.Clear();
            if (cards != null)
            {
                foreach (Card card in cards)
                {
                    _viewModel.Cards.Add(new RewardCardModel(card).ViewModel);
                }
            }
            _viewModel.isButtonsVisible = true;
            _viewModel.PlayCardShowAnimation();
        }

        [BindableMethod]
        public void OnContinue()
        {
            Close();
        }

        [BindableMethod]
        public void OnEquipment()
        {
            Close();
            _gui.Show<CustomizationScreen>(GuiScreenType.Fullscreen);
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
        }

        private void Close()
        {
            _gui.Hide<BoosterRewardScreen>();
            Action onComplete = _onComplete;
            _onComplete = null;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}
