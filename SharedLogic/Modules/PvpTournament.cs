// The game's shared logic: the Elo tournament. A tournament (CommandTournamentTryUpdate, when none runs or the last one's
// EloTournamentSeconds are over) groups the player with EloTournamentPlayers - 1 rivals rated near the player (picked with
// the game's random source), EloTournamentFights of them as opponents. A fight (CommandTournamentProcessResults) moves both
// ratings by EloK * (score - expected score), counts a played game and uses up the opponent and one fight.
using System;
using System.Collections.Generic;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public enum EloDivision
    {
        Bronze,
        Silver,
        Gold,
        Platinum,
        Diamond
    }

    public class PvpTournamentData
    {
        public List<PvpTournamentPlayer> Players = new List<PvpTournamentPlayer>();
        public List<int> Opponents = new List<int>();
        public int FightsRemain;
    }

    public class SocialPlayer
    {
        public string Icon;
        public string FirstName;
        public string FamilyName;
    }

    public class PvpTournament : SharedLogicModule
    {
        private static readonly string[] RivalNames = { "Alex", "Marco", "Jean", "Ivan", "Hans", "Luca", "Pierre", "Oleg", "Kurt" };

        public PvpTournament(SharedLogicCore core) : base(core)
        {
            Register<CommandTournamentTryUpdate>(c => TryUpdate(DateTime.UtcNow));
            Register<CommandTournamentProcessResults>(ProcessResults);
        }

        public PvpTournamentData PvpTournamentData
        {
            get
            {
                return new PvpTournamentData
                {
                    Players = new List<PvpTournamentPlayer>(State.Pvp.TournamentPlayers),
                    Opponents = new List<int>(State.Pvp.TournamentOpponents),
                    FightsRemain = State.Pvp.FightsRemain
                };
            }
        }

        // The player's Elo rating and games played.
        public PvpRating TournamentRating
        {
            get { return new PvpRating { Rating = PlayerRating, PlayedGames = State.Pvp.PlayedGames }; }
        }

        public TimeSpan TimeToNextTournament
        {
            get
            {
                var left = new TimeSpan(State.Pvp.EloTournamentTimestamp + TournamentTicks - DateTime.UtcNow.Ticks);
                return left < TimeSpan.Zero ? TimeSpan.Zero : left;
            }
        }

        // The part of the tournament's time gone (0..1).
        public float TournamentProgress
        {
            get { return 1f - (float) (TimeToNextTournament.Ticks / (double) TournamentTicks); }
        }

        public EloDivision GetEloDivision(int rating)
        {
            if (rating < 1100)
            {
                return EloDivision.Bronze;
            }
            if (rating < 1300)
            {
                return EloDivision.Silver;
            }
            if (rating < 1500)
            {
                return EloDivision.Gold;
            }
            return rating < 1700 ? EloDivision.Platinum : EloDivision.Diamond;
        }

        public SocialPlayer GetSocialPlayer(int userId)
        {
            var player = State.Pvp.TournamentPlayers.Find(x => x.UserId == userId);
            var name = userId == State.UserId ? State.Name : player != null ? player.Name : string.Empty;
            return new SocialPlayer { Icon = userId == State.UserId ? State.Banner : string.Empty, FirstName = name ?? string.Empty, FamilyName = string.Empty };
        }

        private int PlayerRating
        {
            get { return State.Pvp.PlayedGames == 0 && State.Pvp.Rating == 0 ? Defs.ConstantSettings.EloStartRating : State.Pvp.Rating; }
        }

        private long TournamentTicks
        {
            get { return Math.Max(1, Defs.ConstantSettings.EloTournamentSeconds) * TimeSpan.TicksPerSecond; }
        }

        private void TryUpdate(DateTime now)
        {
            var pvp = State.Pvp;
            if (pvp.TournamentPlayers.Count > 0 && now.Ticks < pvp.EloTournamentTimestamp + TournamentTicks)
            {
                return;
            }
            var settings = Defs.ConstantSettings;
            var rating = PlayerRating;
            pvp.TournamentPlayers.Clear();
            pvp.TournamentOpponents.Clear();
            pvp.TournamentPlayers.Add(new PvpTournamentPlayer
            {
                UserId = State.UserId, Name = State.Name, Rating = new PvpRating { Rating = rating, PlayedGames = pvp.PlayedGames }
            });
            for (var i = 1; i < settings.EloTournamentPlayers; i++)
            {
                pvp.TournamentPlayers.Add(new PvpTournamentPlayer
                {
                    UserId = -i,
                    Name = RivalNames[StateRandom.Next(State, RivalNames.Length)],
                    Rating = new PvpRating { Rating = Math.Max(0, rating + StateRandom.Range(State, -200, 200)) }
                });
            }
            var rivals = new List<int>();
            for (var i = 1; i < pvp.TournamentPlayers.Count; i++)
            {
                rivals.Add(i);
            }
            while (pvp.TournamentOpponents.Count < settings.EloTournamentFights && rivals.Count > 0)
            {
                var pick = StateRandom.Next(State, rivals.Count);
                pvp.TournamentOpponents.Add(rivals[pick]);
                rivals.RemoveAt(pick);
            }
            pvp.FightsRemain = pvp.TournamentOpponents.Count;
            pvp.EloTournamentTimestamp = now.Ticks;
        }

        private void ProcessResults(CommandTournamentProcessResults command)
        {
            var pvp = State.Pvp;
            var index = pvp.TournamentPlayers.FindIndex(x => x.UserId == command.OpponentUid);
            if (pvp.FightsRemain <= 0 || index < 0 || !pvp.TournamentOpponents.Contains(index))
            {
                return;
            }
            var opponent = pvp.TournamentPlayers[index];
            var player = pvp.TournamentPlayers.Find(x => x.UserId == State.UserId);
            var rating = PlayerRating;
            var score = command.Result == EloRatingGameResult.Win ? 1f : command.Result == EloRatingGameResult.Draw ? 0.5f : 0f;
            var expected = 1f / (1f + (float) Math.Pow(10, (opponent.Rating.Rating - rating) / 400f));
            var delta = (int) Math.Round(Defs.ConstantSettings.EloK * (score - expected));

            pvp.Rating = Math.Max(0, rating + delta);
            pvp.PlayedGames++;
            opponent.Rating.Rating = Math.Max(0, opponent.Rating.Rating - delta);
            opponent.Rating.PlayedGames++;
            if (player != null)
            {
                player.Rating.Rating = pvp.Rating;
                player.Rating.PlayedGames = pvp.PlayedGames;
            }
            pvp.TournamentOpponents.Remove(index);
            pvp.FightsRemain--;
        }
    }
}
