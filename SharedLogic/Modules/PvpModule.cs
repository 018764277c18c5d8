// The game's shared logic: PvP (the rating tournaments with their steps, the opponents) and the result of a fight.
// A fight's result (CommandPvpProcessResults): a PvP level won gives its revenue (with its rating, PRating), a PvP level lost
// takes PvpLoseRating rating (not below 0); an MK tower level goes to the tower (MkTowerModule), any other level to the
// campaign (CampaignModule.ProcessBattleResult); a tower or campaign level won gives its card drops (a tower win's reward
// cards end the fight: CardRewardScreen.OnContinue); every fight counts for the statistics and
// the quests (a battle, a win). A tournament lasts its Duration (ms); when it is over (CommanPvpUpdateTournament) the step
// the rating reached gives its prize (OnGetPrize), the next tournament starts with rating 0 (OnChangeTournament).
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class PvpModule : SharedLogicModule
    {
        public event Action OnChangeRating = () => { };
        public event Action OnChangeTournament = () => { };
        public event Action<string> OnGetPrize = stepId => { };

        public PvpModule(SharedLogicCore core) : base(core)
        {
            Register<CommandPvpProcessResults>(ProcessResults);
            Register<CommanPvpUpdateTournament>(c => UpdateTournament(DateTime.UtcNow));
            Register<CommandSetPvpState>(SetPvpState);
            Register<CommandSetLastVisitedTournamentId>(c => State.Pvp.LastVisitedTournamentId = c.TournamentId);
            Register<CommandSetFacebookOpponentId>(c => State.Pvp.FacebookOpponentId = c.FacebookId);
        }

        public string CurrentTournamentId
        {
            get { return State.Pvp.CurrentTournamentId; }
        }

        public int CurrentTournamentPRating
        {
            get { return State.Pvp.TournamentRating; }
        }

        // The step of the current tournament the rating is in (the highest one reached).
        public TournamentStepDef CurrentTournamentStep
        {
            get
            {
                TournamentStepDef current = null;
                foreach (var step in Defs.TournamentSteps)
                {
                    if (step.TournamentId == CurrentTournamentId && step.MinRating <= State.Pvp.TournamentRating
                        && (current == null || step.MinRating > current.MinRating))
                    {
                        current = step;
                    }
                }
                return current;
            }
        }

        public PvpState GetState()
        {
            return State.Pvp;
        }

        public bool IsTimeToUpdateTournament(DateTime now)
        {
            return State.Pvp.TournamentTimestamp == 0 || TimeToNextTournament(now) <= TimeSpan.Zero;
        }

        public TimeSpan TimeToNextTournament(DateTime now)
        {
            var tournament = Defs.Tournaments.Find(x => x.Id == CurrentTournamentId);
            var duration = tournament != null ? tournament.Duration * TimeSpan.TicksPerMillisecond : 0;
            return new TimeSpan(State.Pvp.TournamentTimestamp + duration - now.Ticks);
        }

        // Changes the tournament rating (not below 0).
        public void AddRating(int delta)
        {
            State.Pvp.TournamentRating = Math.Max(0, State.Pvp.TournamentRating + delta);
            OnChangeRating();
        }

        public void UpdateTournament(DateTime now)
        {
            Core.Context.QuestModule.EnsurePvpQuests();
            if (State.Pvp.CurrentTournamentId == null && Defs.Tournaments.Count > 0)
            {
                State.Pvp.CurrentTournamentId = Defs.Tournaments[0].Id;
            }
            if (State.Pvp.TournamentTimestamp == 0)
            {
                State.Pvp.TournamentTimestamp = now.Ticks;
                return;
            }
            if (!IsTimeToUpdateTournament(now))
            {
                return;
            }
            var step = CurrentTournamentStep;
            if (step != null && State.Pvp.TournamentRating > 0 && !State.Pvp.ReceivedPrizes.Contains(step.Id))
            {
                State.Pvp.ReceivedPrizes.Add(step.Id);
                Core.Context.CardDropModule.GiveRevenue(RevenueUtils.GetRevenueDefById(Core, step.RevenueId), RewardScreenState.OnlyContinue);
                OnGetPrize(step.Id);
            }
            var index = Defs.Tournaments.FindIndex(x => x.Id == CurrentTournamentId);
            State.Pvp.CurrentTournamentId = Defs.Tournaments.Count > 0 ? Defs.Tournaments[(index + 1) % Defs.Tournaments.Count].Id : null;
            State.Pvp.TournamentRating = 0;
            State.Pvp.ReceivedPrizes.Clear();
            State.Pvp.TournamentTimestamp = now.Ticks;
            OnChangeTournament();
            OnChangeRating();
        }

        private void ProcessResults(CommandPvpProcessResults command)
        {
            CampaignLevelDef level;
            Defs.LevelDefsById.TryGetValue(command.CurrentLevel ?? string.Empty, out level);
            var win = command.Result == EloRatingGameResult.Win;
            if (level != null && level.CampaignSection == CampaignSection.MkTower)
            {
                Core.Context.MkTowerModule.ProcessResult(command);
                if (win)
                {
                    Core.Context.CardDropModule.GiveLevelDrops(level);
                }
            }
            else if (level != null && level.CampaignSection == CampaignSection.Pvp)
            {
                if (win)
                {
                    Core.Context.CardDropModule.GiveRevenue(RevenueUtils.GetRevenueDefById(Core, level.RevenueId), RewardScreenState.OnlyContinue);
                }
                else if (command.Result == EloRatingGameResult.Lose)
                {
                    AddRating(-Defs.ConstantSettings.PvpLoseRating);
                }
            }
            else
            {
                Core.Context.CampaignModule.ProcessBattleResult(command.CurrentLevel, command.Result);
                if (win && level != null)
                {
                    Core.Context.CardDropModule.GiveLevelDrops(level);
                }
            }
            Core.Context.PlayerStatisticsModule.RegisterBattle(command.CurrentLevel, command.Result);
            if (level == null || !level.EventType.IsTutorial())
            {
                var quests = Core.Context.QuestModule;
                quests.RegisterEvent(QuestEvent.Battle, 1);
                if (win)
                {
                    quests.RegisterEvent(QuestEvent.Win, 1);
                }
            }
        }

        private void SetPvpState(CommandSetPvpState command)
        {
            if (command.PvpState == null)
            {
                return;
            }
            State.Pvp.Opponents = new List<PvpOpponent>(command.PvpState.Opponents);
        }
    }
}
