using System.Collections.Generic;
using System.Linq;
using PestelLib.SharedLogic.Defs;
using S;
using UnityEngine;

namespace Fencing
{
    // Scene holder of the game's definitions: loads the "Definitions" data file from Resources once
    // and hands the parsed definitions (and the lists the client reads most) to the client.
    public class DefinitionsComponent : MonoBehaviour
    {
        private Definitions _defs;

        public Definitions Defs
        {
            get
            {
                if (_defs == null)
                {
                    _defs = Definitions.FromJson(Resources.Load<TextAsset>("Definitions").text);
                }
                return _defs;
            }
        }

        public List<BattleActionDef> ActionDefs
        {
            get { return Defs.ActionDefs; }
        }

        public List<CampaignLevelDef> LevelDefs
        {
            get { return Defs.LevelDefs; }
        }

        public List<WeaponDef> WeaponDefs
        {
            get { return Defs.WeaponDefs; }
        }

        // The definition of the battle action of that type, or null.
        public BattleActionDef GetActionByType(BattleActionType type)
        {
            return ActionDefs.FirstOrDefault(x => x.Type == type);
        }
    }
}
