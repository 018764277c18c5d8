/*
 * Builds the SportsmanState for an AI opponent from a campaign level definition. It starts from
 * the default state and copies the player's character type. The country comes from the level's
 * city, or from the player's country when the level has no city. It then equips the five item
 * cards from the level's preset, sets experience to the level's MinRating, localizes the name, and
 * adds three activated battle actions from the AI behaviour preset. The level id is stored in
 * FacebookId.
 */
using System;
using System.Linq;
using CameraTools;
using JetBrains.Annotations;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using S;

namespace Fencing
{
    public static class AiSportsmanStateGenerator
    {
        /// <summary>
        /// Each lookup fails loudly: First throws when no AiSettingsDefs entry matches
        /// AiBehaviourPreset, and the ItemCardPresetsById indexer throws when OppCustomization is
        /// not a key.
        /// </summary>
        public static SportsmanState CreateByLevel(
            CampaignLevelDef levelDef,
            SharedLogicCore _sharedLogicCore,
            Definitions defs)
        {
            // The player state read from the DebugSportsmanState query supplies the character type
            // and the fallback country.
            var playerState = _sharedLogicCore.Context.Queries.DebugSportsmanState;
            var aiPreset = defs.AiSettingsDefs.First(x => x.Id == levelDef.AiBehaviourPreset);

            var aiSportsmanState = DefaultState.CreateDefaultState(defs, 0);
            aiSportsmanState.Character = playerState.Character; // same character type

            var country = playerState.Country;
            // A null or empty City keeps the player's country. Otherwise the city's CountryId is
            // used, and a City id missing from defs.Cities makes First throw. Both branches set
            // HomeCountry and Country to the same value.
            if (string.IsNullOrEmpty(levelDef.City))
            {
                aiSportsmanState.HomeCountry = aiSportsmanState.Country = country;
            }
            else
            {
                country = defs.Cities.First(x => x.Id == levelDef.City).CountryId;
                aiSportsmanState.HomeCountry = aiSportsmanState.Country = country;
            }

            var itemsPreset = defs.ItemCardPresetsById[levelDef.OppCustomization];
            SetAiSportsmanCards(aiSportsmanState, itemsPreset, defs);
            aiSportsmanState.Experience = levelDef.MinRating;

            // The name is localized against the player's identity HomeCountry, not the opponent's
            // chosen country.
            aiSportsmanState.Name = AINames.Localize(levelDef.Name, levelDef,
                _sharedLogicCore.Context.PlayerIdentity.HomeCountry);
            GetActions(aiSportsmanState, aiPreset);
            aiSportsmanState.FacebookId = levelDef.Id;
            return aiSportsmanState;
        }

        /// <summary>
        /// Resolves the level by id with First, so an unknown levelId throws before any state is
        /// built.
        /// </summary>
        public static SportsmanState CreateByLevel(
            string levelId,
            SharedLogicCore _sharedLogic,
            Definitions defs)
        {
            return CreateByLevel(defs.LevelDefs.First(x => x.Id == levelId), _sharedLogic,
                defs);
        }

        /// <summary>
        /// Clears first, so the result is exactly five cards with quantity 1 each: head, body,
        /// legs, banner and weapon, in that order.
        /// </summary>
        private static void SetAiSportsmanCards(
            SportsmanState state,
            ItemCardPresetDef itemsPreset,
            Definitions defs)
        {
            state.EquippedCards.Clear();
            state.EquippedCards.Add(new ItemCardState {Id = itemsPreset.HeadCardId, Quantity = 1});
            state.EquippedCards.Add(new ItemCardState {Id = itemsPreset.BodyCardId, Quantity = 1});
            state.EquippedCards.Add(new ItemCardState {Id = itemsPreset.LegsCardId, Quantity = 1});
            state.EquippedCards.Add(new ItemCardState {Id = itemsPreset.BannerCardId, Quantity = 1});
            state.EquippedCards.Add(new ItemCardState {Id = itemsPreset.WeaponCardId, Quantity = 1});
        }

        /// <summary>
        /// Appends without clearing, so the three preset actions are added after any OpenedActions
        /// the default state already holds.
        /// </summary>
        private static void GetActions(SportsmanState state, AISettingsDef preset)
        {
            state.OpenedActions.Add(new BattleActionState
            {
                Type = preset.AttackAction,
                IsActivated = true
            });
            state.OpenedActions.Add(new BattleActionState
            {
                Type = preset.DefenceAction,
                IsActivated = true
            });
            state.OpenedActions.Add(new BattleActionState
            {
                Type = preset.SpecialAction,
                IsActivated = true
            });
        }
    }
}
