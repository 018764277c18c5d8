using System;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using UnityDI;
using UnityEngine;
using S;
using PestelLib.QualitySwitcher;

namespace Fencing
{
    /// <summary>
    /// Sportsman customization for a player
    /// </summary>
    public class SportsmanCustomization : SportsmanCustomizationBase
    {
        [Dependency]
        private SharedLogicCore _sharedLogic;

        [Dependency]
        private CommandProcessor _commandProcessor;
        
        [Dependency]
        private SportsmenRoom _sportsmenRoom;

        [Dependency]
        private CustomizationDataStorage _customizationDataStorage;
        
        [Dependency("Player")]
        private Player _player;

        /// <summary>
        /// Both subscriptions made here are removed in OnDestroy, so each Start is matched by one
        /// teardown.
        /// </summary>
        protected override void SafeStart()
        {
            base.SafeStart();

            _sharedLogic.Context.ItemCardModule.NewCardEquipped += EquipItemCard;

            GameBbMediator.OnBattleCleanedUp += ResetCustomization;
        }
        
        public override void UpdateView(bool checkForSponsor = false)
        {
            var currentLevelDef = GameBbMediator.CurrentLevel?.Def;
            // A level counts as sponsored only when its PlrCustomization names a preset; a missing
            // level or def counts as not sponsored.
            var isSponsoredTournament = !string.IsNullOrEmpty(currentLevelDef?.PlrCustomization);
            
            // The player's own equipped cards are shown unless the caller asked for the sponsor
            // check and the level is sponsored.
            if(!isSponsoredTournament || !checkForSponsor)
            {
                var cards = _sharedLogic.Context.ItemCardModule.EquippedCardDefs;

                foreach (var card in cards)
                {
                    EquipItemCard(card);
                }

                base.UpdateView(false);

                OnUpdateCustomization();

                return;
            }

            // The preset id and every card id in it must exist in the defs, since dictionary
            // indexing throws on an unknown key.
            var preset = _defs.Defs.ItemCardPresetsById[currentLevelDef.PlrCustomization];

            EquipItemCard(_defs.Defs.ItemCardsById[preset.HeadCardId]);
            EquipItemCard(_defs.Defs.ItemCardsById[preset.BodyCardId]);
            EquipItemCard(_defs.Defs.ItemCardsById[preset.LegsCardId]);
            EquipItemCard(_defs.Defs.ItemCardsById[preset.WeaponCardId]);
            EquipItemCard(_defs.Defs.ItemCardsById[preset.BannerCardId]);

            base.UpdateView(false);

            OnUpdateCustomization();
        }

        /// <summary>
        /// After a battle, the player's own equipped cards are re-applied, replacing any sponsor
        /// preset worn during the battle.
        /// </summary>
        private void ResetCustomization()
        {
            var cards = _sharedLogic.Context.ItemCardModule.EquippedCardDefs;

            foreach (var card in cards)
            {
                EquipItemCard(card);
            }
        }

        public override void EquipItemCard(ItemCardDef card)
        {
            // Banner cards also set the player's flag in the room before the base class applies
            // the card.
            if (card.Type == ItemCardType.Banner)
            {
                _sportsmenRoom.TryToSetPlayerFlag(card.ItemId);
            }
            base.EquipItemCard(card);
        }

        private void OnDestroy()
        {
            _sharedLogic.Context.ItemCardModule.NewCardEquipped -= EquipItemCard;
            
            if (GameBbMediator != null)
            {
                GameBbMediator.OnBattleCleanedUp -= ResetCustomization;
            }
        }
    }
}
