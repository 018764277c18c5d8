/*
 * Sabre input screen: its attack button shows the sabre attack for whichever fencer is attacking.
 * It refreshes that on enable and follows the round logic's attacker changes. It subscribes when a
 * round starts and unsubscribes when the round finishes or the screen is disabled.
 */
using UnityDI;


namespace Fencing
{
	public class BattleInputSabreScreen : BattleInputBaseScreen
	{
		[Dependency] private GameBBMediator _gameMediator;
		[Dependency("Player")]
		private Player _player;

		protected override void OnEnable()
		{
			ContainerHolder.Container.BuildUp(this);

			UpdateInput();

			// RoundLogic is cast to SabreRound here and in the handlers, so this screen only works
			// with a sabre round.
			var roundLogic = (SabreRound)_gameMediator.RoundLogic;
			_gameMediator.OnRoundStarted += SubscribeOnAttackChanged;
			_gameMediator.OnRoundFinish += UnsubscribeOnAttackChanged;

			// The view model created in the base Awake is also bound to the serialized root
			// context.
			RootContext.SetContext(_viewModel);
		}

		private void SubscribeOnAttackChanged()
		{
			((SabreRound)_gameMediator.RoundLogic).OnAttackerChanged += ProcessAttackerChange;
		}

		private void UnsubscribeOnAttackChanged()
		{
			((SabreRound)_gameMediator.RoundLogic).OnAttackerChanged -= ProcessAttackerChange;
		}

		private void OnDisable()
		{
			var roundLogic = _gameMediator.RoundLogic;
			if (roundLogic != null)
				((SabreRound)roundLogic).OnAttackerChanged -= ProcessAttackerChange;

			if (_gameMediator != null)
			{
				_gameMediator.OnRoundFinish -= UnsubscribeOnAttackChanged;
				_gameMediator.OnRoundStarted -= SubscribeOnAttackChanged;
			}
		}

		public override void UpdateInput()
		{
			base.UpdateInput();
			ProcessAttackerChange(((SabreRound)_gameMediator.RoundLogic).Attacker);
		}

		private void ProcessAttackerChange(Sportsman attacker)
		{
			// When the player attacks, the button shows SabreAttack_Your; otherwise it shows
			// SabreAttack_Alien.
			if (attacker == _player)
			{
				SetActiveButton(S.BattleActionType.SabreAttack_Your);
			}
			else
			{
				SetActiveButton(S.BattleActionType.SabreAttack_Alien);
			}
		}

		private void SetActiveButton(S.BattleActionType actionType)
		{
			var action = Player.FindAction(actionType);
			_viewModel.AttackAction = action.ViewModel;
		}

		public void ClickAction(int actionIndex)
		{
			SelectAction(actionIndex);
		}

		public void ClickLeft(bool press)
		{
			SelectBackward(press);
		}

		public void ClickRight(bool press)
		{
			SelectForward(press);
		}
	}
}
