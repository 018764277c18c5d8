/// <summary>
/// String keys for named dependencies; Player and Opponent match the ids MoveDistanceMeter injects
/// by.
/// </summary>
public class DependencyId
{
    public const string Player = "Player";
    public const string Opponent = "Opponent";
    public const string AdvertisementEnergy = "AdvertisementEnergy";
}
