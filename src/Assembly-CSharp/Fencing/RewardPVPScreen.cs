using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FacebookIntegration;
using Fencing;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.TaskQueueLib;
using PestelLib.UI;
using S;
using UI.Sources;
using UiData;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fencing {
	public class RewardPVPScreen : MonoBehaviour , IInitableScreen {

		#region DI

		[Dependency]
		private EventSystem _eventSystem;

		[Dependency]
		private Gui _gui;

		[Dependency]
		private GameBBMediator _gameBbMediator;

		[Dependency]
		private Animator _animator;

		[Dependency]
		private SharedLogicCore _sharedLogicCore;

		[Dependency]
		private Definitions _definitions;

		[Dependency]
		private QuestStateStorage _questStateStorage;

		[Dependency]
		private FacebookLogin _facebookLogin;

		[Dependency]
		private LocalizationData _localizationData;

		[Dependency("Player")]
		private Player _player;

		[Dependency("Opponent")]
		private AISportsman _opponent;

		[Dependency]
		private CommandProcessor _commandProcessor;

		[Dependency]
		private QuestEventsProcessor _questEventProcessor;

		#endregion

		public RewardPVPContext ViewModel { get; private set; }

		private void Awake() {
			ViewModel = new RewardPVPContext(this);
			GetComponent<UIRootContext>().SetContext(ViewModel);
			ContainerHolder.Container.BuildUp(this);
			enabled = false;
		}

		#region IScreen contract

		public void Init() {
			GamePauseScreen gamePauseScreen = _gui.Get<GamePauseScreen>();
			if (gamePauseScreen != null) {
				gamePauseScreen.Resume();
			}

			enabled = true;
			_eventSystem.enabled = true;

			_commandProcessor.ExecuteCommand(new CommandPvpProcessResults() {Result = _gameBbMediator.RoundLogic.GetResultCode(), CurrentLevel = _gameBbMediator.CurrentLevelId,
				PlayerHits = _player.TotalBattleHits, PlayerPoints = _player.Points,
				OpponentPoints = _opponent.Points, OpponentHits = _opponent.TotalBattleHits, DefendActionUsed = _questEventProcessor.DefendActionUsed, Blocks = _player.Blocks});

			StartCoroutine(DoInit());

			_roundLogic = _gameBbMediator.RoundLogic;
			var res = _roundLogic.GetResultCode();
			ViewModel.Win = (res == EloRatingGameResult.Win);
			Prepare();

			int winMaterialInd;
			if (res == EloRatingGameResult.Win) {
				ViewModel.WinOrLose = "result_victory";
				winMaterialInd = 0;
			} else if (res == EloRatingGameResult.Lose) {
				ViewModel.WinOrLose = "result_defeat";
				winMaterialInd = 1;
			} else {
				ViewModel.WinOrLose = "result_draw";
				winMaterialInd = 2;
			}

			foreach (var img in _staticImages) {
				img.material = _staticMaterials[winMaterialInd];
			}

			foreach (var img in _animatedImages) {
				img.material = _animatedMaterials[winMaterialInd];
			}
		}


		private IEnumerator DoInit() {
			ViewModel.Quests.Clear();
			_quests.Clear();
		
			var emptyRevenueDef = new RevenueDef();
			var emptyRevenueModel = new RevenueModel(emptyRevenueDef);
			ViewModel.Revenue = emptyRevenueModel.ViewModel;

			var states = _questStateStorage.QuestState;
			foreach (var state in states) {
				_definitions.QuestsById.TryGetValue(state.Id, out var questDef);
				var questModel = new QuestModel(state, questDef);
				_quests.Add(questModel);
				ViewModel.Quests.Add(questModel.ViewModel);
			}

			yield return new WaitForSeconds(0.5f);
			
			var revenue = _sharedLogicCore.Context.CampaignModule.GetRevenue(_gameBbMediator.RoundLogic.GetResultCode(),
					_gameBbMediator.CurrentLevelId);
			var revenueModel = new RevenueModel(revenue);
			ViewModel.Revenue = revenueModel.ViewModel;
			ViewModel.RewardExp = revenue.Exp;

			yield return new WaitForSeconds(1f);

			if (_gameBbMediator.RoundLogic.GetResultCode() == EloRatingGameResult.Win) {
			}
		}

		private IEnumerator SetButtonsVisible() {
			yield return new WaitForSeconds(1f);

			ViewModel.ButtonsIsVisible = true;
		}

		public void OnSidePartsAppearedByAnim() {
		}

		private void Prepare() {
			var tier = _sharedLogicCore.Context.CampaignModule.GetCurrentTierDef().Tier;
			_currentTierDef = _definitions.LevelTiers.First(x => x.Tier == tier);

			var states = _sharedLogicCore.Context.Queries.PvpQuestStates;

			for (int ind = 0; ind < _quests.Count && ind < states.Count; ++ind) {
				var prevState = _quests[ind].State;
				var state = states[ind];

				if(state.Id != prevState.Id) {
					prevState.Completed = _definitions.QuestsById[prevState.Id].Amount;
					_quests[ind].State = prevState;
				} else
					_quests[ind].State = states[ind];
			}
		}

		private IEnumerator QuestTimerPerSecond() {
			while (true) {
				for (int i = 0; i < _quests.Count; i++)
					_quests[i].Update();

				yield return new WaitForSeconds(1);
			}
		}

		public void OnExpInfoAppearedByAnim() {
			StartCoroutine(SetButtonsVisible());
		}

		#endregion

		#region bindings

		[BindableMethod]
		public void Continue() {
			_gui.Hide(gameObject);
			_gameBbMediator.CleanUpAndExitFromBattle();
		}

		[BindableMethod]
		public void Restart() {
			if (_gameBbMediator.RestartLevel()) {
				_gui.Hide(gameObject);
				_gui.Hide<PlayerStatsScreen>();
			}
		}

		[BindableMethod]
		public void ShareOnFB() {
			if(!_facebookLogin.isActiveAndEnabled)
				return;

			_facebookLogin.Share(_localizationData.Get("share_win_pvp_cap"),
				string.Format(_localizationData.Get("share_win_pvp_desc"), _opponent.ViewModel.Name, _roundLogic.GetPlayerPoints(), _roundLogic.GetOpponentPoints()),
				_localizationData.Get("share_win_pvp_img"));
		}

		#endregion

		#region IScreen contract

		public void OnScreenEvent(ScreenEvent evt) {
			switch (evt) {
				case ScreenEvent.Show:
					_questTimerCoroutine = StartCoroutine(QuestTimerPerSecond());
					break;
				case ScreenEvent.Hide:
					if (_questTimerCoroutine != null)
						StopCoroutine(_questTimerCoroutine);
					_questTimerCoroutine = null;
					break;
			}
		}
		#endregion

		#region Static resources

		[SerializeField] private Image[] _animatedImages;
		[SerializeField] private Image[] _staticImages;

		[SerializeField] private Material[] _animatedMaterials;
		[SerializeField] private Material[] _staticMaterials;

		[SerializeField] private Animation _bonusAnimation;

		#endregion

		private RoundLogicBase _roundLogic;
		private CampaignTierDef _currentTierDef;
		private List<QuestModel> _quests = new List<QuestModel>();
		private Coroutine _questTimerCoroutine;
	}
}
