// The game's shared logic: the command envelope sent to the server (one property set per command) and a batch of them.
using System.Collections.Generic;

namespace S
{
    public class Command
    {
        public long SerialNumber { get; set; }
        public long Timestamp { get; set; }
        public CommanOpenNewStyle CommanOpenNewStyle { get; set; }
        public CommanPvpUpdateTournament CommanPvpUpdateTournament { get; set; }
        public CommandActionLearned CommandActionLearned { get; set; }
        public CommandAgainTowerRoundUse CommandAgainTowerRoundUse { get; set; }
        public BuyCardsPackage BuyCardsPackage { get; set; }
        public CommandBuyMoney CommandBuyMoney { get; set; }
        public CommandBuyProperty CommandBuyProperty { get; set; }
        public CommandCardShopIsViseted CommandCardShopIsViseted { get; set; }
        public CommandChangeSlotState CommandChangeSlotState { get; set; }
        public CommandCheckClubFriendsCount CommandCheckClubFriendsCount { get; set; }
        public CommandCheckCollectEquip CommandCheckCollectEquip { get; set; }
        public CommandCheckQuestMaxUpgradeEquip CommandCheckQuestMaxUpgradeEquip { get; set; }
        public CommandCheckQuestUpgradeEquip CommandCheckQuestUpgradeEquip { get; set; }
        public CommandClaimDailyReward CommandClaimDailyReward { get; set; }
        public CommandClearOldLevelId CommandClearOldLevelId { get; set; }
        public CommandClubCompleteMission CommandClubCompleteMission { get; set; }
        public CommandClubGiveRevenue CommandClubGiveRevenue { get; set; }
        public CommandClubMissionCompletedNotification CommandClubMissionCompletedNotification { get; set; }
        public CommandClubRemoveMissionsWithFriends CommandClubRemoveMissionsWithFriends { get; set; }
        public CommandClubStartMission CommandClubStartMission { get; set; }
        public CommandClubUpdateAvailableMissions CommandClubUpdateAvailableMissions { get; set; }
        public CommandCoachQuestionNotification CommandCoachQuestionNotification { get; set; }
        public CommandCompleteQuest CommandCompleteQuest { get; set; }
        public CommandCompleteQuestUseFocus CommandCompleteQuestUseFocus { get; set; }
        public CommandDebugDailyReward CommandDebugDailyReward { get; set; }
        public CommandDeleteQuest CommandDeleteQuest { get; set; }
        public CommandEndTower CommandEndTower { get; set; }
        public CommandEnergyBuyFull CommandEnergyBuyFull { get; set; }
        public CommandEnteredLeaderboardScreen CommandEnteredLeaderboardScreen { get; set; }
        public CommandEquipCard CommandEquipCard { get; set; }
        public CommandEquipCardWithoutOwning CommandEquipCardWithoutOwning { get; set; }
        public CommandGetQuestRevenue CommandGetQuestRevenue { get; set; }
        public CommandGetRewardCardsNotification CommandGetRewardCardsNotification { get; set; }
        public CommandGetTowerStepRevenue CommandGetTowerStepRevenue { get; set; }
        public CommandGiveCompensation CommandGiveCompensation { get; set; }
        public CommandHasSpendEnergySet CommandHasSpendEnergySet { get; set; }
        public CommandIncreaseQuestCompletedNumber CommandIncreaseQuestCompletedNumber { get; set; }
        public CommandInviteFriendToClub CommandInviteFriendToClub { get; set; }
        public CommandMenuUnlockNotification CommandMenuUnlockNotification { get; set; }
        public CommandMessageBoxEventNotification CommandMessageBoxEventNotification { get; set; }
        public CommandMessageBoxNotification CommandMessageBoxNotification { get; set; }
        public CommandMessageEventReceived CommandMessageEventReceived { get; set; }
        public CommandMkBattleStarted CommandMkBattleStarted { get; set; }
        public CommandMkTowerNotification CommandMkTowerNotification { get; set; }
        public CommandMkTowerUnlockAllModes CommandMkTowerUnlockAllModes { get; set; }
        public CommandMkTowerWatchAd CommandMkTowerWatchAd { get; set; }
        public CommandMoneyReceiveNotification CommandMoneyReceiveNotification { get; set; }
        public CommandMoveUnlockNotification CommandMoveUnlockNotification { get; set; }
        public CommandNewLevelAnimationPassed CommandNewLevelAnimationPassed { get; set; }
        public CommandOverrideUserId CommandOverrideUserId { get; set; }
        public CommandPlayGamesLogin CommandPlayGamesLogin { get; set; }
        public CommandProcessStateVersion CommandProcessStateVersion { get; set; }
        public CommandPurchaseShopCard CommandPurchaseShopCard { get; set; }
        public CommandPvpNewTournamentNotification CommandPvpNewTournamentNotification { get; set; }
        public CommandPvpPrizeNotification CommandPvpPrizeNotification { get; set; }
        public CommandPvpProcessResults CommandPvpProcessResults { get; set; }
        public CommandQuestNotification CommandQuestNotification { get; set; }
        public CommandQuestRegisterBattleAction CommandQuestRegisterBattleAction { get; set; }
        public CommandRefreshShopCards CommandRefreshShopCards { get; set; }
        public CommandRefreshShopCardsForMoney CommandRefreshShopCardsForMoney { get; set; }
        public CommandRefreshShopCardsSoft CommandRefreshShopCardsSoft { get; set; }
        public CommandRegisterBlock CommandRegisterBlock { get; set; }
        public CommandRegisterQuestNonStopAttack CommandRegisterQuestNonStopAttack { get; set; }
        public CommandRegisterSuperFastAttack CommandRegisterSuperFastAttack { get; set; }
        public CommandRegistration CommandRegistration { get; set; }
        public CommandRemoveClubMission CommandRemoveClubMission { get; set; }
        public CommandRemoveNotificationToIndex CommandRemoveNotificationToIndex { get; set; }
        public CommandRerollQuests CommandRerollQuests { get; set; }
        public CommandResetCampaignStep CommandResetCampaignStep { get; set; }
        public CommandResetShowed CommandResetShowed { get; set; }
        public CommandSetActionActive CommandSetActionActive { get; set; }
        public CommandSetCardAsNotNew CommandSetCardAsNotNew { get; set; }
        public CommandSetEventTypePlayed CommandSetEventTypePlayed { get; set; }
        public CommandSetFacebookOpponentId CommandSetFacebookOpponentId { get; set; }
        public CommandSetGender CommandSetGender { get; set; }
        public CommandSetItemSpotted CommandSetItemSpotted { get; set; }
        public CommandSetLastVisitedTournamentId CommandSetLastVisitedTournamentId { get; set; }
        public CommandSetMenuVisited CommandSetMenuVisited { get; set; }
        public CommandSetMode CommandSetMode { get; set; }
        public CommandSetNewPlayerMetaTutorialStepPassed CommandSetNewPlayerMetaTutorialStepPassed { get; set; }
        public CommandSetOldPlayerMetaTutorialStepPassed CommandSetOldPlayerMetaTutorialStepPassed { get; set; }
        public CommandSetPvpState CommandSetPvpState { get; set; }
        public CommandSetStyle CommandSetStyle { get; set; }
        public CommandSetTierUnlockSequence CommandSetTierUnlockSequence { get; set; }
        public CommandStartTower CommandStartTower { get; set; }
        public CommandStyleLevelUpNotification CommandStyleLevelUpNotification { get; set; }
        public CommandTournamentProcessResults CommandTournamentProcessResults { get; set; }
        public CommandTournamentTryUpdate CommandTournamentTryUpdate { get; set; }
        public CommandTutorInfoPassed CommandTutorInfoPassed { get; set; }
        public CommandUnlockAll CommandUnlockAll { get; set; }
        public CommandUnlockLocker CommandUnlockLocker { get; set; }

        public static Command Wrap(object command)
        {
            var envelope = new Command();
            var property = typeof(Command).GetProperty(command.GetType().Name);
            if (property != null && property.PropertyType == command.GetType())
            {
                property.SetValue(envelope, command, null);
            }
            return envelope;
        }

        public object Unwrap()
        {
            foreach (var property in typeof(Command).GetProperties())
            {
                if (property.PropertyType == typeof(long))
                {
                    continue;
                }
                var value = property.GetValue(this, null);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }
    }

    public class CommandBatch
    {
        public List<Command> commandsList = new List<Command>();
    }

    public class NotificationContainer
    {
        public CommandClubGiveRevenue CommandClubGiveRevenue { get; set; }
        public CommandClubMissionCompletedNotification CommandClubMissionCompletedNotification { get; set; }
        public CommandCoachQuestionNotification CommandCoachQuestionNotification { get; set; }
        public CommandGetRewardCardsNotification CommandGetRewardCardsNotification { get; set; }
        public CommandMenuUnlockNotification CommandMenuUnlockNotification { get; set; }
        public CommandMessageBoxEventNotification CommandMessageBoxEventNotification { get; set; }
        public CommandMessageBoxNotification CommandMessageBoxNotification { get; set; }
        public CommandMkTowerNotification CommandMkTowerNotification { get; set; }
        public CommandMoneyReceiveNotification CommandMoneyReceiveNotification { get; set; }
        public CommandMoveUnlockNotification CommandMoveUnlockNotification { get; set; }
        public CommandPvpNewTournamentNotification CommandPvpNewTournamentNotification { get; set; }
        public CommandPvpPrizeNotification CommandPvpPrizeNotification { get; set; }
        public CommandQuestNotification CommandQuestNotification { get; set; }
        public CommandStyleLevelUpNotification CommandStyleLevelUpNotification { get; set; }
        public CommanOpenNewStyle CommanOpenNewStyle { get; set; }

    }
}
