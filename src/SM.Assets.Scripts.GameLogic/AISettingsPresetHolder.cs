using System.Linq;
using PestelLib.SharedLogic.Defs;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    // Gives the computer opponents their settings presets (the AiSettingsDefs of the definitions).
    public class AISettingsPresetHolder : MonoBehaviour
    {
        public AISettingsDef GetPresetById(string id)
        {
            var defs = ContainerHolder.Container.Resolve<Definitions>();
            return defs.AiSettingsDefs.FirstOrDefault(x => x.Id == id);
        }

        public bool IsActionInRepertuar(AISettingsDef settings, S.BattleActionType type)
        {
            if (settings == null)
            {
                return false;
            }

            return settings.AttackAction == type || settings.SpecialAction == type || settings.DefenceAction == type;
        }
    }
}
