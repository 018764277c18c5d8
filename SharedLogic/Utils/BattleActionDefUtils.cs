// The game's shared logic: helpers on battle actions (the cooldown once the cards' energy is counted: each point of energy shortens it by 1%, at most by half).
using System;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;

namespace PestelLib.SharedLogic.Utils
{
    public static class BattleActionDefUtils
    {
        public static float EffectedCooldown(BattleActionDef def, CardEffectsContainer effects, SharedLogicCore core)
        {
            if (effects == null)
            {
                return def.Cooldown;
            }
            var reduction = Math.Min(0.5f, Math.Max(0f, effects.Energy) * 0.01f);
            return def.Cooldown * (1f - reduction);
        }
    }
}
