namespace Fencing
{
    public enum GameMode
    {
        None,
        Campaign,
        PvpFacebook,
        PvpTournament,
        MkTower,
        BasicTutorial,
        FeatureTutorial,
        LearnAction
    }
}
