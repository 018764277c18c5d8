/*
 * Timed pop-up that shows a quest name and then closes itself. Awake injects dependencies and
 * binds a view model to the UI root, and Init fills in the name. The Show screen event starts a
 * four-second countdown that closes the screen through the GUI and then raises OnClose.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using PestelLib.SharedLogic.Defs;
using UiData;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class AchievementsPopUp : MonoBehaviour, PestelLib.UI.IScreen
    {
        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check even when nobody
        /// has subscribed.
        /// </summary>
        public event Action<AchievementsPopUp> OnClose = def => {};
        
        [Dependency]
        private PestelLib.UI.Gui _gui;

        private AchievementsPopUpContext _viewModel;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _viewModel = new AchievementsPopUpContext(this);
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
        }

        void OnEnable()
        {
            MasterAudio.PlaySound("RegistrationScreenAppear");
        }

        public void Init(QuestDef questDef)
        {
            if (questDef != null)
            {
                _viewModel.Name = questDef.Name;
            }
            else
            {
                _viewModel.Name = "Debug achievemnt";
            }
        }

        public void OnScreenEvent(PestelLib.UI.ScreenEvent evt)
        {
            switch (evt)
            {
                case PestelLib.UI.ScreenEvent.Show:
                    StartCoroutine(Hide(4f));
                    break;
            }
        }

        IEnumerator Hide(float delay)
        {
            yield return new WaitForSeconds(delay);
            _gui.Close(gameObject);
            OnClose(this);
        }
    }
}
