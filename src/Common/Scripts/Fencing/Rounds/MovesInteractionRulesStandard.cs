namespace Fencing
{
    // Foil/epee rules: any attack that is neither parried nor dodged scores.
    public class MovesInteractionRulesStandard : MovesInteractionRulesBase
    {
        public override HitResult ProcessHit(S.BattleActionType attackType, PlayerAttack attacker, PlayerAttack defender)
        {
            return ProcessDefence(defender);
        }
    }
}
