/*
 * Shows which cards of a set the player has equipped. ApplySetSlots hides the stack for a null
 * set. Otherwise it updates five slots (head, body, legs, weapon and banner), each from the set's
 * card id and the item card module's equipped check. Dependencies are injected in Awake, so
 * ApplySetSlots must run after Awake.
 */
using UnityEngine;
using UnityDI;

namespace Fencing
{
    public class SetSlotsStack : MonoBehaviour
    {
        [SerializeField] private SetSlot _headSlot;
        [SerializeField] private SetSlot _bodySlot;
        [SerializeField] private SetSlot _legsSlot;
        [SerializeField] private SetSlot _weaponSlot;
        [SerializeField] private SetSlot _flagSlot;

        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogic;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void ApplySetSlots(PestelLib.SharedLogic.Defs.ItemCardGroupDef cardSet)
        {
            if (ReferenceEquals(cardSet, null))
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            
            ApplySlotState(_headSlot, cardSet.HeadCardId);
            ApplySlotState(_bodySlot, cardSet.BodyCardId);
            ApplySlotState(_legsSlot, cardSet.LegsCardId);
            ApplySlotState(_weaponSlot, cardSet.WeaponCardId);
            ApplySlotState(_flagSlot, cardSet.BannerCardId);
        }

        private void ApplySlotState(SetSlot slot, string cardId)
        {
            // An empty id means the set has no card for this slot; IsCardEquipped is still called
            // with that id.
            bool isCardPresent = !string.IsNullOrEmpty(cardId);
            bool isEquipped = _sharedLogic.Context.ItemCardModule.IsCardEquipped(cardId);
            slot.SetState(isCardPresent, isEquipped);
        }

        public void SetVisible(bool hasSet)
        {
            gameObject.SetActive(hasSet);
        }
    }
}
