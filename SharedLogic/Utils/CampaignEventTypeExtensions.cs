// The game's shared logic: whether a battle mode is one of the tutorial fights.
namespace S
{
    public static class CampaignEventTypeExtensions
    {
        public static bool IsTutorial(this CampaignEventType type)
        {
            var name = type.ToString();
            return name.StartsWith("Tutorial") || name.StartsWith("Training") || name.EndsWith("Tutorial")
                || type == CampaignEventType.FirstTutorialBattle;
        }
    }
}
