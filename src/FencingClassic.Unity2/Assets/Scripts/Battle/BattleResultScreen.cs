// The campaign battle's result screen: reports the result to the shared logic, shows victory/defeat and the reward, then leaves or restarts the battle.
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing.UI.Screens.BattleResultScreen
{
    public class BattleResultScreen : MonoBehaviour, IInitableScreen
    {
        [Dependency] private Gui _gui;
        [Dependency] private GameBBMediator _gameBbMediator;
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency("Player")] private Player _player;
        [Dependency("Opponent")] private AISportsman _opponent;

        public S.EloRatingGameResult Result { get; private set; }
        public bool IsWin { get; private set; }
        public string WinOrLose { get; private set; }
        public int PlayerPoints { get; private set; }
        public int OpponentPoints { get; private set; }
        public int RewardExp { get; private set; }

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void Init()
        {
            RoundLogicBase roundLogic = _gameBbMediator.RoundLogic;
            Result = roundLogic.GetResultCode();
            IsWin = Result == S.EloRatingGameResult.Win;
            WinOrLose = IsWin ? "result_victory" : Result == S.EloRatingGameResult.Lose ? "result_defeat" : "result_draw";
            PlayerPoints = roundLogic.GetPlayerPoints();
            OpponentPoints = roundLogic.GetOpponentPoints();

            var revenue = _sharedLogicCore.Context.CampaignModule.GetRevenue(Result, _gameBbMediator.CurrentLevelId);
            RewardExp = revenue != null ? revenue.Exp : 0;

            _commandProcessor.ExecuteCommand(new S.CommandPvpProcessResults
            {
                Result = Result,
                CurrentLevel = _gameBbMediator.CurrentLevelId,
                PlayerHits = _player.TotalBattleHits,
                PlayerPoints = _player.Points,
                OpponentHits = _opponent.TotalBattleHits,
                OpponentPoints = _opponent.Points,
                Blocks = _player.Blocks
            });
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
        }

        [BindableMethod]
        public void Continue()
        {
            _gui.Hide(gameObject);
            _gameBbMediator.CleanUpAndExitFromBattle();
        }

        [BindableMethod]
        public void Restart()
        {
            if (_gameBbMediator.RestartLevel())
            {
                _gui.Hide(gameObject);
            }
        }
    }
}
