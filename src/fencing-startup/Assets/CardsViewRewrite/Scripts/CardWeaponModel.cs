/*
 * Card model for weapons; it adds nothing to CardItemBaseModel.
 */
namespace Fencing
{
	public class CardWeaponModel : CardItemBaseModel
	{
	}
}
