/*
 * Maps a rating to an icon name: the tournament's division for that rating, lowercased and
 * prefixed with cup_.
 */
using System;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using S;

namespace Fencing
{
    public class PvpTournamentUtils
    {
        public static string GetDivisionIcon(int rating, PvpTournament tournament)
        {
            return "cup_" + tournament.GetEloDivision(rating).ToString().ToLowerInvariant();
        }
    }
}
