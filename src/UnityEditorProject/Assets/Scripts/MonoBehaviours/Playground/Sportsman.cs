/*
 * Abstract base for a fencer in a battle. It holds score counters that raise change events, the
 * opponent, the action lists, focus, minigame detectors, and the start position with its movement
 * limits. The expected order is SafeStart (inject, view model, opponent, body), then Init
 * (repertoire and opened actions), then PrepareForBattle (focus, detectors, style actions,
 * position, limits). After that come PrepareForNewRound and RoundStarted for each round, and
 * BattleEnd to dispose the battle objects. Subclasses supply the slot actions, item cards,
 * repertoire and opened actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogicClient;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public abstract class Sportsman : InitableMonoBehaviour
    {
        /// <summary>
        /// These events start with empty handlers, so raising them is safe with no subscribers.
        /// CardEffectsChanged does not, which is why it is null-checked.
        /// </summary>
        public event Action OnInit = () => { };

        public event Action OnHitsChanged = () => { };

        public event Action OnBlocksChanged = () => { };

        public event Action<int, int> OnPointsChanged = (oldVal, newVal) => { };

        public event Action OnChangeCharacter = () => { };

        public event Action OnPrepareForBattle = () => { };

        public event Action OnRoundBegin = () => { };

        public event Action OnCleanUpAfterBattle = () => { };

        public event Action OnPositionSetted = () => { };

        public List<BattleAction> AllActions { get; private set; } = new List<BattleAction>();

        public HashSet<S.BattleActionType> OpenedActionsTypes { get; private set; } = new HashSet<S.BattleActionType>();

        [Dependency]
        protected DefinitionsComponent _actionDefs;

        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        protected GameBBMediator _gameMediator;

        [SerializeField]
        private bool _isMainPlayer;

        private int _points;

        private int _hits;

        private int _blocks;

        private Sportsman _opponent;

        /// <summary>
        /// The list is created in PrepareForBattle, and BattleEnd reads it, so BattleEnd must
        /// follow PrepareForBattle.
        /// </summary>
        public List<BaseMinigameDetector> MinigameDetectors;

        private ArenaStartPosController _startPosController;
        public Dictionary<S.BattleActionType, BattleAction> AllActionsByType { get; private set; } = new Dictionary<S.BattleActionType, BattleAction>();

        public SportsmanContext ViewModel { get; private set; }

        public StyleDef BattleStyleGroupDef { get; private set; }

        /// <summary>
        /// The x limit lies 3 units behind this sportsman's start position, on the side away from
        /// the opponent. It is set in SetMoveRestriction.
        /// </summary>
        public float XMoveRestriction { get; private set; }

        public SportsmanFocus SportsmanFocus { get; private set; }
        public PlayerAttack SportsmanAttack { get; private set; }

        public event Action CardEffectsChanged;

        public float SideStepCooldown { get; private set; }

        private S.PlayerChar _gender = S.PlayerChar.Male;

        public virtual S.PlayerChar GetGender() => _gender;

        public virtual void SetGender(S.PlayerChar gender)
        {
            _gender = gender;
            OnChangeCharacter();
        }

        /// <summary>
        /// Reads and writes go through ViewModel, so they are valid only after SafeStart has
        /// created it.
        /// </summary>
        public bool IsFocusOn
        {
            get { return ViewModel.Focus.IsEnabled; }
            set { ViewModel.Focus.IsEnabled = value; }
        }

        protected List<S.BattleActionState> OpenedActionStates = new List<S.BattleActionState>();

        public List<BattleAction> OpenedActions = new List<BattleAction>();

        public List<BattleAction> BattleActions = new List<BattleAction>();

        public virtual void UpdateOpenedActions()
        {

        }

        /// <summary>
        /// Opened actions come first. Then a default, inactive action is added for each def type
        /// missing from OpenedActionsTypes, and finally everything is indexed by type. For example,
        /// opened [Lunge] with types {Lunge} and defs Lunge and Parry gives [Lunge (opened), Parry
        /// (default)]. If an opened action's type is missing from the set, a default action of that
        /// type is added as well. The later entry then replaces it in AllActionsByType.
        /// </summary>
        public void UpdateAllActions()
        {
            AllActionsByType.Clear();
            AllActions.Clear();
            AllActions.AddRange(OpenedActions);
            for (int i = 0; i < _sharedLogicCore.Defs.ActionDefs.Count; i++)
            {
                if (OpenedActionsTypes.Contains(_sharedLogicCore.Defs.ActionDefs[i].Type) == false)
                {
                    AllActions.Add(MakeDefaultAction(_sharedLogicCore.Defs.ActionDefs[i].Type));
                }
            }

            for (int i = 0; i < AllActions.Count; i++)
            {
                AllActionsByType[AllActions[i].Type] = AllActions[i];
            }
        }

        public virtual void MakeActionActive(S.BattleActionType battleActionType)
        {
        }

        #region Properties
        public bool IsMainPlayer
        {
            get { return _isMainPlayer; }
            set { _isMainPlayer = value; }
        }

        public bool IsTrailEnabled => IsMainPlayer;

        public int Hits
        {
            get { return _hits; }
            set
            {
                _hits = value;
                OnHitsChanged();
            }
        }

        public int TotalBattleHits { get; set; }

        public int Blocks
        {
            get { return _blocks; }
            set
            {
                _blocks = value;
                OnBlocksChanged();
            }
        }

        /// <summary>
        /// The setter needs ViewModel to exist. It raises the event even when the value does not
        /// change, so setting 3 over 3 reports (3, 3).
        /// </summary>
        public int Points
        {
            get { return _points; }
            set
            {
                int oldVal = _points;
                _points = value;

                ViewModel.Points = _points;
                OnPointsChanged(oldVal, _points);
            }
        }

        public float DistanceToOpponent
        {
            get
            {
                // When the opponent's aligner ignores movement restrictions, the distance is
                // reported as float.MaxValue instead of the real one.
                if (_opponent.BodyConstructor.AnimatorAligner != null
                    && _opponent.BodyConstructor.AnimatorAligner.IgnoreMovementRestrictions)
                {
                    return float.MaxValue;
                }

                return Vector3.Distance(_opponent.transform.position, transform.position);
            }
        }

        public List<S.ItemCardState> ItemCards { get; protected set; }

        public CardsEffectsContainer CardEffectsContainer { get; protected set; }

        public Sportsman Opponent
        {
            get { return _opponent; }
        }
        #endregion

        public void CleanUpAfterBattle()
        {
            OnCleanUpAfterBattle();
        }

        protected override void SafeStart()
        {
            base.SafeStart();
            ContainerHolder.Container.BuildUp(this);

            ViewModel = new SportsmanContext();
            BodyConstructor = GetComponent<SportsmanConstructor>();
            // The opponent is the first other Sportsman in the scene. First throws if there is
            // none, and with more than two the pick depends on the search order.
            _opponent = FindObjectsOfType<Sportsman>().First(obj => obj != this);
            BodyConstructor.Construct();
        }

        public override void SafeUpdate()
        {
            base.SafeUpdate();

            // Focus is created in PrepareForBattle, so that must have run before the fight starts.
            if (_gameMediator.IsInFight)
            {
                SportsmanFocus.Tick();
            }
        }

        public virtual void Init()
        {
            // The repertoire is set up before the opened actions are updated, and OnInit is raised
            // only after both.
            SetupRepertuar();
            UpdateOpenedActions();
            OnInit();
        }

        protected virtual void SetupRepertuar()
        {
        }

        protected BattleAction MakeDefaultAction(S.BattleActionType type, bool isActivated = false)
        {
            var state = new S.BattleActionState
            {
                Type = type,
                IsActivated = isActivated
            };

            return new BattleAction(this, state, _sharedLogicCore);
        }

        protected virtual bool IsActionValidForRepertuar(BattleActionDef def)
        {
            return true;
        }

        public void PrepareForNewRound()
        {
            // Hits are reset every round, while TotalBattleHits is reset only in BattleEnd.
            Hits = 0;
            ResetPosition();

            OnRoundBegin();
        }

        public virtual void OnRoundFinished()
        {
        }

        public virtual void BattleEnd()
        {
            TotalBattleHits = 0;

            if (MinigameDetectors.Count != 0)
            {
                MinigameDetectors.ForEach(x => x.Dispose());
            }

            SportsmanFocus.Dispose();
        }

        public virtual void PrepareForBattle()
        {
            // Focus must exist before its start value is set. The start position controller must
            // be resolved before ResetPosition and SetMoveRestriction, which both read it.
            SportsmanAttack = GetComponent<PlayerAttack>();
            SportsmanFocus = new SportsmanFocus(this);

            MinigameDetectors = new List<BaseMinigameDetector>
            {
                new DefeatHitMinigameDetector(gameObject),
                new OpponentBlockMinigameDetector(gameObject)
            };

            if (SportsmanFocus.IsAvailable)
            {
                SportsmanFocus.SetFocusValue(_sharedLogicCore.ConstantSettings.BaseStartConcentration);
            }

            // This replaces BattleActions with the three activated actions of the current style.
            OverrideStyle(_sharedLogicCore.Context.StyleModule.CurrentStyleId);

            _startPosController = ContainerHolder.Container.Resolve<ArenaStartPosController>();
            ResetPosition();
            SetMoveRestriction();
        }

        public void OverrideBattleActions(IEnumerable<BattleAction> actions)
        {
            BattleActions.Clear();

            foreach (BattleAction action in actions)
            {
                BattleActions.Add(action);
            }
        }

        public void OverrideBattleActions(StyleDef currentStyle)
        {
            BattleActions.Clear();
            // The order is Attack, Fient, Defend, each built as an activated default action.
            BattleActions.Add(MakeDefaultAction(currentStyle.Attack, true));
            BattleActions.Add(MakeDefaultAction(currentStyle.Fient, true));
            BattleActions.Add(MakeDefaultAction(currentStyle.Defend, true));
        }

        public void OverrideStyle(string styleId)
        {
            // styleId must match a style def, because the result is dereferenced at once in
            // OverrideBattleActions.
            BattleStyleGroupDef = _sharedLogicCore.Defs.Styles.Find(x => x.Id == styleId);
            OverrideBattleActions(BattleStyleGroupDef);
        }

        public void PlayPrepareIdle()
        {
            OnPrepareForBattle();
        }

        public bool IsRayWillHitMe(Vector3 from, Vector3 to, float weaponLengthMultiplier)
        {
            // The ray runs from `from` toward `to` and reaches the distance scaled by the
            // multiplier. Example: points 2 units apart with multiplier 1.5 give a 3-unit test.
            // Each hit box is tested on its own, and the first hit returns true.
            Ray r = new Ray(from, (to - from).normalized);
            float distance = Vector3.Distance(from, to) * weaponLengthMultiplier;
            for (int i = 0; i < BodyConstructor.HitBoxes.Length; ++i)
            {
                RaycastHit hit;
                bool isRayHitMe = BodyConstructor.HitBoxes[i].Raycast(r, out hit, distance);
                if (isRayHitMe)
                {
                    return true;
                }
            }

            return false;
        }


        public virtual void RoundStarted()
        {
            // The cooldown is computed once per round from the card effects at round start.
            SideStepCooldown = this.GetSideStepCooldown(_sharedLogicCore);
        }

        public void ResetPosition()
        {
            // This needs PrepareForBattle to have resolved the start position controller.
            // Otherwise the null return makes the next line throw.
            Transform initTransform = GetInitialPosition();
            transform.position = initTransform.position;
            transform.rotation = initTransform.rotation;
            OnPositionSetted();
        }

        private void SetMoveRestriction()
        {
            if (_startPosController == null)
            {
                Debug.LogError("StartPos controller is null");
                return;
            }

            Dictionary<ArenaStartPosSportsman, ArenaStartPos> poses = _startPosController.GetActiveStartPoses();

            // Both the Player and Opponent keys must be present in the active start poses, or the
            // indexer throws.
            Transform thisTransform = _isMainPlayer ? poses[ArenaStartPosSportsman.Player].Transform : poses[ArenaStartPosSportsman.Opponent].Transform;
            Transform otherTransform = _isMainPlayer ? poses[ArenaStartPosSportsman.Opponent].Transform : poses[ArenaStartPosSportsman.Player].Transform;
            // Example: this start at x=-5 and the other at x=5 gives toRight true, this limit -8
            // and the other limit 8. Each limit sits 3 units beyond its own start, away from the
            // other sportsman.
            bool toRight = otherTransform.position.x > thisTransform.position.x;
            XMoveRestriction = toRight ? thisTransform.position.x - 3 : thisTransform.position.x + 3;
            float otherRestriction = !toRight ? otherTransform.position.x - 3 : otherTransform.position.x + 3;
            BodyConstructor.AnimatorAligner.SetMoveRestriction(XMoveRestriction, otherRestriction, toRight);
        }

        private Transform GetInitialPosition()
        {
            if (_startPosController == null)
            {
                Debug.LogError("StartPos controller is null");
                return null;
            }

            if (_isMainPlayer)
            {
                return _startPosController.GetPlayerStartPos();
            }
            
            return _startPosController.GetOpponentStartPos();
        }

        public BattleAction CreateDebugTrainingAction()
        {
            // Takes the first def after Shuffle. This throws if there are no action defs.
            S.BattleActionType actionType = _actionDefs.ActionDefs.Shuffle().First().Type;
            return MakeDefaultAction(actionType);
        }

        /// <summary>
        /// An action2 of 0 means no second type, so only action1 is checked. Otherwise a match on
        /// either type counts. Only OpenedActionStates is searched.
        /// </summary>
        public bool IsBattleAction(S.BattleActionType action1, S.BattleActionType action2 = 0)
        {
            return action2 != 0 ? OpenedActionStates.Exists(x => x.Type == action1 || x.Type == action2)
                : OpenedActionStates.Exists(x => x.Type == action1);
        }

        public BattleAction FindAction(S.BattleActionType actionType)
        {
            // A type with no entry leaves the default value, so callers must handle a missing
            // action.
            BattleAction action;
            AllActionsByType.TryGetValue(actionType, out action);
            return action;
        }

        protected void OnCardEffectsUpdated()
        {
            // CardEffectsChanged has no initial handler, unlike the other events, so it is checked
            // before raising.
            if (CardEffectsChanged == null)
            {
                return;
            }

            CardEffectsChanged();
        }

        public abstract BattleAction GetSlotAction(S.BattleActionSlot slot);

        public abstract bool HasSlotAction(S.BattleActionSlot slot);

        public abstract void EquipItemCards(List<S.ItemCardState> cards);

        /// <summary>
        /// Assigned from the SportsmanConstructor component in SafeStart. It is used for hit boxes,
        /// construction and movement limits.
        /// </summary>
        public SportsmanConstructor BodyConstructor { get; protected set; }
    }
}
