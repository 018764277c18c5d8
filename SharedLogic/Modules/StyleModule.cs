// The game's shared logic: the fencing styles (the current style, the styles' states).
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class StyleModule : SharedLogicModule
    {
        public event Action OnStyleChanged = () => { };
        public static event Action StyleOpened = () => { };

        public StyleModule(SharedLogicCore core) : base(core)
        {
            Register<CommandSetStyle>(SetStyle);
            Register<CommandSetActionActive>(SetActionActive);
        }

        public string CurrentStyleId
        {
            get { return State.CurrentStyleId; }
        }

        public StyleDef CurrentStyleDef
        {
            get { return GetStyleDef(State.CurrentStyleId); }
        }

        public List<ItemStyle> GetStateStyles
        {
            get { return State.Styles; }
        }

        public StyleDef GetStyleDef(string styleId)
        {
            return Defs.Styles.Find(x => x.Id == styleId);
        }

        public StyleSchoolType GetSchoolToStyle(string styleId)
        {
            var def = GetStyleDef(styleId);
            return def != null ? def.SchoolGroupId : StyleSchoolType.Unknown;
        }

        // A locked style opens when its locker is open: it is owned at once when it has no price (or its property is
        // owned), else it waits to be bought (Unlocked); a style bought is owned.
        public void UpdateStyleStates()
        {
            foreach (var def in Defs.Styles)
            {
                var style = State.Styles.Find(x => x.Id == def.Id);
                if (style == null)
                {
                    style = new ItemStyle { Id = def.Id, StateStyle = ItemStyleState.Locked };
                    State.Styles.Add(style);
                }
                if (style.StateStyle == ItemStyleState.Locked && !Core.Context.LockerModule.IsLocked(def.LockerId))
                {
                    style.StateStyle = ItemStyleState.Unlocked;
                    if (IsPaid(def))
                    {
                        Open(style);
                        Core.Context.NotificationModule.AddNotification(new NotificationContainer { CommanOpenNewStyle = new CommanOpenNewStyle { StyleId = def.Id } });
                    }
                }
                else if (style.StateStyle == ItemStyleState.Unlocked && IsPaid(def))
                {
                    Open(style);
                }
            }
        }

        private bool IsPaid(StyleDef def)
        {
            return string.IsNullOrEmpty(def.PropertyId) || Core.Context.PropertyModule.IsPropertyOwned(def.PropertyId);
        }

        private static void Open(ItemStyle style)
        {
            style.StateStyle = ItemStyleState.Opened;
            StyleOpened();
        }

        // Only an owned style can be chosen.
        private void SetStyle(CommandSetStyle command)
        {
            var style = State.Styles.Find(x => x.Id == command.StyleId);
            if (style == null || GetStyleDef(command.StyleId) == null
                || (style.StateStyle != ItemStyleState.Opened && style.StateStyle != ItemStyleState.PaidAndNotUsed))
            {
                Log("CommandSetStyle: style " + command.StyleId + " is not owned");
                return;
            }
            style.StateStyle = ItemStyleState.Opened;
            if (State.CurrentStyleId != command.StyleId)
            {
                State.CurrentStyleId = command.StyleId;
                OnStyleChanged();
            }
        }

        // One active action per slot: the action chosen (the repertoire's pick) becomes the active one of its slot, opened
        // when it wasn't.
        private void SetActionActive(CommandSetActionActive command)
        {
            var def = Defs.ActionDefs.Find(x => x.Type == command.ActionType);
            if (def == null)
            {
                return;
            }
            if (!State.OpenedActions.Exists(x => x.Type == command.ActionType))
            {
                State.OpenedActions.Add(new BattleActionState { Type = command.ActionType });
            }
            foreach (var action in State.OpenedActions)
            {
                var actionDef = Defs.ActionDefs.Find(x => x.Type == action.Type);
                if (actionDef != null && actionDef.Slot == def.Slot)
                {
                    action.IsActivated = action.Type == command.ActionType;
                }
            }
        }

        // The level of the locker that opens the style (0 when the style has none).
        public int UnlockStyleCityNumber(string styleId)
        {
            var def = GetStyleDef(styleId);
            if (def == null || string.IsNullOrEmpty(def.LockerId) || !Defs.LockerDefsById.TryGetValue(def.LockerId, out var locker))
            {
                return 0;
            }
            return locker.Level;
        }
    }
}
