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
