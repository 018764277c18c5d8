namespace Fencing
{
    // The player's first (tutorial) battle: a standard fight; the battle input shows its reduced slots for it.
    public class FirstBattleRound : StandardRound
    {
        public FirstBattleRound(S.CampaignEventType battleMode) : base(battleMode)
        {
        }
    }
}
