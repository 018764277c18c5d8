/*
 * Defines the volt tutorial round as a single dodge step that must succeed twice, with only the
 * defence slot allowed, movement restricted and the Volt action type. Time slows over 0.6 seconds
 * of an opponent attack before it freezes. The round reports the VoltComplete flag and uses the
 * "rapiere" player style.
 */
using UnityDI;

using PestelLib.Utils;

using S;

namespace Fencing
{
    public class TutorialRoundVolt : TutorialActionRoundBase
    {
        public TutorialRoundVolt(S.CampaignEventType battleMode) : base(battleMode)
        {
            TutorialRoundStepTryDodge step2 = new TutorialRoundStepTryDodge(this, 2, new[] {S.BattleActionSlot.Defence}, true, S.BattleActionType.Volt);
            step2.SetAiState(true, true);
            step2.SetDelayBeforeFreeze(0.6f);
            step2.SetAiPreset("tutorial_fight_basics_2");
            step2.SetupObjective("tutorial_dodge_hits_obj");
            step2.SetupNotification("tutorial_hint_caption", "tutorial_volt_hint_step_2");
            
            step2.SetRoundEnding();
            
            Steps.Add(step2);
        }

        protected override S.TutorialActionFlags GetTutorialActionFlag()
        {
            return S.TutorialActionFlags.VoltComplete;
        }

        public override string GetPlayerStyle()
        {
            return "rapiere";
        }
    }
}
