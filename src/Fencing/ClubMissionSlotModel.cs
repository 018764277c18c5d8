/*
 * Builds the view model for one mission slot from its definitions and adds it to the caller's
 * bindable collection; a mission can be attached later. Both the context and Mission stay
 * unassigned until AssignMission sets them together.
 */
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using S;
using System.Linq;
using UiData;

namespace Fencing
{
    public class ClubMissionSlotModel
    {
        private ClubMissionSlotContext _viewModel;

        public ClubMissionSlotModel(PestelLib.SharedLogic.SharedLogicCore sharedLogic, ClubMissionSlot slot, Collection<ClubMissionSlotContext> holder)
        {
            _viewModel = new ClubMissionSlotContext();
            _viewModel.SlotId = slot.Id;
            // LevelLocker is only filled for slots with a locker id and otherwise keeps its
            // default; First throws if the locker definition is missing.
            if (!string.IsNullOrEmpty(slot.LockerId))
            {
                _viewModel.LevelLocker = sharedLogic.Defs.LockerDefs.First(l => l.Id == slot.LockerId).Level;
            }
            _viewModel.IsMissionAssigned = false;
            _viewModel.Color = sharedLogic.Defs.ClubMissionSlots.First(x => x.Id == slot.Id).Color;
            // Adding to the holder here means creating the model is enough to show the slot, so
            // callers must clear the collection before rebuilding.
            holder.Add(_viewModel);
        }

        public ClubMissionModel Mission { get; private set; }

        /// <summary>
        /// Marks the slot as occupied and links the mission's context for binding; nothing here
        /// unassigns a slot again.
        /// </summary>
        public void AssignMission(ClubMissionModel mission)
        {
            _viewModel.IsMissionAssigned = true;
            _viewModel.Mission = mission.ViewModel;
            Mission = mission;
        }
    }
}
