// The bank screen's page to open on showing.
namespace Fencing
{
    public enum BankScreenSubType
    {
        None,
        MoneyShopScreen,
        PackageShopScreen,
        CardsShopScreen
    }
}
