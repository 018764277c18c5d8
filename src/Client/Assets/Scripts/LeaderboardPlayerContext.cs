/*
 * Holds one leaderboard row: player name, country, place, points and a current-player flag. Each
 * value lives in a private readonly Property, exposed through a get-only Property accessor and a
 * plain property that forwards to GetValue and SetValue.
 */
using UiData;

namespace Fencing
{
  public class LeaderboardPlayerContext: Context
  {
    /// <summary>
    /// Because these fields are readonly, each accessor returns the same Property for the whole
    /// life of the row.
    /// </summary>
    readonly Property<string> _privatePlayerName = new Property<string>();
    readonly Property<string> _privateCountry = new Property<string>();
    readonly Property<int> _privatePlaceIndexProperty = new Property<int>();
    /// <summary>
    /// Points are a long, while the place index is an int. This lets point totals grow past the int
    /// range.
    /// </summary>
    readonly Property<long> _privateLeaderboardPoints = new Property<long>();
    readonly Property<bool> _privateIsCurrentPlayer = new Property<bool>();

    public Property<string> PlayerNameProperty {get{ return _privatePlayerName; } }

    public string PlayerName
    {
      get { return PlayerNameProperty.GetValue(); }
      set { PlayerNameProperty.SetValue(value); }
    }

    public Property<string> CountryProperty {get{ return _privateCountry; } }

    public string Country
    {
      get { return CountryProperty.GetValue(); }
      set { CountryProperty.SetValue(value); }
    }

    public Property<int> PlaceIndexProperty {get{ return _privatePlaceIndexProperty; } }

    public int PlaceIndex
    {
      get { return PlaceIndexProperty.GetValue(); }
      set { PlaceIndexProperty.SetValue(value); }
    }

    public Property<long> LeaderboardPointsProperty {get{ return _privateLeaderboardPoints; } }

    public long LeaderboardPoints
    {
      get { return LeaderboardPointsProperty.GetValue(); }
      set { LeaderboardPointsProperty.SetValue(value); }
    }

    public Property<bool> IsCurrentPlayerProperty {get{ return _privateIsCurrentPlayer; } }

    public bool IsCurrentPlayer
    {
      get { return IsCurrentPlayerProperty.GetValue(); }
      set { IsCurrentPlayerProperty.SetValue(value); }
    }
  }
}
