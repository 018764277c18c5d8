using System.Linq;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
    // One battle action of a sportsman: its saved state (Data), its definition and the view model the
    // repertoire and battle input screens show (name, slot, activation, cooldown, locker, property).
    public class BattleAction
    {
        private readonly SharedLogicCore _sharedLogicCore;
        private LockerModel _lockerModel;
        private PropertyModel _propertyModel;

        public BattleAction(Sportsman owner, S.BattleActionState data, SharedLogicCore sharedLogicCore)
        {
            Owner = owner;
            Data = data;
            _sharedLogicCore = sharedLogicCore;
            Def = sharedLogicCore.Defs.ActionDefs.FirstOrDefault(d => d.Type == data.Type);
            ViewModel = new BattleActionContext(this);
            UpdateViewModel();
        }

        public Sportsman Owner { get; set; }

        public S.BattleActionState Data { get; private set; }

        public BattleActionDef Def { get; private set; }

        public BattleActionContext ViewModel { get; private set; }

        public S.BattleActionType Type
        {
            get { return Data.Type; }
        }

        public bool IsActivated
        {
            get { return Data.IsActivated; }
        }

        public string Name
        {
            get { return Def != null ? Def.Name : Type.ToString(); }
        }

        // Makes this action the owner's active one in its slot.
        public void SetAsActive()
        {
            Owner.MakeActionActive(Type);
        }

        public void UpdateCooldown(float ratio)
        {
            ViewModel.CooldownRatio = ratio;
        }

        public void UpdateViewModel()
        {
            string id = Type.ToString();
            ViewModel.Type = Type;
            ViewModel.TypeString = id.Replace("Mastered", string.Empty);
            ViewModel.Name = Name;
            ViewModel.IsActivated = IsActivated;

            if (Def != null)
            {
                ViewModel.Description = Def.Description;
                ViewModel.Slot = Def.Slot.ToString();
            }

            ViewModel.IsLearned = _sharedLogicCore.Context.TutorialModule.IsActionLearned(Type);

            if (_lockerModel == null)
            {
                _lockerModel = new LockerModel(id);
                _propertyModel = new PropertyModel(id);
            }
            else
            {
                _lockerModel.Update(id);
                _propertyModel.Update(id);
            }

            ViewModel.Locker = _lockerModel.ViewModel;
            ViewModel.Property = _propertyModel.ViewModel;
        }
    }
}
