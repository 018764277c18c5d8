// Stand-in for the maker's framework (Transition; the files find it in namespace Fencing): where the player came from into a menu, for the analytics events.
namespace Fencing
{
    public enum Transition
    {
        OfMainMenu,
        OfToolBar,
        OfEquipment,
        OfReward
    }
}
