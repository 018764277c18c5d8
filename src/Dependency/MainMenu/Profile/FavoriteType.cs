// Which favourite the profile screen shows: the most used style or weapon.
namespace Fencing
{
    public enum FavoriteType
    {
        Styles,
        Weapon
    }
}
