/*
 * Sends the game's analytics events to MyTracker. Both Log overloads call MyTracker.TrackEvent,
 * and each event handler either sends a fixed event name or asks the injected stat extension to
 * build names from game data. Start calls the base Start first for injection and module
 * subscriptions, then configures the tracker and initialises it last. Several handlers add
 * parameters as string dictionaries, some send two events per call, and a few send only when their
 * input matches a specific case.
 */
using Mycom.Tracker.Unity;
using System.Collections.Generic;
using S;
using PestelLib.Localization;
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
    public class MyTrackerFencingStats : FencingStatsBase
    {
        private const string TrackerId = "YOUR_MYTRACKER_SDK_KEY";

        [UnityDI.Dependency] private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore = null;
        /// <summary>
        /// Used only to localize card package names before they become part of an event name.
        /// </summary>
        [UnityDI.Dependency] private LocalizationData _localizationData = null;

        protected override void Start()
        {
            base.Start();

            // Create, the parameter and listener setup, and the user id all come before Init,
            // which is called last in this method.
            MyTracker.Create(TrackerId);
            MyTrackerParams myTrackerParams = MyTracker.MyTrackerParams;
            MyTracker.IsDebugMode = false;
            // Each attribution result is reported as a "Deeplink" event whose single parameter
            // carries the deeplink value.
            MyTracker.SetAttributionListener(new System.Action<MyTrackerAttribution>(delegate (MyTrackerAttribution attribution)
            {
                MyTracker.TrackEvent("Deeplink", new Dictionary<string, string>
                {
                    {
                        "Deeplink",
                        attribution.Deeplink
                    }
                });
            }));

            // A custom user id is attached only for positive ids, so a user id of 0 or below
            // leaves the tracker without one.
            int userId = _sharedLogicCore.Context.Queries.UserId;
            if (userId > 0)
            {
                myTrackerParams.CustomUserId = _sharedLogicCore.Context.Queries.UserId.ToString();
            }

            MyTracker.Init();
        }

        public override void Log(string log)
        {
            MyTracker.TrackEvent(log, null);
        }

        public override void Log(string log, Dictionary<string, string> logDic)
        {
            MyTracker.TrackEvent(log, logDic);
        }

        /// <summary>
        /// Reports a purchase under a fixed event name with six "fl." keys. Price uses
        /// double.ToString(), which follows the current culture, so 1.5 may appear as "1,5" on some
        /// devices.
        /// </summary>
        public override void OnLogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId)
        {
            Log("Flurry.purchase", new Dictionary<string, string>
            {
                { "fl.ProductName", productName },
                { "fl.ProductID", productId },
                { "fl.Quantity", quantity.ToString() },
                { "fl.Price", price.ToString() },
                { "fl.Currency", currency },
                { "fl.TransactionIdentifier", transactionId }
            });
        }

        /// <summary>
        /// A null container throws instead of logging. Otherwise the extension turns it into a list
        /// of events that is logged in order.
        /// </summary>
        public override void LogFightResult(BattleStatisticsContainer container)
        {
            if (container == null)
            {
                throw new System.Exception("LogFightResult, argument is null!");
            }

            LogExtension(_fencingStatExtension.GetLogBattleResult(container));
        }

        public override void LogChangeStyle()
        {
            Log("AmountOfChangeStyle");
        }

        public override void LogChangeEquipment()
        {
            Log("AmountOfChangeEquipment");
        }

        public override void LogFightTimer(bool isStart)
        {
            Log("FightTimer");
        }

        /// <summary>
        /// The single name from the extension goes straight to Log, without the empty-name check
        /// that LogExtension applies.
        /// </summary>
        public override void LogFightAction(S.BattleActionSlot slot)
        {
            Log(_fencingStatExtension.GetLogFightAction(slot));
        }

        public override void LogUnlockCampaignEvent(string numberLevel)
        {
            Log("UnlockEvent", new Dictionary<string, string>()
            {
                { "number",  numberLevel }
            });
        }

        /// <summary>
        /// Sends two batches, first the level's start-fight events and then the state events for
        /// the level's event state. levelState must not be null.
        /// </summary>
        public override void LogStartFight(CampaignLevelState levelState)
        {
            LogExtension(_fencingStatExtension.GetLogStartFight(levelState.CurrentLevel));
            LogExtension(_fencingStatExtension.GetStateStartFight(levelState.EventState, levelState.CurrentLevel));
        }

        public override void LogCompletedMission()
        {
            Log("AmountOfCompletedMissions");
        }

        public override void LogAmountOfFightTournament()
        {
            Log("StartFightInTournament");
        }

        /// <summary>
        /// Both prize names must be non-null even though only one is sent. The in-game amount wins
        /// whenever it is 0 or more. For example, Ingame 50 and Real 10 sends logIngame with "50",
        /// Ingame -1 and Real 10 sends logReal with "10", and both negative sends nothing.
        /// </summary>
        public override void LogGetPrize(RevenueType revenueType, PestelLib.SharedLogic.Defs.RevenueDef revenueDef)
        {
            var completedPrize = _fencingStatExtension.GetLogCompletedPrize(revenueType);

            if (completedPrize.logReal == null || completedPrize.logIngame == null)
            {
                throw new System.Exception("LogCompletedRevenue, value is null");
            }

            if (revenueDef.Ingame >= 0)
            {
                Log(completedPrize.logIngame, new Dictionary<string, string>()
                {
                    { "number",  revenueDef.Ingame.ToString() }
                });
            }
            else if (revenueDef.Real >= 0)
            {
                Log(completedPrize.logReal, new Dictionary<string, string>()
                {
                    { "number",  revenueDef.Real.ToString() }
                });
            }
        }

        /// <summary>
        /// Each card purchase produces two events, a plain counter and one that carries the price.
        /// </summary>
        public override void LogPurchaseCard(int price)
        {
            Log("AmountOfCardsPurchased");
            Log("AmountOfCardsPurchaseForIngame", new Dictionary<string, string>()
            {
                { "price", price.ToString() }
            });
        }

        /// <summary>
        /// The event name ends with the localized package name, so it depends on what the
        /// localization lookup returns for packageDef.Name.
        /// </summary>
        public override void LogBuyCardPackage(PestelLib.SharedLogic.Defs.CardPackageDef packageDef)
        {
            Log("AmountOfCardPackage_" + _localizationData.Get(packageDef.Name));
        }

        /// <summary>
        /// Only soft-money spending is reported, and every other money type is ignored.
        /// </summary>
        public override void LogSpentMoney(S.MoneyType moneyType, int price)
        {
            if (moneyType == S.MoneyType.SoftMoney)
            {
                Log("AmountOfSpentIngame", new Dictionary<string, string>()
                {
                    { "price", price.ToString() }
                });
            }
        }

        public override void LogBuyStyle()
        {
            Log("AmountOfBuyStyle");
        }

        /// <summary>
        /// The first event's name comes from the extension and is skipped if empty. The second is
        /// always sent with a value such as "SoftMoney_100", built from the enum name and the
        /// price.
        /// </summary>
        public override void LogBuyMoney(S.MoneyType moneyType, int price)
        {
            LogExtension(_fencingStatExtension.GetLogBuyMoney(moneyType), new Dictionary<string, string>()
            {
                { "price", price.ToString() }
            });
            Log("AmountOfButMoneyForSlot", new Dictionary<string, string>
            {
                { "moneyTypeAndPrice", moneyType + "_" + price }
            });
        }

        public override void LogUpdatedShopCards()
        {
            Log("AmountOfUpdatedShopCards");
        }

        public override void LogFacebookLogin()
        {
            Log("AmountOfFacebookLogin");
        }

        public override void LogFacebookLogout()
        {
            Log("AmountOfFacebookLogout");
        }

        public override void LogTransitionInEquipment(Transition transition)
        {
            LogExtension(_fencingStatExtension.GetLogTransitionEquipment(transition));
        }

        public override void LogTransitionInStyle(Transition transition)
        {
            LogExtension(_fencingStatExtension.GetLogTransitionStyle(transition));
        }

        public override void LogTransitionInShop(Transition transition)
        {
            LogExtension(_fencingStatExtension.GetLogTransitionShop(transition));
        }

        public override void LogStartFeatureTutorial()
        {
            Log("StartFeatureTutorial");
        }

        public override void LogFinishFeatureTutorial()
        {
            Log("EndFeatureTutorial");
        }

        public override void LogStartSecondFight()
        {
            Log("StartSecondFight");
        }

        public override void LogPolicyPopupOpenend()
        {
            Log("PolicyPopupOpenend");
        }

        public override void LogAcceptPolicy()
        {
            Log("AcceptPolicy");
        }

        public override void LogStartTutorialIntro()
        {
            Log("StartTutorialIntro");
        }

        /// <summary>
        /// A null message id is ignored, and any other id is expanded by the extension into zero or
        /// more events.
        /// </summary>
        public override void LogMessagesByTutorialIntro(string idMessage)
        {
            if (idMessage == null)
            {
                return;
            }
            LogExtension(_fencingStatExtension.GetLogMessageByPhase(idMessage));
        }

        /// <summary>
        /// Logs only the first showing (currentRepeats 0) of the attack-objective message in the
        /// fight-basics tutorial when isType is true. Every other combination is ignored.
        /// </summary>
        public override void LogTutorialBasicShowMessage(S.CampaignEventType eventType, string idText, bool isType, int currentRepeats)
        {
            if (eventType == S.CampaignEventType.TutorialFightBasics && idText == "tutorial_fight_basics_attack_obj" && isType == true && currentRepeats == 0)
            {
                Log("MessageInCornerOfScreen");
            }
        }

        public override void LogEnterRegistartionScreen()
        {
            Log("EnterRegistartionScreen");
        }

        public override void LogShowInputNameField()
        {
            Log("ShowInputNameField");
        }

        public override void LogHideInputNameField()
        {
            Log("HideInputNameField");
        }

        /// <summary>
        /// Sends the registered player id as the "playerId" parameter.
        /// </summary>
        public override void LogPlayerId(int playerId)
        {
            Log("RegistrationId: ", new Dictionary<string, string>()
            {
                { "playerId", playerId.ToString() }
            });
        }

        public override void LogGoToMenuByTutorial()
        {
            Log("GoToMenuByTutorial");
        }

        public override void LogGoToCampaignByTutorial()
        {
            Log("GoToCampaignByTutorial");
        }

        public override void LogFirstEquipedByTutorial()
        {
            Log("FirstEquipByTutorial");
        }

        public override void LogTransitionInShopByTutorial()
        {
            Log("TransitionInShopByTutorial");
        }

        public override void LogTransitionInEquipedByTutorial()
        {
            Log("TransitionInEquipedByTutorial");
        }

        public override void LogEquipLightning()
        {
            Log("EquipLightning");
        }

        public override void LogBonusDeparture()
        {
            Log("BonusDeparture");
        }

        public override void LogTransitionStyleByTutorial()
        {
            Log("TransitionStyleByTutorial");
        }
    }
}
