// The game's shared logic: the player's identity (name, countries, visited menus, spotted items).
using System;
using System.Collections.Generic;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class PlayerIdentityModule : SharedLogicModule
    {
        public event Action OnChangePlayerName = () => { };
        public event Action OnChangePlayerCountry = () => { };
        public event Action<string> OnLockerUnlocked = id => { };

        // The state version this logic writes (CommandProcessStateVersion brings an older state up to it).
        public const int CurrentStateVersion = 1;

        public PlayerIdentityModule(SharedLogicCore core) : base(core)
        {
            Register<CommandRegistration>(Registration);
            Register<CommandSetGender>(c => State.Character = c.Gender);
            Register<CommandSetItemSpotted>(c => AddOnce(State.SpottedItems, c.ItemId));
            Register<CommandSetMenuVisited>(c => AddOnce(State.VisitedMenus, c.MenuId));
            Register<CommandOverrideUserId>(c => State.UserId = c.NewId);
            Register<CommandPlayGamesLogin>(c => State.PlayGamesId = c.PlayGamesUserId);
            Register<CommandProcessStateVersion>(c => State.Version = Math.Max(State.Version, CurrentStateVersion));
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

        public void RaiseLockerUnlocked(string lockerId)
        {
            OnLockerUnlocked(lockerId);
        }

        // A name or a country left empty is kept; the home country changes only when asked.
        private void Registration(CommandRegistration command)
        {
            if (!string.IsNullOrEmpty(command.Name) && command.Name != State.Name)
            {
                State.Name = command.Name;
                OnChangePlayerName();
            }
            if (!string.IsNullOrEmpty(command.Country))
            {
                if (command.SetHomeCountry)
                {
                    State.HomeCountry = command.Country;
                }
                if (command.Country != State.Country)
                {
                    State.Country = command.Country;
                    OnChangePlayerCountry();
                }
            }
        }

        private static void AddOnce(List<string> list, string id)
        {
            if (!string.IsNullOrEmpty(id) && !list.Contains(id))
            {
                list.Add(id);
            }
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
