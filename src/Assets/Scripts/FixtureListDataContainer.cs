/*
 * Builds the fixture bracket in a FixtureListContext that this component owns and that
 * FixtureListScreen binds to. SetNewRandomOpponents clears the list and fills fourteen entries.
 * These are the player, then seven opponents named from the definitions for the current country of
 * the current level's tier, then six empty slots for later rounds.
 */
using System;
using System.Linq;
using UiData;
using UnityDI;
using UnityEngine;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.UI;
using S;



namespace Fencing
{
    public class FixtureListDataContainer : MonoBehaviour
    {
        [Dependency]
        private Definitions _definitions;   
        [Dependency]
        private Gui _Gui;
        [Dependency]
        private GameBBMediator _gameBbMediator;
        [Dependency]
        private SharedLogicCore _sharedLogicCore;


        [Dependency]
        private FixtureListDataContainer _fixtureListDataContainer;
        public FixtureListContext _viewModel;

        private System.Random rand;

        void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            // The view model is created only in Start, so it is null before then, yet
            // FixtureListScreen reads it in its Awake.
            _viewModel = new FixtureListContext();
        }

        public void SetNewRandomOpponents()
        {
            var elem = new FixtureListElementContext();
            elem.IsPlayer = true;
            elem.IsReal = true;
            elem.Name = _sharedLogicCore.Context.PlayerIdentity.PlayerName;

            _viewModel.Elements.Clear();
            _viewModel.Elements.Add(elem);
            var isMan = _sharedLogicCore.Context.Queries.Gender == S.PlayerChar.Male;
            // Opponents take entries 1–7 of the country's name list, in order, so that list needs
            // at least eight entries. Which names appear depends only on country and gender,
            // because they are chosen by index.
            for (int i = 1; i < 8; i++)
            {
                var t = _gameBbMediator.CurrentLevel.Def.Tier;
                var tierDef = _definitions.LevelTiers.First(x => x.Tier == t);
                var newElement = new FixtureListElementContext();
                CountryDef country = _sharedLogicCore.Context.CampaignModule.GetCurrentCountry(tierDef);
                var opponentNames = _definitions.OpponentNames.Where(x => x.CountryId == country.Id).ToList();
                if (isMan)
                {
                    newElement.Name = opponentNames[i].ManName;
                }
                else
                {
                    newElement.Name = opponentNames[i].WomanName;
                }
                // Entry 1 is flagged IsPlayer alongside entry 0, which marks the first pairing.
                if (i == 1) newElement.IsPlayer = true;

                _viewModel.Elements.Add(newElement);
            }

            // Slots 8–13 start with empty names and are filled by FixtureListScreen as rounds
            // advance.
            for(int i = 8; i < 14; i++)
            {
                var element = new FixtureListElementContext();
                element.Name = string.Empty;

                _viewModel.Elements.Add(element);
            }
        }
    }
}
