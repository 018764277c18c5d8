/*
 * Fills a LockerContext from the locker definition and lock state for an id, and on click opens a
 * message box showing the locker's message. Update looks the definition up in the shared logic
 * defs only when the id changes. For the same id it only refreshes the locked flag.
 */
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using S;
using UiData;
using UnityDI;

namespace Fencing
{
    public class LockerModel
    {
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;

        private readonly LockerContext _viewModel;
        
        private LockerDef _lockerDef;

        public LockerModel(string lockerId)
        {
            _sharedLogicCore = ContainerHolder.Container.Resolve<PestelLib.SharedLogic.SharedLogicCore>();
            _viewModel = new LockerContext(this);
            Update(lockerId);
        }

        public void Update(string lockerId)
        {
            // Same definition as last time: only the lock state can have changed, so the message
            // and level fields are left as they are.
            if (_lockerDef != null && _lockerDef.Id == lockerId)
            {
                _viewModel.Locked = _sharedLogicCore.Context.LockerModule.IsLocked(lockerId);
                return;
            }

            // An unknown id shows an unlocked state with level 0 and no message.
            if (!_sharedLogicCore.Defs.LockerDefsById.TryGetValue(lockerId, out _lockerDef))
            {
                _viewModel.Locked = false;
                _viewModel.LockedByLevel = false;
                _viewModel.Level = 0;
                _viewModel.Message = null;
                return;
            }
            
            _viewModel.Locked = _sharedLogicCore.Context.LockerModule.IsLocked(lockerId);
            _viewModel.Message = _lockerDef.Message;
            // A level requirement replaces the definition's message with the localized
            // locked_by_level text, with the level passed as the first format argument.
            if (_lockerDef.Level > 0)
            {
                var localization = ContainerHolder.Container.Resolve<LocalizationData>();
                _viewModel.Message = string.Format(localization.Get("locked_by_level"), _lockerDef.Level);
                _viewModel.LockedByLevel = true;
                _viewModel.Level = _lockerDef.Level;
            }
            else
            {
                _viewModel.LockedByLevel = false;
                _viewModel.Level = 0;
            }
        }

        public LockerContext ViewModel
        {
            get { return _viewModel; }
        }

        [BindableMethod]
        public void OnClick()
        {
            MessageBoxScreen.Show("unlock_caption", _viewModel.Message, "common_yes", null, null, null, null, "MessageBoxEventScreen");
        }
    }
}
