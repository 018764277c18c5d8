// The game's shared logic: the commands the client executes on the shared logic (data classes; SharedLogicCore.Process runs them).
using System.Collections.Generic;

namespace S
{
    public class CommanOpenNewStyle
    {
        public string StyleId;
    }

    public class CommanPvpUpdateTournament
    {
    }

    public class CommandActionLearned
    {
        public TutorialActionFlags Flag;
    }

    public class CommandAgainTowerRoundUse
    {
    }

    public class BuyCardsPackage
    {
        public string PackageId;
    }

    public class CommandBuyMoney
    {
        public string PacketId;
    }

    public class CommandBuyProperty
    {
        public string PropertyId;
    }

    public class CommandCardShopIsViseted
    {
    }

    public class CommandChangeSlotState
    {
        public SlotState slotState;
    }

    public class CommandCheckClubFriendsCount
    {
        public int FriendCount;
    }

    public class CommandCheckCollectEquip
    {
        public List<string> ItemCardsId = new List<string>();
    }

    public class CommandCheckQuestMaxUpgradeEquip
    {
    }

    public class CommandCheckQuestUpgradeEquip
    {
    }

    public class CommandClaimDailyReward
    {
    }

    public class CommandClearOldLevelId
    {
    }

    public class CommandClubCompleteMission
    {
        public string MissionId;
    }

    public class CommandClubGiveRevenue
    {
        public string MissionId;
        public string RevenueId;
    }

    public class CommandClubMissionCompletedNotification
    {
        public string MissionId;
    }

    public class CommandClubRemoveMissionsWithFriends
    {
    }

    public class CommandClubStartMission
    {
        public string MissionId;
        public List<SportsmanState> Friends = new List<SportsmanState>();
    }

    public class CommandClubUpdateAvailableMissions
    {
    }

    public class CommandCoachQuestionNotification
    {
        public CoachQestionType questionType;
    }

    public class CommandCompleteQuest
    {
        public string QuestId;
    }

    public class CommandCompleteQuestUseFocus
    {
        public int CounterOfUseFocus;
    }

    public class CommandDebugDailyReward
    {
    }

    public class CommandDeleteQuest
    {
        public string QuestId;
    }

    public class CommandEndTower
    {
    }

    public class CommandEnergyBuyFull
    {
    }

    public class CommandEnteredLeaderboardScreen
    {
    }

    public class CommandEquipCard
    {
        public ItemCardState itemCardState;
    }

    public class CommandEquipCardWithoutOwning
    {
        public ItemCardState itemCardState;
    }

    public class CommandGetQuestRevenue
    {
        public string QuestId;
    }

    public class CommandGetRewardCardsNotification
    {
        public List<CardState> rewardCards = new List<CardState>();
        public RewardScreenState rewardScreenState;
        public string PackageType;
    }

    public class CommandGetTowerStepRevenue
    {
        public string stepId;
    }

    public class CommandGiveCompensation
    {
    }

    public class CommandHasSpendEnergySet
    {
        public bool value;
    }

    public class CommandIncreaseQuestCompletedNumber
    {
        public string QuestId;
        public int Increment;
    }

    public class CommandInviteFriendToClub
    {
    }

    public class CommandMenuUnlockNotification
    {
        public string menuId;
    }

    public class CommandMessageBoxEventNotification
    {
        public string MessageId;
        public string ModelId;
        public NotificationMessageType NotificationMessageType;
        public EloRatingGameResult GameResult;
    }

    public class CommandMessageBoxNotification
    {
        public string Caption;
        public string Description;
        public string AAction;
        public string BAction;
        public MessageEventSenderType MessageEventSenderType;
    }

    public class CommandMessageEventReceived
    {
        public string MessageEventId;
    }

    public class CommandMkBattleStarted
    {
    }

    public class CommandMkTowerNotification
    {
        public TowerMessage TowerMessage;
        public MkTowerMode MkTowerMode;
    }

    public class CommandMkTowerUnlockAllModes
    {
    }

    public class CommandMkTowerWatchAd
    {
    }

    public class CommandMoneyReceiveNotification
    {
        public string revenueId;
    }

    public class CommandMoveUnlockNotification
    {
        public string actionName;
        public string slotName;
    }

    public class CommandNewLevelAnimationPassed
    {
    }

    public class CommandOverrideUserId
    {
        public int NewId;
    }

    public class CommandPlayGamesLogin
    {
        public string PlayGamesUserId;
    }

    public class CommandProcessStateVersion
    {
    }

    public class CommandPurchaseShopCard
    {
        public int SlotId;
    }

    public class CommandPvpNewTournamentNotification
    {
        public string TournamentId;
    }

    public class CommandPvpPrizeNotification
    {
        public string PvpTournamentStepId;
    }

    public class CommandPvpProcessResults
    {
        public EloRatingGameResult Result;
        public string CurrentLevel;
        public int PlayerHits;
        public int OpponentHits;
        public int PlayerPoints;
        public int OpponentPoints;
        public int Blocks;
        public bool DefendActionUsed;
    }

    public class CommandQuestNotification
    {
        public string QuestId;
    }

    public class CommandQuestRegisterBattleAction
    {
        public BattleActionType ActionType;
        public bool IsFirst;
        public string LevelId;
    }

    public class CommandRefreshShopCards
    {
    }

    public class CommandRefreshShopCardsForMoney
    {
    }

    public class CommandRefreshShopCardsSoft
    {
    }

    public class CommandRegisterBlock
    {
        public int CountOfBlocks;
        public string LevelId;
    }

    public class CommandRegisterQuestNonStopAttack
    {
    }

    public class CommandRegisterSuperFastAttack
    {
        public int Counter;
    }

    public class CommandRegistration
    {
        public string Name;
        public string Country;
        public bool SetHomeCountry;
    }

    public class CommandRemoveClubMission
    {
        public string MissionId;
    }

    public class CommandRemoveNotificationToIndex
    {
        public int index;
    }

    public class CommandRerollQuests
    {
    }

    public class CommandResetCampaignStep
    {
        public CampaignTier Tier;
        public int Step;
    }

    public class CommandResetShowed
    {
    }

    public class CommandSetActionActive
    {
        public BattleActionType ActionType;
    }

    public class CommandSetCardAsNotNew
    {
        public string cardId;
    }

    public class CommandSetEventTypePlayed
    {
        public CampaignEventType EventType;
        public string CurrentLevel;
    }

    public class CommandSetFacebookOpponentId
    {
        public string FacebookId;
    }

    public class CommandSetGender
    {
        public PlayerChar Gender;
    }

    public class CommandSetItemSpotted
    {
        public string ItemId;
    }

    public class CommandSetLastVisitedTournamentId
    {
        public string TournamentId;
    }

    public class CommandSetMenuVisited
    {
        public string MenuId;
    }

    public class CommandSetMode
    {
        public MkTowerMode SetMode;
    }

    public class CommandSetNewPlayerMetaTutorialStepPassed
    {
        public MetaTutorialNewPlayersFlags flag;
    }

    public class CommandSetOldPlayerMetaTutorialStepPassed
    {
        public MetaTutorialOldPlayersFlags flag;
    }

    public class CommandSetPvpState
    {
        public PvpState PvpState;
    }

    public class CommandSetStyle
    {
        public string StyleId;
    }

    public class CommandSetTierUnlockSequence
    {
        public bool IsSequenceActive;
    }

    public class CommandStartTower
    {
    }

    public class CommandStyleLevelUpNotification
    {
        public string StyleId;
    }

    public class CommandTournamentProcessResults
    {
        public int OpponentUid;
        public EloRatingGameResult Result;
    }

    public class CommandTournamentTryUpdate
    {
    }

    public class CommandTutorInfoPassed
    {
        public TutorialFlags Flag;
    }

    public class CommandUnlockAll
    {
        public CommandPvpProcessResults CommandPvpProcessResults;
        public bool unlockAll;
        public int ingameAmount;
        public int realAmount;
        public int expAmount;
    }

    public class CommandUnlockLocker
    {
        public string LockerId;
    }
}
