// The game's shared logic: the club. Each open slot (ClubMissionSlot, by its locker) holds one mission picked from its
// missions with the game's random source. A mission is started with friends (the win chance is 1 - Difficulty plus
// ClubFriendChance per friend, rolled at the start); when its Duration (seconds) is over it is completed
// (OnMissionCompleted); a won mission gives one of its revenues, picked by their probabilities (OnMoneyReceived).
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class ClubModule : SharedLogicModule
    {
        public event Action<string> OnLockerUnlocked = id => { };
        public event Action<string> OnMissionCompleted = missionId => { };
        public event Action<string> OnMissionRemoved = missionId => { };
        public event Action<string, string> OnMoneyReceived = (missionId, revenueId) => { };

        public ClubModule(SharedLogicCore core) : base(core)
        {
            Register<CommandClubUpdateAvailableMissions>(c => UpdateAvailableMissions());
            Register<CommandClubStartMission>(StartMission);
            Register<CommandClubCompleteMission>(c => CompleteMission(c.MissionId, DateTime.UtcNow));
            Register<CommandClubGiveRevenue>(c => GiveRevenue(c.MissionId));
            Register<CommandRemoveClubMission>(c => RemoveMissions(x => x.Id == c.MissionId));
            Register<CommandClubRemoveMissionsWithFriends>(c => RemoveMissions(x => x.WasStarted && !x.IsCompleted && x.Friends.Count > 0));
            Register<CommandCheckClubFriendsCount>(CheckFriendsCount);
        }

        // Any started mission whose time is over.
        public bool HaveAnyCompletedMissions
        {
            get
            {
                var now = DateTime.UtcNow.Ticks;
                return State.ClubMissions.Exists(x => x.IsCompleted || (x.WasStarted && now >= EndTicks(x)));
            }
        }

        public List<ClubMissionState> GetMissionsClone()
        {
            var clones = new List<ClubMissionState>();
            foreach (var mission in State.ClubMissions)
            {
                clones.Add(new ClubMissionState
                {
                    Id = mission.Id,
                    WasStarted = mission.WasStarted,
                    Timestamp = mission.Timestamp,
                    Result = mission.Result,
                    IsCompleted = mission.IsCompleted,
                    RevenueGiven = mission.RevenueGiven,
                    Friends = new List<string>(mission.Friends)
                });
            }
            return clones;
        }

        public List<ClubMissionRevenue> GetPossibleRevenues(string missionId)
        {
            var def = GetDef(missionId);
            if (def == null)
            {
                return new List<ClubMissionRevenue>();
            }
            if (def.Revenues.Count == 0 && def.RevenueId != null)
            {
                return new List<ClubMissionRevenue> { new ClubMissionRevenue { RevenueId = def.RevenueId, Probability = 1f } };
            }
            return new List<ClubMissionRevenue>(def.Revenues);
        }

        public bool GetResult(string missionId)
        {
            var mission = GetMission(missionId);
            return mission != null && mission.Result;
        }

        public float GetWinProbability(string missionId, List<SportsmanState> friends)
        {
            var def = GetDef(missionId);
            if (def == null)
            {
                return 0f;
            }
            var count = friends != null ? friends.Count : 0;
            return Math.Max(0f, Math.Min(1f, 1f - def.Difficulty + count * Defs.ConstantSettings.ClubFriendChance));
        }

        public string GetMissionName(string missionId)
        {
            var def = GetDef(missionId);
            return def != null ? def.Name : missionId;
        }

        public long StartTimestamp(string missionId)
        {
            var mission = GetMission(missionId);
            return mission != null ? mission.Timestamp : 0;
        }

        public bool IsFriendOccupied(string friendId)
        {
            return GetFriendMissionId(friendId) != null;
        }

        public string GetFriendMissionId(string friendId)
        {
            var mission = State.ClubMissions.Find(x => x.WasStarted && !x.IsCompleted && x.Friends.Contains(friendId));
            return mission != null ? mission.Id : null;
        }

        private void UpdateAvailableMissions()
        {
            foreach (var slot in Defs.ClubMissionSlots)
            {
                if (!string.IsNullOrEmpty(slot.LockerId) && !State.UnlockedLockers.Contains(slot.LockerId))
                {
                    continue;
                }
                var missions = Defs.ClubMission.FindAll(x => x.SlotId == slot.Id);
                if (missions.Count == 0 || State.ClubMissions.Exists(x => missions.Exists(d => d.Id == x.Id)))
                {
                    continue;
                }
                State.ClubMissions.Add(new ClubMissionState { Id = missions[StateRandom.Next(State, missions.Count)].Id });
            }
        }

        private void StartMission(CommandClubStartMission command)
        {
            var mission = GetMission(command.MissionId);
            if (mission == null || mission.WasStarted || command.Friends == null || command.Friends.Count == 0)
            {
                return;
            }
            mission.WasStarted = true;
            mission.Timestamp = DateTime.UtcNow.Ticks;
            mission.Friends.Clear();
            foreach (var friend in command.Friends)
            {
                mission.Friends.Add(friend.FacebookId ?? friend.UserId.ToString());
            }
            mission.Result = StateRandom.Value(State) < GetWinProbability(mission.Id, command.Friends);
        }

        private void CompleteMission(string missionId, DateTime now)
        {
            var mission = GetMission(missionId);
            if (mission == null || !mission.WasStarted || mission.IsCompleted || now.Ticks < EndTicks(mission))
            {
                return;
            }
            mission.IsCompleted = true;
            OnMissionCompleted(mission.Id);
            if (mission.Result)
            {
                Core.Context.QuestModule.RegisterEvent(QuestEvent.ClubMission, 1);
            }
        }

        private void GiveRevenue(string missionId)
        {
            var mission = GetMission(missionId);
            if (mission == null || !mission.IsCompleted || !mission.Result || mission.RevenueGiven)
            {
                return;
            }
            var revenues = GetPossibleRevenues(missionId);
            if (revenues.Count == 0)
            {
                return;
            }
            var total = 0f;
            revenues.ForEach(x => total += Math.Max(0f, x.Probability));
            var roll = StateRandom.Value(State) * total;
            var picked = revenues[revenues.Count - 1];
            foreach (var revenue in revenues)
            {
                roll -= Math.Max(0f, revenue.Probability);
                if (roll < 0f)
                {
                    picked = revenue;
                    break;
                }
            }
            mission.RevenueGiven = true;
            Core.Context.CardDropModule.GiveRevenue(RevenueUtils.GetRevenueDefById(Core, picked.RevenueId), RewardScreenState.OnlyContinue,
                id => OnLockerUnlocked(id));
            OnMoneyReceived(mission.Id, picked.RevenueId);
        }

        private void RemoveMissions(Predicate<ClubMissionState> match)
        {
            var removed = State.ClubMissions.FindAll(match);
            State.ClubMissions.RemoveAll(match);
            foreach (var mission in removed)
            {
                OnMissionRemoved(mission.Id);
            }
        }

        private void CheckFriendsCount(CommandCheckClubFriendsCount command)
        {
            State.ClubFriendsCount = command.FriendCount;
            Core.Context.QuestModule.SetProgress(QuestEvent.ClubFriends, command.FriendCount);
        }

        private long EndTicks(ClubMissionState mission)
        {
            var def = GetDef(mission.Id);
            return mission.Timestamp + (def != null ? def.Duration : 0) * TimeSpan.TicksPerSecond;
        }

        private ClubMissionState GetMission(string missionId)
        {
            return State.ClubMissions.Find(x => x.Id == missionId);
        }

        private ClubMission GetDef(string missionId)
        {
            return Defs.ClubMission.Find(x => x.Id == missionId);
        }
    }
}
