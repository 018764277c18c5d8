/*
 * Wraps one club mission's saved state together with its definition, exposes a bindable
 * ClubMissionContext, and moves the mission through start, completion and revenue collection by
 * issuing commands. The constructor injects dependencies, finds the definition by id, maps the
 * definition's fractional difficulty to a 0, 2 or 4 level, flags which revenue kinds are possible
 * and calls Update once. Update is meant to be polled: it compares the remaining time against the
 * state timestamp and sends the completion command on the change from unfinished to finished. The
 * owner fills Friends before StartMission and subscribes to the three callbacks.
 */
using PestelLib.Localization;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.ServerClientUtils;
using S;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ClubMissionModel
    {
        [Dependency] private Definitions _defs;
        [Dependency] private SharedTime _time;
        [Dependency] private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private PushNotificationsTracker _notificationsTracker;
        [Dependency] private LocalizationData _localizationData;

        private PestelLib.SharedLogic.Defs.ClubMission _def;
        private S.ClubMissionState _state;
        /// <summary>
        /// Value of Finished seen by the previous Update, so the completion command goes out once
        /// per unfinished-to-finished change rather than on every poll.
        /// </summary>
        private bool _finished;

        /// <summary>
        /// Start as empty lambdas so they can be invoked when nobody has subscribed; owners add
        /// handlers with +=.
        /// </summary>
        public Action<ClubMissionModel> OnRemove = (x) => { };
        public Action OnStartMission = () => { };
        public Action OnFinishedMission = () => { };
        /// <summary>
        /// Sportsmen assigned by the owning screen; StartMission refuses to run when this is empty,
        /// and the win probability is recomputed from it on every read.
        /// </summary>
        public List<S.SportsmanState> Friends = new List<S.SportsmanState>();

        public ClubMissionModel(S.ClubMissionState state)
        {
            // Injection must come first, because _defs, _sharedLogicCore and _localizationData are
            // used just below.
            ContainerHolder.Container.BuildUp(this);

            _state = state;
            // First throws if no definition has this id.
            _def = _defs.ClubMission.First(x => x.Id == state.Id);

            // Buckets the definition difficulty: 0.2 or less gives 0, 0.5 or more gives 4,
            // anything between (for example 0.35) gives 2; the level also picks the localization
            // key, such as "level_skill_2".
            int difficulty = 0;
            if (_def.Difficulty <= 0.2)
            {
                difficulty = 0;
            }
            else if (_def.Difficulty >= 0.5)
            {
                difficulty = 4;
            }
            else
            {
                difficulty = 2;
            }
            ViewModel = new ClubMissionContext(this)
            {
                Id = state.Id,
                WasStarted = state.WasStarted,
                Name = _def.Name,
                Difficulty = difficulty,
                LocalizedDifficulty = _localizationData.Get("level_skill_" + difficulty),
                Duration = TimeSpanUtils.ToDaysPrettyString(new TimeSpan(MissionDuration * TimeSpan.TicksPerMillisecond), _localizationData.GetTimerContainer()),
                Result = _state.Result,
                SlotId = _def.SlotId
            };

            // Every possible revenue sets one flag from its definition's icon, so several flags
            // can be true at once; any icon other than the two money types counts as an item
            // prize.
            List<ClubMissionRevenue> revenues = _sharedLogicCore.Context.ClubModule.GetPossibleRevenues(state.Id);
            foreach (var revenue in revenues)
            {
                switch (_defs.Revenues.First(x => x.Id == revenue.RevenueId).Icon)
                {
                    case "MoneyTypeIngame":
                        ViewModel.IsIngame = true;
                        break;
                    case "MoneyTypeReal":
                        ViewModel.IsReal = true;
                        break;
                    default:
                        ViewModel.IsItemPrize = true;
                        break;
                }
            }

            // Fills Finished, Time and Probability before first display; a started mission whose
            // time ran out meanwhile is completed right here, because _finished is still false.
            Update();
        }

        public ClubMissionContext ViewModel { get; private set; }

        /// <summary>
        /// The definition stores seconds; 3600 becomes 3,600,000 ms, and with 10,000 ticks per
        /// millisecond the callers build a one-hour TimeSpan.
        /// </summary>
        private long MissionDuration
        {
            get { return _def.Duration * 1000L; }
        }

        public void Update()
        {
            if (!_finished && Finished)
            {
                _commandProcessor.ExecuteCommand(new CommandClubCompleteMission { MissionId = _state.Id }, null);
                OnFinishedMission();
            }

            _finished = Finished;
            ViewModel.Finished = Finished;
            ViewModel.Time = TimeSpanUtils.ToDaysPrettyString(TimeToComplete(), _localizationData.GetTimerContainer());
            ViewModel.Duration = TimeSpanUtils.ToDaysPrettyString(new TimeSpan(MissionDuration * TimeSpan.TicksPerMillisecond), _localizationData.GetTimerContainer());
            ViewModel.Probability = ProbabilityPercent;
            ViewModel.WasStarted = _state.WasStarted;
            // The blink flag is only ever set to true in this class.
            if (!Finished && _state.WasStarted)
            {
                ViewModel.IsSliderBlinking = true;
            }
        }

        public string Id
        {
            get { return _state.Id; }
        }

        [BindableMethod]
        public void StartMission()
        {
            // With no friends assigned, only a coach hint is shown and no command is sent.
            if (Friends.Count == 0)
            {
                MessageBoxScreen.ShowCoachHit("club_mission_not_enough_friends_caption", "club_mission_not_enough_friends_desc", () => { });
                return;
            }

            var command = new CommandClubStartMission
            {
                MissionId = _state.Id
            };
            command.Friends.AddRange(Friends);
            _commandProcessor.ExecuteCommand(command, null);
            _state.WasStarted = true;
            // Timestamp and result are read back from the club module after the start command has
            // run, so they reflect this start.
            _state.Timestamp = _sharedLogicCore.Context.ClubModule.StartTimestamp(_state.Id);
            ViewModel.Result = _state.Result = _sharedLogicCore.Context.ClubModule.GetResult(_state.Id);
            _notificationsTracker.SendNotification((int)_state.Timestamp, string.Format(_localizationData.Get("club_mission_notification"), _localizationData.Get(_def.Name)), _def.Duration);
            Update();
            OnStartMission();
        }

        /// <summary>
        /// Grants the revenue, then removes the mission, in that order, and lets the owner rebuild
        /// through OnRemove.
        /// </summary>
        [BindableMethod]
        public void GetRevenue()
        {
            var commandClubGiveRevenue = new CommandClubGiveRevenue
            {
                MissionId = _state.Id
            };
            _commandProcessor.ExecuteCommand(commandClubGiveRevenue, null);
            var commandRemClub = new CommandRemoveClubMission
            {
                MissionId = _state.Id
            };
            _commandProcessor.ExecuteCommand(commandRemClub, null);
            OnRemove(this);
        }

        private TimeSpan TimeToComplete()
        {
            // The stored timestamp is compared with DateTime ticks; remaining time is duration
            // minus elapsed, so a one-hour mission started 40 minutes ago returns 20 minutes, and
            // one started 70 minutes ago returns minus 10 minutes.
            var timeStamp = new TimeSpan(_time.GetNowDateTime(true).Ticks - _state.Timestamp);
            var clubMissionTimeSpan = new TimeSpan(MissionDuration * TimeSpan.TicksPerMillisecond);
            var toComplete = clubMissionTimeSpan - timeStamp;
            return toComplete;
        }

        private int ProbabilityPercent
        {
            // Scales the fraction to a whole percent, for example 0.734 becomes 73.
            get { return Mathf.RoundToInt(Probability * 100); }
        }

        private float Probability
        {
            get { return _sharedLogicCore.Context.ClubModule.GetWinProbability(_state.Id, Friends); }
        }

        private bool Finished
        {
            // WasStarted is required, because an unstarted mission's timestamp would otherwise
            // give a negative remaining time and count as finished.
            get { return _state.WasStarted && TimeToComplete().Ticks <= 0; }
        }
    }
}
