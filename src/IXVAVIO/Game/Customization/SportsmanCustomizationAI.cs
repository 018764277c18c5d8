/*
 * Dresses the AI opponent from the current level's data. It refreshes the base view with the
 * sponsor check forced off, looks up the level's opponent preset, and equips its head, body, legs,
 * weapon and banner cards in that order. It then signals that the customization changed.
 */
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    /// <summary>
    /// Sportsman customization for AI
    /// </summary>
    public class SportsmanCustomizationAI : SportsmanCustomizationBase
    {
        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        public override void UpdateView(bool checkForSponsor)
        {
            // The checkForSponsor argument is not passed on; the base view is always refreshed
            // with false.
            base.UpdateView(false);
            
            var level = GameBbMediator.CurrentLevel.Def;
            
            // The level's OppCustomization id picks the preset, and each of the preset's card ids
            // is then resolved through ItemCardsById.
            var preset = _defs.Defs.ItemCardPresetsById[level.OppCustomization];

            EquipItemCard(_defs.Defs.ItemCardsById[preset.HeadCardId]);
            EquipItemCard(_defs.Defs.ItemCardsById[preset.BodyCardId]);
            EquipItemCard(_defs.Defs.ItemCardsById[preset.LegsCardId]);
            EquipItemCard(_defs.Defs.ItemCardsById[preset.WeaponCardId]);
            EquipItemCard(_defs.Defs.ItemCardsById[preset.BannerCardId]);
            
            OnUpdateCustomization();
        }
    }
}
