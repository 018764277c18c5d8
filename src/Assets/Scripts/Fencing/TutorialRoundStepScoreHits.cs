/*
 * Tracks a scored bout toward a target number of player points, with the repeat count fixed at
 * one. A player hit below the target and any opponent hit set ContinueToNextRound and call
 * OnComplete directly, without counting a repeat. A player hit that reaches the target clears
 * ContinueToNextRound and counts the one repeat that completes the step.
 */
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
	public class TutorialRoundStepScoreHits : TutorialRoundStepBase
	{
		private readonly int _totalBattleHits;

		public TutorialRoundStepScoreHits(TutorialRoundBase owner, int totalBattleHits, S.BattleActionSlot[] allowedSlots, bool isMovementRestricted) :
			base(owner, 1, allowedSlots, isMovementRestricted)
		{
			_totalBattleHits = totalBattleHits;
		}

		public override void Activate()
		{
			base.Activate();

			// Scores are reset only when the step is not continuing an unfinished match.
			if (!ContinueToNextRound)
			{
				Player.TotalBattleHits = Player.Hits = Player.Points = 0;
				Opponent.TotalBattleHits = Opponent.Hits = Opponent.Points = 0;
			}

			// Switches the opponent to a fixed behaviour preset once it is one point short of the
			// target. For example, with a target of 3 and the opponent on 2, 2 >= 2 triggers the
			// switch.
			if (Opponent.Points >= _totalBattleHits - 1)
			{
				Opponent.SetBehaviourById("tutorial_battle_whipping_boy");
				Opponent.RestartBrain();
			}
		}

		public override void OnPlayerDealDamage(BattleAction action)
		{
			Player.Points++;
			if (Player.Points >= _totalBattleHits)
			{
				ContinueToNextRound = false;
				CurrentRepeats++;
			}
			else
			{
				ContinueToNextRound = true;
				OnComplete();
			}
		}

		public override void OnOpponentDealDamage(BattleAction action)
		{
			Opponent.Points++;
			ContinueToNextRound = true;
			OnComplete();
		}

		protected override void ProcessInitialInputRestrictions()
		{
			RestrictActions();
			RestrictMovement();
		}
	}
}
