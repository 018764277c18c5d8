/*
 * Decides whether the detector's owner dodges to the side when the opponent's attack touches them.
 * The constructor injects dependencies, subscribes to PlayerAttack events of both sides and to
 * battle lifecycle events, and fixes once which sportsman counts as attacker and which as
 * defender. On a touch, OnOpponentTouch rolls the evasion or second-chance odds, makes the owner
 * invulnerable and side-steps, and OnOpponentActionEnd later lifts the invulnerability. Counters
 * reset when a battle is prepared, and at battle end a quest command is sent if the dodge counter
 * reached two.
 */
using System;
using S;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    /// <summary>
    /// Детектор срабатывания миниигры в момент атаки. Миниигра: подлечь, уйти в сторону
    /// </summary>
    public class DefeatHitMinigameDetector : BaseMinigameDetector
    {
        /// <summary>
        /// Filled by BuildUp in the constructor; the "Player" and "Opponent" entries are resolved
        /// by those keys.
        /// </summary>
        [Dependency] private GameBBMediator _gameMediator;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency("Player")] private Player _player;
        [Dependency("Opponent")] private AISportsman _opponent;
        [Dependency] private Gui _gui;
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private PestelLib.Localization.LocalizationData _localizationData;
        [Dependency] private GameSessionData _sessionData;
        
        /// <summary>
        /// Атака игрока, ожидающего сработки миниигры 
        /// </summary>
        private readonly PlayerAttack _playerAttack;

        /// <summary>
        /// Игрок, ожидающий сработки миниигры
        /// </summary>
        private readonly Sportsman _sportsman;
        
        /// <summary>
        /// Изначально игрок-защитник участвующий в раунде 
        /// </summary>
        private Sportsman _defencer;
        
        /// <summary>
        /// Изначально игрок-атакующий участвующий в раунде
        /// </summary>
        private Sportsman _attacker;

        /// <summary>
        /// Атака игрока, который бьет
        /// </summary>
        private readonly PlayerAttack _opponentAttack;

        /// <summary>
        /// Счетчик использования миниигры за бой
        /// </summary>
        private int _usingCounter;
        
        /// <summary>
        /// On this level an owner without available focus can still dodge through the scripted rule
        /// in OnOpponentTouch.
        /// </summary>
        private const string FirstBossFightLevelId = "ladder1_group";
        
        /// <summary>
        /// Счетчик использования миниигры за бой
        /// </summary>
        private int _battleEvasionUsingCounter;
        
        /// <summary>
        /// Set by a scripted boss-level dodge and cleared at every round finish and battle
        /// preparation, which limits those dodges to one per round.
        /// </summary>
        private bool _roundEvasionUse;
        
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner">тот, кто наносит удар</param>
        public DefeatHitMinigameDetector(GameObject owner)
            : base(owner)
        {
            // BuildUp must come first because the subscriptions below use _gameMediator.
            ContainerHolder.Container.BuildUp(this);

            _sportsman = Owner.GetComponent<Sportsman>();
            _playerAttack = owner.GetComponent<PlayerAttack>();
            _playerAttack.OnSideStep += OnShowBattleMessage;
            // Events of the opponent's attack component drive the touch and action-end handlers.
            _opponentAttack = _sportsman.Opponent.GetComponent<PlayerAttack>();
            _opponentAttack.OnIntersectTarget += OnOpponentTouch;
            _opponentAttack.OnActionEnd += OnOpponentActionEnd;
            _gameMediator.OnBattlePrepare += GameMediatorOnOnBattlePrepare;
            _gameMediator.OnBattleEnd += OnBattlEnd;
            _gameMediator.OnRoundFinish += OnRoundFinish;
            // Roles are set only here, once per detector.
            UpdateRoles();
        }

        /// <summary>
        /// Шансы на успех ухода в сторону
        /// </summary>
        private float EvasionChance
        {
            get
            {
                // The attacker's card attack lowers the chance, and the defender's protection and
                // focus raise it. For example, BaseEvasion 30, a protection term of 10, a
                // concentration of 20 (NormalizedFocus 0.5 × 100 × coef 0.4) and an attack term of
                // 15 give 45. Each side's set bonus is added to its own term, and the result is
                // clamped to 0..100.
                var attack = _attacker.CardEffectsContainer.Attack * _sharedLogicCore.ConstantSettings.EvasionAttackDebuffCoef;
                attack += CalculateSetBonus(_attacker);
                var protection = _defencer.CardEffectsContainer.Protection * _sharedLogicCore.ConstantSettings.EvasionProtectionBonusCoef;
                protection += CalculateSetBonus(_defencer);
                var concentration = _defencer.SportsmanFocus.NormalizedFocus * 100 * _sharedLogicCore.ConstantSettings.EvasionConcentrationBonusCoef;
                var chance = _sharedLogicCore.ConstantSettings.BaseEvasion + protection + concentration - attack;
                // The log line computes both set bonuses a second time just for the message.
                Log(string.Format(
                        "Set bonuses {0}:{1}% {2}:{3}%",
                        _attacker.GetType().Name,
                        CalculateSetBonus(_attacker),
                        _defencer.GetType().Name,
                        CalculateSetBonus(_defencer)));
                return Mathf.Clamp(chance, 0, 100) ;
            }
        }

        /// <summary>
        /// Гарантированный успех или провал для уколов в обучении
        /// </summary>
        public bool TutorialResult { get; set; }

        private void OnRoundFinish()
        {
            // Allows one more scripted boss-level dodge in the next round.
            _roundEvasionUse = false;
        }

        private void GameMediatorOnOnBattlePrepare()
        {
            // Every per-battle counter and flag starts from zero for the new battle.
            _usingCounter = 0;
            _battleEvasionUsingCounter = 0;
            _roundEvasionUse = false;
        }

        /// <summary>
        /// Деструктор
        /// </summary>
        public override void Dispose()
        {
            // Each unsubscribe is guarded so a partly built detector can still be disposed.
            base.Dispose();
            if (_opponentAttack != null)
            {
                _opponentAttack.OnActionEnd -= OnOpponentActionEnd;
                _opponentAttack.OnIntersectTarget -= OnOpponentTouch;
            }
            if (_gameMediator != null)
            {
                _gameMediator.OnBattlePrepare -= GameMediatorOnOnBattlePrepare;
                _gameMediator.OnBattleEnd -= OnBattlEnd;
            }

            if (_playerAttack != null)
            {
                _playerAttack.OnSideStep -= OnShowBattleMessage;
            }
        }
        
        /// <summary>
        /// Получение суммарного бонуса для рассчета шанса на срабатывание миниигры от бонуса шлема и бонуса костюма
        /// </summary>
        /// <param name="attacker">атакующий в раунде</param>
        /// <param name="defencer">защитник в раунде</param>
        /// <returns>Множитель для рассчета вероятности</returns>
        private float CalculateSetBonus(Sportsman attacker, Sportsman defencer)
        {
            // Gives -SetBonus when the attacker is the Player and +SetBonus when the defender is,
            // but only while SetItemsIds is non-null; if both are Player, the second assignment
            // wins, and if neither is, the result is 0.
            float bonus = 0;
            CardsEffectsContainer effects = _sharedLogicCore.Context.ItemCardModule.CardEffects;
                
            if (attacker is Player && !ReferenceEquals(effects.SetItemsIds, null))
            {
                bonus = -_sharedLogicCore.ConstantSettings.SetBonus;
            }
            if (defencer is Player && !ReferenceEquals(effects.SetItemsIds, null))
            {
                bonus = _sharedLogicCore.ConstantSettings.SetBonus;
            }

            return bonus;
        }

        /// <summary>
        /// Проверка можно ли осуществить уход в сторону
        /// </summary>
        private bool IsEvasion()
        {
            // This session flag forces every evasion to succeed.
            if (_sessionData.AlwayesEvasions)
            {
                return true;
            }

            // Пофикс, чтобы не ломать туториал день 1
            if (_player.ViewModel.IsInFocusTutorial)
            {
                // During the focus tutorial the outcome comes from TutorialResult, set from
                // outside, and no roll is made.
                return TutorialResult;
            }
            
            // The roll runs from just above 0 to 100 and succeeds when it is at or below the
            // chance, so 0 never succeeds, 100 always does and 45 succeeds about 45% of the time.
            var rnd = UnityEngine.Random.Range(0.0000000001f, 100);
            if (rnd <= EvasionChance)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Шанс сработки второго шанса - продолжительность спец-действия attack будет сокращена
        /// </summary>
        /// <returns>можно ли сработать на второй шанс</returns>
        private bool IsSecondChance()
        {
            if (_sessionData.AlwaesSecondChance)
            {
                return true;
            }
            
            var rnd = UnityEngine.Random.Range(0.0000000001f, 100);
            // LegsBonusValue is used as a fraction: 0.25 means a roll at or below 25.
            return rnd <= _sharedLogicCore.ConstantSettings.LegsBonusValue * 100;
        }

        /// <summary>
        /// Обработчик события, что оппонент тронул цель
        /// </summary>
        private void OnOpponentTouch()
        {
            // Without the player's focus, no normal dodge happens; only the first boss level, with
            // an owner that is not the main player, reaches the scripted dodge.
            if (!_player.SportsmanFocus.IsAvailable)
            {
                if (_gameMediator.CurrentLevelId != FirstBossFightLevelId)
                {
                    return;
                }
                
                if (_gameMediator.CurrentLevelId == FirstBossFightLevelId && !_sportsman.IsMainPlayer)
                {
                    // Allows at most three scripted dodges per battle and one per round.
                    if (_battleEvasionUsingCounter < 3  && !_roundEvasionUse)
                    {
                        // The int overload of Random.Range returns 0..99, so the condition at or
                        // below 50 matches 51 of 100 values, about 51%.
                        if (UnityEngine.Random.Range(0, 100) <= 50)
                        {
                            _playerAttack.IsInvulnerable = true;
                            WasTriggered = true;
                            // Follows the same invulnerable-then-side-step sequence as the normal
                            // dodge below, with true passed to SideStep.
                            _playerAttack.SideStep(true);
                            _roundEvasionUse = true;
                            _battleEvasionUsingCounter++;
                        }
                        return;

                    }

                    if (_battleEvasionUsingCounter > 3)
                    {
                        return;
                    }
                }
                return;
            }
            
            // A normal dodge is considered only when the owner is not blocking, or when the
            // opponent's current action is a Feint.
            if (!_playerAttack.IsInBlock || _opponentAttack.CurrentAction.Type == BattleActionType.Feint)
            {
                var canSideStep = _playerAttack.IsSideStep();
                bool secondChance = false;
                if (canSideStep)
                {
                    // Срабатывает, только если атакующий совершил действие Legs
                    secondChance = _defencer.CardEffectsContainer.SchoolBonuses.Legs && IsSecondChance();
                }
                
                // When IsSideStep is true, only the Legs second chance can trigger; when it is
                // false, the evasion roll decides. Short-circuiting means IsEvasion is rolled only
                // in the second case.
                if ((!canSideStep && IsEvasion()) || (canSideStep && secondChance))
                {
                    _playerAttack.IsInvulnerable = true;
                    WasTriggered = true;
                    _playerAttack.SideStep(secondChance);
                    // The counter stops at 2, the exact value OnBattlEnd checks for.
                    if (_usingCounter < 2)
                    {
                        _usingCounter++;
                    }
                }

                // Обработка бонуса оружия
                if (_sportsman.Opponent.CardEffectsContainer.SchoolBonuses.Weapon)
                {
                    // Runs on every touch that passes the check above, dodge or not: the
                    // opponent's weapon bonus halts the owner's focus replenishment.
                    _sportsman.SportsmanFocus.StopingFocusReplenishment();
                }
            }
        }

        /// <summary>
        /// Обработчик события снятия иммортальности после прохождения миниигры
        /// </summary>
        private void OnOpponentActionEnd()
        {
            // Clears invulnerability only when this detector has triggered and the flag is still
            // set.
            if (WasTriggered && _playerAttack.IsInvulnerable)
            {
                _playerAttack.IsInvulnerable = false;
            }
        }
        
        private void OnShowBattleMessage(bool startCooldown)
        {
            // Without a HUD screen nothing is shown; the flag chooses the "second_chance" text
            // when true and "miss" when false.
            var scr = _gui.Get<HUDScreen>();
            if (scr != null)
            {
                var locId = startCooldown ? "second_chance" : "miss";
                var missText = _localizationData.Get(locId);
                scr.ShowBattleMessage(missText);
            }
        }

        /// <summary>
        /// Обработчик события окончания боя. Заносим в квесты количество использований за бой
        /// </summary>
        private void OnBattlEnd()
        {
            // The quest command is sent only when exactly two dodges were counted in the battle.
            if (_usingCounter == 2)
            {
                _commandProcessor.ExecuteCommand(new CommandCompleteQuestUseFocus { CounterOfUseFocus = _usingCounter });
            }
        }
        
        /// <summary>
        /// Обновление ролей спортсменов в зависимости от того, является ли владелец главным игроком 
        /// </summary>
        private void UpdateRoles()
        {
            // With the main player as owner, the player defends and the opponent attacks;
            // otherwise the roles swap. EvasionChance reads these roles.
            if (_sportsman.IsMainPlayer)
            {
                _defencer = _player;
                _attacker = _opponent;
            }
            else
            {
                _defencer = _opponent;
                _attacker = _player;
            }
        }
    }
}
