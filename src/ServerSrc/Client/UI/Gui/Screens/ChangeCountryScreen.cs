/*
 * Lets the player pick a country from a list and register it. Awake injects dependencies, binds a
 * ChangeCountryContext to the UIRootContext and fills the country list from the definitions,
 * sorted by localized name. OnEnable runs each time the screen is shown and selects the player's
 * current country again. Apply sends a CommandRegistration with the selected country id, refreshes
 * the player flag in the SportsmenRoom and closes the screen through Gui.
 */
using System.Linq;
using JetBrains.Annotations;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ChangeCountryScreen : MonoBehaviour
    {
        private ChangeCountryContext _viewModel;

        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency]
        private DefinitionsComponent _defs;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private LocalizationData _localization;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        private SharedLogicCore _sharedLogic;

        [Dependency]
        private CustomizationDataStorage _customizationDataStorage;

        [Dependency]
        private SportsmenRoom _sportsmenRoom;

        [UsedImplicitly]
        private void Awake()
        {
            DI.BuildUp(this);

            _viewModel = new ChangeCountryContext(this);

            GetComponent<UIRootContext>().SetContext(_viewModel);

            // Sorting uses the localized display name, so the list order follows the active
            // language rather than the ids.
            var countries = _defs.Defs.Countries
                .OrderBy(x => _localization.Get(x.Name))
                .ToList();
            // Removing after the sort keeps the remaining entries in localized order.
            countries.RemoveAll(country => country.Id == "bra" || country.Id == "wuxi");
            for (var index = 0; index < countries.Count; index ++)
            {
                _viewModel.Countries.Add(new CountryContext { Id = countries[index].Id, Name = countries[index].Name });
            }
        }

        private void OnEnable()
        {
            int index;
            // Linear search for the player's country; if nothing matches, the loop ends with index
            // equal to the item count.
            for (index = 0; index< _viewModel.Countries.Items.Count(); index++)
            {
                if (_viewModel.Countries.GetItem(index).Id == _sharedLogic.Context.PlayerIdentity.PlayerCountry)
                    break;
            }
            // A country that is not in the list, for example one of the two removed ids, falls
            // back to the first entry so a selection always exists.
            if (index >=_viewModel.Countries.Items.Count())
            {
                Debug.LogError("Unable to find country");
                index = 0;
            }
            _viewModel.Countries.SelectItem(index);
        }

        [BindableMethod]
        public void Apply()
        {
            _commandProcessor.ExecuteCommand(new CommandRegistration
            {
                Name = null,
                Country = _viewModel.Countries.SelectedItem.Id
            });
            // Runs after the registration command, so the flag reflects the country just applied.
            _sportsmenRoom.SetPlayerFlag();
            Close();
        }

        [BindableMethod]
        public void Close()
        {
            _gui.Close(gameObject);
        }
    }
}
