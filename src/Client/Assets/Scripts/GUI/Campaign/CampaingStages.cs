/*
 * Campaign stage screen. On Start it injects its dependencies, creates a CampaignStagesContext
 * that points back at this component and binds it to the UIRootContext on the same object. Cancel
 * asks the player to confirm before returning to the campaign map.
 */
using UnityDI;
using PestelLib.UI;
using PestelLib.SharedLogicClient;
using UnityEngine;
using PestelLib.SharedLogic;

namespace Fencing
{
    public class CampaignStages : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private GameBBMediator _gameBbMediator;
        [Dependency] private DefinitionsComponent _definitions;
        [Dependency] private SharedLogicCore _sharedLogic;

        private CampaignStagesContext _viewModel;

        private void Start()
        {
            // Injection has to run first, because the [Dependency] fields stay unset until then
            // and Cancel uses _gui.
            ContainerHolder.Container.BuildUp(this);

            _viewModel = new CampaignStagesContext(this);
            // The UIRootContext component must be on the same GameObject, and bindings read their
            // data from the context set here.
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);

            UpdateData();
        }

        public void UpdateData()
        {
        }

        [BindableMethod]
        public void Cancel()
        {
            // The dialog gets localization keys and two callbacks. The first callback opens
            // CampaignMMXScreen fullscreen and the second does nothing, so only that choice leaves
            // the stages screen.
            MessageBoxScreen.Show(
                "campaign_fixture_give_up_caption",
                "campaign_fixture_give_up_description",
                "common_yes",
                "common_cancel",
                () =>
                {
                    _gui.Show<CampaignMMXScreen>(GuiScreenType.Fullscreen);
                },
                () => { },
                null,
                "CoachQuestionScreen"
            );
        }
    }
}
