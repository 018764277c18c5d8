/*
 * Gives the owner a chance to break the opponent's block. The constructor subscribes to OnPreBlock
 * on the opponent's PlayerAttack and reads once whether the current level allows breaks. Each time
 * the opponent is about to block, OnSportsmanBlocked rolls against BreakChance; on success it
 * forces the block off, marks the detector triggered and shows a HUD message.
 */
using PestelLib.SharedLogic;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    /// <summary>
    /// Детектор срабатывания миниигры в момент удара по заблокированной кости. Обрыв блока
    /// </summary>
    public class OpponentBlockMinigameDetector : BaseMinigameDetector
    {
        [Dependency] private GameBBMediator _gameMediator;
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private Gui _gui;

       /// <summary>
        /// Игрок, ожидающий сработки миниигры
        /// </summary>
        private readonly Sportsman _sportsman;

        /// <summary>
        /// Индикатор блокирующей атаки для игрока (препятствие). Оппонент использует атаки блокирования
        /// </summary>
        private readonly PlayerAttack _sportsmanOpponentBlock;

        /// <summary>
        /// Индикатор атаки для игрока (препятствие)
        /// </summary>
        private readonly PlayerAttack _sportsmanAttack;
        
        /// <summary>
        /// Доступность срабатывания
        /// </summary>
        private readonly bool _isBreakAvailiable;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner">владелец миниигры</param>
        public OpponentBlockMinigameDetector(GameObject owner)
            : base(owner)
        {
            // BuildUp must run before _gameMediator is read below.
            ContainerHolder.Container.BuildUp(this);
            _sportsman = Owner.GetComponent<Sportsman>();
            _sportsmanOpponentBlock = _sportsman.Opponent.GetComponent<PlayerAttack>();
            _sportsmanAttack = Owner.GetComponent<PlayerAttack>();
            _sportsmanOpponentBlock.OnPreBlock += OnSportsmanBlocked;
            // Read once at construction, so this detector does not pick up later level changes.
            _isBreakAvailiable = _gameMediator.CurrentLevel.Def.IsBreakAvailiable;
        }

        /// <summary>
        /// Шанс срабатывания миниигры
        /// </summary>
        public float BreakChance
        {
            get
            {
                // For example, BaseBreak 20, an owner attack term of 15 and an opponent protection
                // term of 10 give 25, which is then clamped to 0..MaxBreakChance. The owner's set
                // bonus is added to the subtracted protection term, and the opponent's set bonus
                // to the attack term.
                var protection = _sportsman.Opponent.CardEffectsContainer.Protection * _sharedLogicCore.ConstantSettings.BreakProtectionDebuffCoef;
                protection += CalculateSetBonus(_sportsman);
                var attack = _sportsman.CardEffectsContainer.Attack * _sharedLogicCore.ConstantSettings.BreakAttackBonusCoef;
                attack += CalculateSetBonus(_sportsman.Opponent);
                var chance = _sharedLogicCore.ConstantSettings.BaseBreak + attack - protection;
                Log(string.Format(
                    "Set bonuses {0}:{1}% {2}:{3}%",
                    _sportsman.GetType().Name,
                    CalculateSetBonus(_sportsman),
                    _sportsman.Opponent.GetType().Name,
                    CalculateSetBonus(_sportsman.Opponent)));
                return Mathf.Clamp(chance, 0, _sharedLogicCore.ConstantSettings.MaxBreakChance);
            }
        }

        /// <summary>
        /// Срабатывание брейка
        /// </summary>
        private bool IsBreak()
        {
            // The roll runs from just above 0 to 100, so a chance of 0 never breaks and a chance
            // equal to 100 always does.
            var rnd = UnityEngine.Random.Range(0.0000000001f, 100);
            if (rnd <= BreakChance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Деструктор
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Guarded so a partly built detector can still be disposed.
            if (_sportsmanOpponentBlock != null)
            {
                _sportsmanOpponentBlock.OnPreBlock -= OnSportsmanBlocked;
            }
        }

        /// <summary>
        /// Обработчик события блокировки атаки оппонента игроком
        /// </summary>
        private void OnSportsmanBlocked()
        {
            // The roll is made only when the level allows breaks.
            if (_isBreakAvailiable && IsBreak())
            {
                _sportsmanOpponentBlock.ForceRemoveBlock();
                WasTriggered = true;
                _gui.Get<HUDScreen>().ShowBattleMessage("BREAK");                
            }            
        }
    }
}
