// The game's shared logic: the player's identity (name, countries, visited menus, spotted items).
using System;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class PlayerIdentityModule : SharedLogicModule
    {
        public event Action OnChangePlayerName = () => { };
        public event Action OnChangePlayerCountry = () => { };
        public event Action<string> OnLockerUnlocked = id => { };

        public PlayerIdentityModule(SharedLogicCore core) : base(core)
        {
        }

        public string PlayerName
        {
            get { return State.Name; }
        }

        public string PlayerCountry
        {
            get { return State.Country; }
        }

        public string HomeCountry
        {
            get { return State.HomeCountry; }
        }

        public bool IsMenuVisited(string menuId)
        {
            return State.VisitedMenus.Contains(menuId);
        }

        public bool IsItemSpotted(string itemId)
        {
            return State.SpottedItems.Contains(itemId);
        }

        // Completed quests whose revenue is not taken yet.
        public int GetUnusedRevenueCount()
        {
            var count = 0;
            foreach (var quest in State.Quests)
            {
                if (!quest.RevenueUsed && Defs.QuestsById.TryGetValue(quest.Id, out var def) && quest.Completed >= def.Amount)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
