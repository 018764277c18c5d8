/*
 * Card model for colours; it adds nothing to CardItemBaseModel.
 */
namespace Fencing
{
	public class CardColorModel : CardItemBaseModel
	{

	}
}
