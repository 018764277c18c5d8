// The game's shared logic: a new player's state, made from the definitions.
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;

namespace S
{
    public static class DefaultState
    {
        public static SportsmanState CreateDefaultState(Definitions defs, int userId)
        {
            var start = defs.NewPlayer;
            var state = new SportsmanState
            {
                UserId = userId,
                Name = start.Name,
                Country = start.Country,
                HomeCountry = start.Country,
                Character = start.Character,
                Ingame = start.Ingame,
                Real = start.Real,
                Energy = start.Energy,
                CurrentStyleId = start.StyleId,
                ConcentrationTutorialState = ConcentrationTutorialPassedState.NewPlayer
            };

            foreach (var style in defs.Styles)
            {
                var opened = style.Id == start.StyleId || start.OpenedStyles.Contains(style.Id);
                state.Styles.Add(new ItemStyle { Id = style.Id, StateStyle = opened ? ItemStyleState.Opened : ItemStyleState.Locked });
            }

            foreach (var action in defs.ActionDefs)
            {
                if (action.IsInitialAction)
                {
                    state.OpenedActions.Add(new BattleActionState { Type = action.Type, IsActivated = true });
                }
            }

            foreach (var card in defs.ItemCards)
            {
                if (card.IsDefault)
                {
                    state.OwnedCards.Add(new ItemCardState { Id = card.Id, Quantity = 1, Level = 1 });
                }
            }

            ItemCardPresetDef preset;
            if (start.CardPresetId != null && defs.ItemCardPresetsById.TryGetValue(start.CardPresetId, out preset))
            {
                foreach (var id in new[] { preset.HeadCardId, preset.BodyCardId, preset.LegsCardId, preset.BannerCardId, preset.WeaponCardId })
                {
                    if (string.IsNullOrEmpty(id))
                    {
                        continue;
                    }
                    if (state.OwnedCards.Find(x => x.Id == id) == null)
                    {
                        state.OwnedCards.Add(new ItemCardState { Id = id, Quantity = 1, Level = 1 });
                    }
                    state.EquippedCards.Add(new ItemCardState { Id = id, Quantity = 1, Level = 1 });
                }
            }

            foreach (var slot in start.Slots)
            {
                state.SlotStates.Add(new SlotState { Type = slot });
            }

            // The campaign map's levels (a ladder step's stages get theirs when the step starts); open at the start: the first
            // level and the campaign's first event.
            for (var i = 0; i < defs.LevelDefs.Count; i++)
            {
                if (defs.LevelDefs[i].Stage != 0 || !CampaignModule.IsCampaignSection(defs.LevelDefs[i].CampaignSection))
                {
                    continue;
                }
                state.Levels.Add(new LevelState
                {
                    Id = defs.LevelDefs[i].Id,
                    EventState = i == 0 || defs.LevelDefs[i].IsEvent && defs.LevelDefs[i].Level == 1 ? EventState.Available : EventState.Locked
                });
            }

            foreach (var quest in defs.Quests)
            {
                state.Quests.Add(new QuestState { Id = quest.Id });
            }

            state.TowerStates.Add(new MkTowerState { MkTowerMode = MkTowerMode.Normal, UnlockedMode = true });
            state.TowerStates.Add(new MkTowerState { MkTowerMode = MkTowerMode.Expert });
            foreach (var tower in state.TowerStates)
            {
                foreach (var step in defs.TowerStepDefs)
                {
                    tower.Steps.Add(new TowerStep { StepId = step.Id });
                }
            }

            if (defs.Tournaments.Count > 0)
            {
                state.Pvp.CurrentTournamentId = defs.Tournaments[0].Id;
            }
            return state;
        }
    }
}
