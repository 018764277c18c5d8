// The game's analytics interface: the events screens, battles and tutorials report.
using S;

namespace Fencing
{
    public interface IFencingStats
    {
        void OnLogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId);

        void LogFightResult(BattleStatisticsContainer container);

        void LogChangeEquipment();

        void LogFightTimer(bool isStart);

        void LogFightAction(S.BattleActionSlot slot);

        void LogStartFight(CampaignLevelState levelState);

        void LogCompletedMission();

        void LogAmountOfFightTournament();

        void LogGetPrize(RevenueType revenueType, PestelLib.SharedLogic.Defs.RevenueDef revenueDef);

        void LogPurchaseCard(int price);

        void LogBuyCardPackage(PestelLib.SharedLogic.Defs.CardPackageDef packageDef);

        void LogBuyStyle();

        void LogUpdatedShopCards();

        void LogTransitionInEquipment(Transition transition);

        void LogTransitionInStyle(Transition transition);

        void LogTransitionInShop(Transition transition);

        void LogStartFeatureTutorial();

        void LogFinishFeatureTutorial();

        void LogStartSecondFight();

        void LogPolicyPopupOpenend();

        void LogAcceptPolicy();

        void LogStartTutorialIntro();

        void LogMessagesByTutorialIntro(string idMessage);

        void LogTutorialBasicShowMessage(S.CampaignEventType eventType, string idText, bool isType, int currentRepeats);

        void LogEnterRegistartionScreen();

        void LogShowInputNameField();

        void LogHideInputNameField();

        void LogPlayerId(int playerId);

        void LogGoToMenuByTutorial();

        void LogGoToCampaignByTutorial();

        void LogFirstEquipedByTutorial();

        void LogTransitionInShopByTutorial();

        void LogEquipLightning();

        void LogBonusDeparture();

        void LogTransitionStyleByTutorial();
    }
}
