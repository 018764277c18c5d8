// The game's shared logic: the player's statistics (battles and wins against the computer and against players, the best
// win streak, the money earned, how often each style and weapon was fought with).
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using S;

namespace S
{
    public class PlayerStatistics
    {
        public WinStatistics WinStatistics = new WinStatistics();
        public List<NameStruct> Styles = new List<NameStruct>();
        public List<NameStruct> Weapons = new List<NameStruct>();
    }

    public class WinStatistics
    {
        public int TotalPVEBattles;
        public int TotalPVPBattles;
        public int WinsInPVE;
        public int WinsInPVP;
        public int WinStreak;
        public int MaxWinStreak;
        public int PveWinStreak;
    }

    // A name (a style or weapon id) and how many times it was used.
    public class NameStruct
    {
        public string Name;
        public int Count;
    }
}

namespace PestelLib.SharedLogic.Modules
{
    public class PlayerStatisticsModule : SharedLogicModule
    {
        public PlayerStatisticsModule(SharedLogicCore core) : base(core)
        {
        }

        public PlayerStatistics PlayerStatistics
        {
            get { return State.Statistics; }
        }

        public WinStatistics WinStatistics
        {
            get { return State.Statistics.WinStatistics; }
        }

        // The game money earned in all.
        public int TotalMoney
        {
            get { return State.TotalMoneyEarned; }
        }

        public string GetNameStructWithMaxCount(List<NameStruct> list)
        {
            NameStruct best = null;
            foreach (var item in list)
            {
                if (best == null || item.Count > best.Count)
                {
                    best = item;
                }
            }
            return best != null ? best.Name : null;
        }

        // Counts a finished battle (the battle result the client sends): against a player when the level is a pvp one.
        public void RegisterBattle(string levelId, EloRatingGameResult result)
        {
            var stats = State.Statistics.WinStatistics;
            var win = result == EloRatingGameResult.Win;
            var pvp = IsPvpLevel(levelId);
            if (pvp)
            {
                stats.TotalPVPBattles++;
                stats.WinsInPVP += win ? 1 : 0;
            }
            else
            {
                stats.TotalPVEBattles++;
                stats.WinsInPVE += win ? 1 : 0;
                stats.PveWinStreak = win ? stats.PveWinStreak + 1 : 0;
            }
            stats.WinStreak = win ? stats.WinStreak + 1 : 0;
            if (stats.WinStreak > stats.MaxWinStreak)
            {
                stats.MaxWinStreak = stats.WinStreak;
            }
            if (win)
            {
                State.Wins++;
            }
            else if (result == EloRatingGameResult.Lose)
            {
                State.Losses++;
            }
            Count(State.Statistics.Styles, State.CurrentStyleId);
            Count(State.Statistics.Weapons, EquippedWeaponId());
        }

        private bool IsPvpLevel(string levelId)
        {
            CampaignLevelDef level;
            if (levelId == null || !Defs.LevelDefsById.TryGetValue(levelId, out level))
            {
                return false;
            }
            return level.CampaignSection == CampaignSection.Pvp || level.CampaignSection == CampaignSection.PvpBonusSection
                   || level.EventType == CampaignEventType.Pvp || level.EventType == CampaignEventType.FacebookFriend;
        }

        // The weapon (WeaponDef id) of the equipped blade or weapon card.
        private string EquippedWeaponId()
        {
            foreach (var card in State.EquippedCards)
            {
                var type = CardUtils.ItemCardTypeById(Core, card.Id);
                if (type != ItemCardType.Blade && type != ItemCardType.Weapon)
                {
                    continue;
                }
                var itemId = Defs.ItemCardsById[card.Id].ItemId;
                if (Defs.WeaponDefs.Exists(x => x.Id == itemId))
                {
                    return itemId;
                }
            }
            return null;
        }

        private static void Count(List<NameStruct> list, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            var item = list.Find(x => x.Name == name);
            if (item == null)
            {
                item = new NameStruct { Name = name };
                list.Add(item);
            }
            item.Count++;
        }
    }
}
