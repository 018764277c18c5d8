namespace Fencing
{
    // Decides what an attack that reached the opponent does (hit, blocked, dodged, missed).
    public abstract class MovesInteractionRulesBase
    {
        public abstract HitResult ProcessHit(S.BattleActionType attackType, PlayerAttack attacker, PlayerAttack defender);

        // An invulnerable defender dodged the attack; one in block parries it, unless the attacker breaks the block first
        // (PreBlock: OpponentBlockMinigameDetector's chance).
        protected HitResult ProcessDefence(PlayerAttack defender)
        {
            if (defender.IsInvulnerable)
            {
                return HitResult.FAKE_MISS;
            }

            if (defender.IsInBlock)
            {
                defender.PreBlock();
            }

            if (defender.IsInBlock)
            {
                defender.OnBlockSuccessful();
                return HitResult.BLOCKED;
            }

            return HitResult.HIT;
        }
    }
}
