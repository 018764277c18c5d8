namespace Fencing
{
    // Sabre rules (right of way): only the sportsman who holds the attack can score.
    public class MovesInteractionRulesSaber : MovesInteractionRulesBase
    {
        public override HitResult ProcessHit(S.BattleActionType attackType, PlayerAttack attacker, PlayerAttack defender)
        {
            if (attacker.CurSabreState == PlayerAttack.SabreState.DEFENDING)
            {
                return HitResult.MISS;
            }

            return ProcessDefence(defender);
        }
    }
}
