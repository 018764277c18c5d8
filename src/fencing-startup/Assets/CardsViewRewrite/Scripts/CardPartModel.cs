/*
 * Card model for parts; it adds nothing to CardItemBaseModel.
 */
namespace Fencing
{
	public class CardPartModel : CardItemBaseModel
	{
	}
}
