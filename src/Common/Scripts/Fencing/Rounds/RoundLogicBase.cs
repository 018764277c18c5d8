/*
 * Holds the state and rules shared by every kind of round: the injected Player and Opponent, the
 * event's definition row, scoring, a log of battle actions, and an optional RoundTimer that
 * subclasses set. Subclasses report hits through AddPlayerHit and AddOpponentHit. These bump the
 * hit counters, log the action and call the abstract HitsOnChange, which decides when to turn hits
 * into points through UpdatePoints and when to call FinishRound. Outside callers drive the round
 * through PrepareForBattle, PrepareForNewRound, StartRound, StopRound and EndRound, and follow its
 * progress through OnRoundPrepared, OnRoundFinished and OnUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicBase;
using PestelLib.SharedLogicClient;
using S;
using SM.Core;
using UnityDI;

namespace Fencing
{
    public abstract class RoundLogicBase : IDisposable
    {
        /// <summary>
        /// Entries are keyed by round index; LastRoundResult reads the entry for the current
        /// RoundIdx.
        /// </summary>
        protected BattleActionsLog Log;
        /// <summary>
        /// Null when the round has no time limit. The members of this class that use it check for
        /// null first.
        /// </summary>
        protected RoundTimer RoundTimer;

        [Dependency("Player")]
        protected Player Player;

        [Dependency("Opponent")]
        protected AISportsman Opponent;

        [Dependency]
        protected SharedLogicCore SharedLogicCore;

        [Dependency]
        private GameBBMediator _gameBbMediator;

        protected readonly CampaignEventData EventData;

        /// <summary>
        /// Each event starts as an empty lambda, so it can be raised even with no subscribers.
        /// </summary>
        public event Action OnUpdated = () => { };
        public event Action OnRoundFinished = () => { };
        public event Action OnRoundPrepared = () => { };

        protected RoundLogicBase(S.CampaignEventType battleMode)
        {
            ContainerHolder.Container.BuildUp(this);
            // First throws if no definition row has this event type, so every battle mode used
            // must be present in the defs.
            EventData = SharedLogicCore.Defs.CampaignEventData.First(ced => ced.Type == battleMode);
            RoundIdx = 0;
            // Points and blocks live on the injected sportsman objects, so each new round object
            // zeroes them here. Hits are not reset by this constructor.
            Player.Points = 0;
            Player.Blocks = 0;
            Opponent.Points = 0;
            Opponent.Blocks = 0;
            Player.ViewModel.MaxPoints = MaxPoints;
            Opponent.ViewModel.MaxPoints = MaxPoints;
            Log = new BattleActionsLog();
        }

        public virtual float FocusMultiplier
        {
            get { return 1; }
        }

        public virtual bool ReplayAvailable
        {
            get { return true; }
        }

        public MovesInteractionRulesBase MovesInteractionRules { get; protected set; }
        public int RoundIdx { get; private set; }
        public int RoundTime
        {
            get { return this.EventData.Time; }
        }

        public int MaxHits
        {
            get { return this.EventData.MaxHits; }
        }

        public int MaxPoints
        {
            get { return this.EventData.MaxPoints; }
        }

        public bool IsMaxPoints
        {
            // True when either side has at least MaxPoints. A MaxPoints of 0 makes this true from
            // the start.
            get { return Player.Points >= MaxPoints || Opponent.Points >= MaxPoints; }
        }

        protected bool IsMaxHits
        {
            // A MaxHits of 0 turns the hit limit off, so this stays false however many hits land.
            get { return MaxHits > 0 && (Player.Hits >= MaxHits || Opponent.Hits >= MaxHits); }
        }

        public float RemainTime
        {
            get
            {
                if (RoundTimer == null)
                {
                    return float.MaxValue;
                }
                return RoundTimer.RemainTime;
            }
        }

        public BattleActionDispatcherBase BattleActionDispatcher { get; protected set; }

        public bool IsEndedByTimeout { get; protected set; }

        public abstract void PrepareForNewRound();

        public virtual void PrepareForBattle()
        {
            // The subclass supplies the dispatcher, and cards are equipped after it is set.
            BattleActionDispatcher = GetActionDispatcher();
            EquipCards();
        }

        public virtual void BattleFinished()
        {
        }

        protected void ConfirmRoundPrepared()
        {
            OnRoundPrepared();
        }

        public abstract bool IsJudgeVOEnabled();

        protected abstract BattleActionDispatcherBase GetActionDispatcher();

        protected abstract void HitsOnChange();

        /// <summary>
        /// Counters and log are updated before HitsOnChange, so the subclass sees the new hit count
        /// when it decides whether the round is over.
        /// </summary>
        public virtual void AddPlayerHit(BattleAction battleAction)
        {
            ++Player.TotalBattleHits;
            ++Player.Hits;
            Log.AddData(battleAction, battleAction, S.EloRatingGameResult.Win, RoundIdx);
            HitsOnChange();
        }

        public virtual void AddOpponentHit(BattleAction battleAction)
        {
            ++Opponent.TotalBattleHits;
            ++Opponent.Hits;
            Log.AddData(battleAction, battleAction, S.EloRatingGameResult.Lose, this.RoundIdx);
            HitsOnChange();
        }

        public bool IsTutorial()
        {
            // IsSubclassOf is strict, so an object whose exact type is TutorialRoundBase would
            // return false.
            return GetType().IsSubclassOf(typeof(TutorialRoundBase));
        }

        public bool IsFirstBattle()
        {
            // Exact type match, so a subclass of FirstBattleRound does not count.
            return GetType() == typeof(FirstBattleRound);
        }

        protected virtual void UpdatePoints()
        {
            // Gives one point to whoever has more hits, and a tie gives none. Example: 4 player
            // hits against 2 adds one point to the player.
            if (Player.Hits < Opponent.Hits)
            {
                ++Opponent.Points;
            }
            else if (Player.Hits > Opponent.Hits)
            {
                ++Player.Points;
            }
        }

        protected virtual void OnTimeRunsOut()
        {
        }

        public virtual void StopRound()
        {
            if (RoundTimer != null)
            {
                RoundTimer.StopTimer();
            }
        }


        public virtual void StopGame()
        {
        }

        public virtual int GetPlayerPoints()
        {
            return Player.Points;
        }

        public virtual int GetOpponentPoints()
        {
            return Opponent.Points;
        }

        public virtual void StartRound()
        {
            if (RoundTimer != null)
            {
                RoundTimer.RunTimer();
            }
        }

        public virtual string GetName()
        {
            return EventData.Name;
        }

        public virtual string GetDescription()
        {
            return EventData.Description;
        }

        public S.EloRatingGameResult GetResultCode()
        {
            // Decided by points, not hits. Equal points, including 0 to 0, give Draw.
            if (Player.Points > Opponent.Points)
            {
                return S.EloRatingGameResult.Win;
            }

            if (Player.Points < Opponent.Points)
            {
                return S.EloRatingGameResult.Lose;
            }

            return S.EloRatingGameResult.Draw;
        }

        public S.EloRatingGameResult LastRoundResult
        {
            // Reads the log at the current RoundIdx. Before EndRound that is the round just
            // played, and after EndRound it is the next index.
            get { return Log.GetResult(RoundIdx); }
        }

        public BattleActionsLog GetLog()
        {
            return Log;
        }

        public int LogCount()
        {
            return Log.GetCount();
        }

        public void EndRound()
        {
            // Advancing the index also changes which log entry LastRoundResult reads.
            RoundIdx++;
            OnUpdated();
        }

        protected virtual void FinishRound()
        {
            // Both sportsmen are notified before OnRoundFinished reaches listeners.
            Player.OnRoundFinished();
            Opponent.OnRoundFinished();
            OnRoundFinished();
        }

        public virtual void Dispose()
        {
            if (RoundTimer != null)
            {
                RoundTimer.Dispose();
            }
        }

        public void DbgFinishBattle(S.EloRatingGameResult result)
        {
            // Win or Lose records one hit for that side, which may already finish the round
            // through HitsOnChange, then forces that side's points to MaxPoints. Any other value
            // only finishes the round with the scores as they are. Null actions go into the log.
            switch (result)
            {
                case S.EloRatingGameResult.Win:
                    AddPlayerHit(null);
                    Player.Points = MaxPoints;
                    break;

                case S.EloRatingGameResult.Lose:
                    AddOpponentHit(null);
                    Opponent.Points = MaxPoints;
                    break;
            }
            FinishRound();
        }

        public void EquipCards()
        {
            // An empty PlrCustomization on the current level means the player fights with the
            // cards equipped from inventory.
            if (String.IsNullOrEmpty(_gameBbMediator.CurrentLevel.Def.PlrCustomization))
            {
                // take from inventory
                Player.EquipItemCards(SharedLogicCore.Context.ItemCardModule.EquippedCards);
            }
            else
            {
                // The preset gives one card per slot (head, body, legs, banner, weapon), each with
                // quantity 1.
                var plrPreset = SharedLogicCore.Defs.ItemCardPresetsById[_gameBbMediator.CurrentLevel.Def.PlrCustomization];
                var cards = new List<S.ItemCardState>();
                cards.Add(new S.ItemCardState{Id = plrPreset.HeadCardId, Quantity = 1});
                cards.Add(new S.ItemCardState{Id = plrPreset.BodyCardId, Quantity = 1});
                cards.Add(new S.ItemCardState{Id = plrPreset.LegsCardId, Quantity = 1});
                cards.Add(new S.ItemCardState{Id = plrPreset.BannerCardId, Quantity = 1});
                cards.Add(new S.ItemCardState{Id = plrPreset.WeaponCardId, Quantity = 1});
                Player.EquipItemCards(cards);
            }


            // The opponent always fights with a preset, looked up by the level's OppCustomization.
            var oppPreset = SharedLogicCore.Defs.ItemCardPresetsById[_gameBbMediator.CurrentLevel.Def.OppCustomization];
            var oppCards = new List<S.ItemCardState>();
            oppCards.Add(new S.ItemCardState{Id = oppPreset.HeadCardId, Quantity = 1});
            oppCards.Add(new S.ItemCardState{Id = oppPreset.BodyCardId, Quantity = 1});
            oppCards.Add(new S.ItemCardState{Id = oppPreset.LegsCardId, Quantity = 1});
            oppCards.Add(new S.ItemCardState{Id = oppPreset.BannerCardId, Quantity = 1});
            oppCards.Add(new S.ItemCardState{Id = oppPreset.WeaponCardId, Quantity = 1});
            Opponent.EquipItemCards(oppCards);
        }
    }
}
