/*
 * Unity component behind the daily rewards screen. Awake creates the view model and binds it to
 * the root UI context. Start runs after dependency injection: it fills one item per daily reward
 * definition and subscribes to the rewards module's reward-given event. GetReward closes the
 * screen and sends the claim command. When the shared logic raises the reward event, a splash
 * message box is shown for currency or locker rewards and is filled with the revenue.
 */
using System.Linq;
using PestelLib.SharedLogic.Defs;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class DailyRewardsScreen : MonoBehaviour
    {
        private DailyRewardContext _viewModel;
        [Dependency]
        private PestelLib.UI.Gui _gui;
        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
        [Dependency]
        private PestelLib.Localization.LocalizationData _localizationData;
        [Dependency]
        private PestelLib.SharedLogicClient.CommandProcessor _commandProcessor;

        private void Awake()
        {
            // Model is set to this component, so the context refers back to the screen.
            _viewModel = new DailyRewardContext { Model = this };
            GetComponent<UIRootContext>().SetContext(_viewModel);
        }

        private void Start()
        {
            // Fields marked Dependency are filled only by this call, so every use of them below
            // must come after it.
            ContainerHolder.Container.BuildUp(this);

            _sharedLogicCore.Context.DailyRewardsModule.OnDailyRewardGiven += OnDailyRewardGiven;

            // The loop runs by count and finds each day by Day == i + 1, so items are added in day
            // order whatever the definition order is. Days must run from 1 to Count with no gaps,
            // because First throws when a day is missing.
            for (int i = 0; i < _sharedLogicCore.Defs.DailyRewards.Count; ++i)
            {
                var def = _sharedLogicCore.Defs.DailyRewards.First(x => x.Day == (i + 1));
                // The revenue is matched by the definition's RevenueId; First throws if no revenue
                // has that Id.
                var rev = _sharedLogicCore.Defs.Revenues.First(x => x.Id == def.RevenueId);
                _viewModel.Rewards.Add(new DailyRewardItemContext
                {
                    DayCaption = string.Format(_localizationData.Get("daily_reward_day_num"), def.Day),
                    DayNum = def.Day,
                    Description = _localizationData.Get(rev.Description),
                    Icon = rev.Icon,
                    PastDay = (def.Day < _sharedLogicCore.Context.DailyRewardsModule.GetCurrentDay())
                });
                // The current day's item becomes the selected one. For example, with current day
                // 3, items for days 1 and 2 are PastDay and index 2 is selected.
                if (def.Day == _sharedLogicCore.Context.DailyRewardsModule.GetCurrentDay()) _viewModel.Rewards.SelectItem(i);
                _viewModel.CurrentDay = _sharedLogicCore.Context.DailyRewardsModule.GetCurrentDay();
            }
        }

        private void OnDestroy() => _sharedLogicCore.Context.DailyRewardsModule.OnDailyRewardGiven -= OnDailyRewardGiven;

        [BindableMethod]
        public void GetReward()
        {
            _gui.Close(gameObject);

            _commandProcessor.ExecuteCommand(new S.CommandClaimDailyReward());
        }

        private void OnDailyRewardGiven(RevenueDef revenueDef)
        {
            MessageBoxScreen messageBoxScreen = null;

            // Currency rewards, where the in-game or real amount is above zero, take precedence;
            // the locker check is reached only when both amounts are zero.
            if (revenueDef.Ingame > 0 || revenueDef.Real > 0)
            {
                messageBoxScreen = MessageBoxScreen.Show(null, null, null,
                    "unlock_yes",
                    () => { },
                    () => { },
                    () => { },
                    "RewardSplashScreen");
            }
            else if (!string.IsNullOrEmpty(revenueDef.LockerId))
            {
                messageBoxScreen = MessageBoxScreen.Show(null, null, null,
                    "splash_button",
                    () => { },
                    () =>
                    {
                        var gender = _sharedLogicCore.Context.Queries.Gender;
                        var customizationScreen = _gui.Show<CustomizationScreen>(isOverride: false,
                            shouldOverrideIfAlreadyOpened: true,
                            isReopen: false);
                        var banner = _sharedLogicCore.Defs.Banners.FirstOrDefault(x => x.Id == revenueDef.LockerId);
                        if (banner == null)
                        {
                            var def = _sharedLogicCore.Defs.CustomizationDefs.FirstOrDefault(x => x.Gender == gender && x.LockerId == revenueDef.LockerId);
                        }
                    },
                    () => { },
                    "RewardSplashScreen");
            }

            // Any other revenue shows no message box.
            if (messageBoxScreen == null) return;

            // This relies on the shown message box carrying a MessageBoxRevenueScreen component,
            // which is given the revenue to display.
            var messageBoxRevenueScreen = messageBoxScreen.GetComponent<MessageBoxRevenueScreen>();
            messageBoxRevenueScreen.SetRevenue(revenueDef);
        }
    }
}
