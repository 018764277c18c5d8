namespace Fencing
{
    // A tutorial hint about a battle action: the action, the hint's text key and whether time holds while it shows.
    public class TutorialData
    {
        public TutorialData(BattleAction action, string descriptionKey, bool pauseTime)
        {
            Action = action;
            DescriptionKey = descriptionKey;
            PauseTime = pauseTime;
        }

        public BattleAction Action { get; private set; }

        public string DescriptionKey { get; private set; }

        public bool PauseTime { get; private set; }
    }
}
