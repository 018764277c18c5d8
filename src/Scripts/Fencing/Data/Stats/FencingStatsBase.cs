/*
 * Forwards game events to an analytics sink and leaves the actual sending to subclasses.
 * Subclasses implement the two Log overloads plus one handler per event. Start injects
 * dependencies, then subscribes those handlers to events on the money, campaign and style modules
 * and on Facebook login. OnDestroy removes the same subscriptions. The protected LogExtension
 * helpers take a name or a prepared list of log models and pick the right Log overload, so
 * subclasses can turn game data into one or several events with a single call.
 */
using UnityDI;
using PestelLib.SharedLogic;
using PestelLib.Utils;
using System.Collections.Generic;
using S;
using FacebookIntegration;
using PestelLib.SharedLogic.Modules;
using UnityEngine;

namespace Fencing
{
    /// <summary>
    /// Subclasses choose the event names and parameters each handler sends; this class only decides
    /// which game events reach those handlers.
    /// </summary>
    public abstract class FencingStatsBase : MonoBehaviour, IFencingStats
    {
        [Dependency] private SharedLogicCore _sharedLogicCore = null;
        [Dependency] private FacebookLogin _facebookLogin = null;
        /// <summary>
        /// Protected so that subclasses can ask it to turn battle results, transitions and similar
        /// game data into event names or lists of log models.
        /// </summary>
        [Dependency] protected FencingStatExtension _fencingStatExtension = null;

        /// <summary>
        /// These module references are kept in fields so that OnDestroy unsubscribes from the same
        /// instances Start subscribed to.
        /// </summary>
        private StyleModule _styleModule;
        private MoneyModule _moneyModule;
        private CampaignModule _campaignModule;

        public abstract void Log(string log);

        public abstract void Log(string log, Dictionary<string, string> logDic);

        public abstract void OnLogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId);

        public abstract void LogFightResult(BattleStatisticsContainer container);

        public abstract void LogChangeStyle();

        public abstract void LogChangeEquipment();

        public abstract void LogFightTimer(bool isStart);

        public abstract void LogFightAction(S.BattleActionSlot slot);

        public abstract void LogUnlockCampaignEvent(string numberLevel);

        public abstract void LogStartFight(CampaignLevelState levelState);

        public abstract void LogCompletedMission();

        public abstract void LogAmountOfFightTournament();

        public abstract void LogGetPrize(RevenueType revenueType, PestelLib.SharedLogic.Defs.RevenueDef revenueDef);

        public abstract void LogPurchaseCard(int price);

        public abstract void LogBuyCardPackage(PestelLib.SharedLogic.Defs.CardPackageDef packageDef);

        public abstract void LogSpentMoney(S.MoneyType moneyType, int price);

        public abstract void LogBuyStyle();

        public abstract void LogBuyMoney(S.MoneyType moneyType, int price);

        public abstract void LogUpdatedShopCards();

        public abstract void LogFacebookLogin();
        public abstract void LogFacebookLogout();

        public abstract void LogTransitionInEquipment(Transition transition);

        public abstract void LogTransitionInStyle(Transition transition);

        public abstract void LogTransitionInShop(Transition transition);

        public abstract void LogStartFeatureTutorial();

        public abstract void LogFinishFeatureTutorial();

        public abstract void LogStartSecondFight();

        public abstract void LogPolicyPopupOpenend();

        public abstract void LogAcceptPolicy();

        public abstract void LogStartTutorialIntro();

        public abstract void LogMessagesByTutorialIntro(string idMessage);

        public abstract void LogTutorialBasicShowMessage(S.CampaignEventType eventType, string idText, bool isType, int currentRepeats);

        public abstract void LogEnterRegistartionScreen();

        public abstract void LogShowInputNameField();

        public abstract void LogHideInputNameField();

        public abstract void LogPlayerId(int playerId);

        /// <summary>
        /// An overriding Start must call this first, because dependency injection happens here and
        /// injected fields stay null until it runs.
        /// </summary>
        protected virtual void Start()
        {
            // This must precede the subscriptions below, which dereference _sharedLogicCore and
            // _facebookLogin.
            ContainerHolder.Container.BuildUp(this);

            _moneyModule = _sharedLogicCore.Context.MoneyModule;
            _moneyModule.OnBuyMoneyPackage += LogBuyMoney;
            _moneyModule.OnLogSpentMoney += LogSpentMoney;
            _facebookLogin.OnLogin += LogFacebookLogin;
            _facebookLogin.OnLogout += LogFacebookLogout;

            _campaignModule = _sharedLogicCore.Context.CampaignModule;
            _campaignModule.OnUnlockCampaignEvent += LogUnlockCampaignEvent;

            _styleModule = _sharedLogicCore.Context.StyleModule;
            _styleModule.OnStyleChanged += LogChangeStyle;
        }

        /// <summary>
        /// Removes the six handlers added in Start. It relies on Start having run, because the
        /// module fields are assigned only there.
        /// </summary>
        protected void OnDestroy()
        {
            _facebookLogin.OnLogin -= LogFacebookLogin;
            _facebookLogin.OnLogout -= LogFacebookLogout;

            _campaignModule.OnUnlockCampaignEvent -= LogUnlockCampaignEvent;

            _moneyModule.OnBuyMoneyPackage -= LogBuyMoney;
            _moneyModule.OnLogSpentMoney -= LogSpentMoney;

            _styleModule.OnStyleChanged -= LogChangeStyle;
        }

        public abstract void LogGoToMenuByTutorial();

        public abstract void LogGoToCampaignByTutorial();

        public abstract void LogFirstEquipedByTutorial();

        public abstract void LogTransitionInShopByTutorial();

        public abstract void LogTransitionInEquipedByTutorial();

        public abstract void LogEquipLightning();

        public abstract void LogBonusDeparture();

        public abstract void LogTransitionStyleByTutorial();

        /// <summary>
        /// A null or empty event name is dropped without logging. A null dictionary selects the
        /// parameterless overload. For example, ("Buy", null) calls Log("Buy"), and ("", dict) logs
        /// nothing.
        /// </summary>
        protected void LogExtension(string log, Dictionary<string, string> dictionary = null)
        {
            if (string.IsNullOrEmpty(log))
            {
                return;
            }

            if (dictionary == null)
            {
                Log(log);
            }
            else
            {
                Log(log, dictionary);
            }
        }

        /// <summary>
        /// Each model is logged in list order, and HasDictionary picks the overload. An empty list
        /// logs nothing, and names are not checked for emptiness here.
        /// </summary>
        protected void LogExtension(List<LogModel> logModels)
        {
            foreach (LogModel element in logModels)
            {
                if (element.HasDictionary)
                {
                    Log(element.Log, element.LogDictionary);
                }
                else
                {
                    Log(element.Log);
                }
            }
        }
    }
}
