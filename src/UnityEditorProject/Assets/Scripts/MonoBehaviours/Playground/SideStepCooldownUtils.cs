/*
 * Computes a sportsman's side-step cooldown. It takes the opponent's attack minus the sportsman's
 * own protection, scales it by a coefficient given as a percentage, and clamps the result at zero.
 * That factor is then multiplied by the base cooldown of the "SideStep" action. For example,
 * attack 30, protection 10 and coefficient 5 give 20*5/100 = 1, and with a base cooldown of 2 the
 * result is 2.
 */
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
    public static class SideStepCooldownUtils
    {
        public static float GetSideStepCooldown(this Sportsman sportsman, PestelLib.SharedLogic.SharedLogicCore sharedLogicCore)
        {
            // An action def named "SideStep" must exist, because its Cooldown is read below.
            var sideStepDef = sharedLogicCore.Defs.ActionDefs.Find(def => def.Name == "SideStep");
            var opponent = sportsman.Opponent;
            var movingGuy = sportsman;
            float attackMinusProtection = opponent.CardEffectsContainer.Attack - movingGuy.CardEffectsContainer.Protection;
            // A negative difference, where protection exceeds attack, clamps to 0, and so does the
            // whole cooldown.
            var convertedToCooldown = UnityEngine.Mathf.Clamp(attackMinusProtection * sharedLogicCore.ConstantSettings.AttackProtectionToCooldownCoef / 100f, 0f, float.MaxValue);
            float modifiedSideStepCooldown = convertedToCooldown * sideStepDef.Cooldown;
            return modifiedSideStepCooldown;
        }
    }
}
