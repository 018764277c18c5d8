/*
 * Card model for banners; it adds nothing to CardItemBaseModel.
 */
namespace Fencing
{
	public class CardBannerModel : CardItemBaseModel
	{
	}
}
