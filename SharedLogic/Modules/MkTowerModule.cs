// The game's shared logic: the MK tower, one run per mode (Normal, Expert). A run is started (CommandStartTower) and closed
// (CommandEndTower, TowerCompleted) by the tower's period. Its events are the levels of the MkTower section, fought in turn.
// A fight's points (MkTowerUtils.CalculateTotalPoints) add to the run's points (PointsCalculated); a step (TowerStepDef)
// is passed when the points reach its RightBorder and its revenue is then given once (CommandGetTowerStepRevenue). A win
// climbs one floor; the last floor (TowerFloors) wins the tower (TowerWon) and opens the next mode; a loss sends the run
// back to the ground floor (TowerLost). A lost round may be fought again (CommandAgainTowerRoundUse): first for an ad, then
// for the real money of TowerAgainRoundPriceDefs; a player who can't pay does not get it. A tower fight takes an energy
// token (CommandMkBattleStarted), a watched ad gives tokens (CommandMkTowerWatchAd), both through EnergyModule; the first
// visit of the tower's screen queues its first-time notification.
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class MkTowerModule : SharedLogicModule
    {
        private const string AdvertisementPrice = "Advertisement";
        private const string LeaderboardMenuId = "LeaderboardScreen";

        public event Action<TowerResult> PointsCalculated = result => { };
        public event Action TowerAgainRoundPayed = () => { };
        public event Action TowerCompleted = () => { };
        public event Action<MkTowerMode> TowerWon = mode => { };
        public event Action<MkTowerMode> TowerLost = mode => { };

        public MkTowerModule(SharedLogicCore core) : base(core)
        {
            Register<CommandStartTower>(c => StartTower());
            Register<CommandEndTower>(c => EndTower());
            Register<CommandGetTowerStepRevenue>(c => GetStepRevenue(c.stepId));
            Register<CommandAgainTowerRoundUse>(c => AgainRound());
            Register<CommandSetMode>(SetMode);
            Register<CommandMkTowerUnlockAllModes>(c => State.TowerStates.ForEach(x => x.UnlockedMode = true));
            Register<CommandMkTowerWatchAd>(c => Core.Context.EnergyModule.RestoreByAd(DateTime.UtcNow));
            Register<CommandMkBattleStarted>(c => Core.Context.EnergyModule.Spend(DateTime.UtcNow));
            Register<CommandEnteredLeaderboardScreen>(c => EnteredLeaderboard());
        }

        public List<MkTowerState> TowerStates
        {
            get { return State.TowerStates; }
        }

        public MkTowerMode MkModeActive
        {
            get { return State.MkTowerMode; }
        }

        // The run of the active mode.
        public MkTowerState CurrentTowerState
        {
            get
            {
                var tower = State.TowerStates.Find(x => x.MkTowerMode == State.MkTowerMode);
                if (tower == null)
                {
                    tower = new MkTowerState { MkTowerMode = State.MkTowerMode };
                    ResetSteps(tower);
                    State.TowerStates.Add(tower);
                }
                return tower;
            }
        }

        public bool IsStarted
        {
            get { return CurrentTowerState.IsStarted; }
        }

        public int TotalWins
        {
            get { return CurrentTowerState.TotalWins; }
        }

        public int MkPoints
        {
            get { return CurrentTowerState.Points; }
        }

        public int TowerLevel
        {
            get { return CurrentTowerState.TowerLevel; }
        }

        public int LastTowerLevel
        {
            get { return CurrentTowerState.LastTowerLevel; }
        }

        public int LastTowerAgainStep
        {
            get { return CurrentTowerState.AgainStep; }
        }

        public int CurrentEventIndex
        {
            get { return CurrentTowerState.CurrentEventIndex; }
        }

        public bool IsFirstEventOnLevel
        {
            get { return CurrentEventIndex == 0; }
        }

        // The tower's events: the levels of the MkTower section.
        public List<string> TowerEvents
        {
            get
            {
                var events = new List<string>();
                foreach (var level in Defs.LevelDefs)
                {
                    if (level.CampaignSection == CampaignSection.MkTower)
                    {
                        events.Add(level.Id);
                    }
                }
                return events;
            }
        }

        public string CurrentLevelId
        {
            get
            {
                var events = TowerEvents;
                return events.Count > 0 ? events[Math.Min(CurrentEventIndex, events.Count - 1)] : null;
            }
        }

        public CampaignTier TowerTier
        {
            get
            {
                CampaignLevelDef level;
                var id = CurrentLevelId;
                return id != null && Defs.LevelDefsById.TryGetValue(id, out level) ? level.Tier : CampaignTier.City1;
            }
        }

        // An event of the current floor already won.
        public bool IsStepPassed(string levelId)
        {
            var index = TowerEvents.IndexOf(levelId);
            return index >= 0 && index < CurrentEventIndex;
        }

        // A tower fight's result (from CommandPvpProcessResults on a tower level).
        public TowerResult ProcessResult(CommandPvpProcessResults command)
        {
            var tower = CurrentTowerState;
            var win = command.Result == EloRatingGameResult.Win;
            var flawless = command.OpponentPoints <= 0 && command.OpponentHits <= 0;
            var result = MkTowerUtils.CalculateTotalPoints(new TowerResult(), command.Result, flawless, command.PlayerHits, command.Blocks, Core);
            if (tower.IsStarted)
            {
                tower.Points += result.TotalPoints;
                foreach (var step in tower.Steps)
                {
                    TowerStepDef def;
                    if (Defs.TowerStepDefsById.TryGetValue(step.StepId, out def) && tower.Points >= def.RightBorder)
                    {
                        step.IsPassed = true;
                    }
                }
                var eventsCount = Math.Max(1, TowerEvents.Count);
                tower.LastTowerLevel = tower.TowerLevel;
                if (win)
                {
                    tower.TotalWins++;
                    tower.TowerLevel = tower.TotalWins;
                    tower.CurrentEventIndex = tower.TotalWins % eventsCount;
                    Core.Context.QuestModule.RegisterEvent(QuestEvent.TowerWin, 1);
                    if (tower.TotalWins >= Defs.ConstantSettings.TowerFloors && !tower.Completed)
                    {
                        tower.Completed = true;
                        var next = State.TowerStates.Find(x => x.MkTowerMode > tower.MkTowerMode);
                        if (next != null)
                        {
                            next.UnlockedMode = true;
                        }
                        TowerWon(tower.MkTowerMode);
                    }
                }
                else
                {
                    tower.TotalWins = 0;
                    tower.TowerLevel = 0;
                    tower.CurrentEventIndex = 0;
                    TowerLost(tower.MkTowerMode);
                }
            }
            PointsCalculated(result);
            return result;
        }

        private void StartTower()
        {
            foreach (var tower in State.TowerStates)
            {
                tower.IsStarted = true;
                tower.TotalWins = 0;
                tower.TowerLevel = 0;
                tower.LastTowerLevel = 0;
                tower.CurrentEventIndex = 0;
                tower.Points = 0;
                tower.Completed = false;
                tower.AgainStep = 0;
                ResetSteps(tower);
            }
        }

        private void EndTower()
        {
            if (!State.TowerStates.Exists(x => x.IsStarted))
            {
                return;
            }
            State.TowerStates.ForEach(x => x.IsStarted = false);
            TowerCompleted();
        }

        private void GetStepRevenue(string stepId)
        {
            var step = CurrentTowerState.Steps.Find(x => x.StepId == stepId);
            TowerStepDef def;
            if (step == null || !step.IsPassed || step.IsRevenueGetted || !Defs.TowerStepDefsById.TryGetValue(stepId, out def))
            {
                return;
            }
            step.IsRevenueGetted = true;
            Core.Context.CardDropModule.GiveRevenue(RevenueUtils.GetRevenueDefById(Core, def.RevenueId), RewardScreenState.OnlyContinue);
        }

        private void AgainRound()
        {
            var tower = CurrentTowerState;
            var prices = Defs.TowerAgainRoundPriceDefs;
            var price = prices.Find(x => x.Current == tower.AgainStep);
            if (price != null && price.Next != AdvertisementPrice && !Core.Context.MoneyModule.Spend(MoneyType.HardMoney, price.Price))
            {
                Log("CommandAgainTowerRoundUse: not enough money");
                return;
            }
            if (prices.Exists(x => x.Current == tower.AgainStep + 1))
            {
                tower.AgainStep++;
            }
            TowerAgainRoundPayed();
        }

        private void SetMode(CommandSetMode command)
        {
            var tower = State.TowerStates.Find(x => x.MkTowerMode == command.SetMode);
            if (tower != null && tower.UnlockedMode)
            {
                State.MkTowerMode = command.SetMode;
            }
        }

        // The first visit of the tower's screen is kept and queues the tower's first-time notification.
        private void EnteredLeaderboard()
        {
            if (State.VisitedMenus.Contains(LeaderboardMenuId))
            {
                return;
            }
            State.VisitedMenus.Add(LeaderboardMenuId);
            Core.Context.NotificationModule.AddNotification(new NotificationContainer
            {
                CommandMkTowerNotification = new CommandMkTowerNotification { TowerMessage = TowerMessage.TowerFirstTimeEnteredId, MkTowerMode = State.MkTowerMode }
            });
        }

        private void ResetSteps(MkTowerState tower)
        {
            tower.Steps.Clear();
            foreach (var def in Defs.TowerStepDefs)
            {
                tower.Steps.Add(new TowerStep { StepId = def.Id });
            }
        }
    }
}
