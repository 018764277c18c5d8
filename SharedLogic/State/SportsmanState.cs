// The game's shared logic: the player's saved state (serialized as JSON) and the data it holds.
using System.Collections.Generic;

namespace S
{
    public class SportsmanState
    {
        public int UserId;
        public int CommandSerialNumber;
        public int Version;
        public long CreationTimestamp;
        public int RandomSeed;

        // identity
        public string Name;
        public string FacebookId;
        public string PlayGamesId;
        public string Banner;
        public string Country;
        public string HomeCountry;
        public PlayerChar Character;
        public int Experience;
        public List<string> VisitedMenus = new List<string>();
        public List<string> SpottedItems = new List<string>();

        // money and energy
        public int Ingame;
        public int Real;
        public int TowerMoney;
        public int Energy;
        public long EnergyTimestamp;
        public bool HasSpentEnergy;
        public long EnergyAdTimestamp;

        // item cards
        public List<ItemCardState> OwnedCards = new List<ItemCardState>();
        public List<ItemCardState> EquippedCards = new List<ItemCardState>();
        public List<string> NewCards = new List<string>();
        public List<SlotState> SlotStates = new List<SlotState>();
        public List<ShopCardSlot> ShopSlots = new List<ShopCardSlot>();
        public long ShopRefreshTimestamp;
        public bool ShopVisited;
        public List<string> Properties = new List<string>();

        // styles and battle actions
        public string CurrentStyleId;
        public List<ItemStyle> Styles = new List<ItemStyle>();
        public List<BattleActionState> OpenedActions = new List<BattleActionState>();

        // campaign
        public List<LevelState> Levels = new List<LevelState>();
        public List<string> ReceivedMessageEvents = new List<string>();
        public List<CampaignEventType> PlayedEventTypes = new List<CampaignEventType>();
        public List<string> UnlockedLockers = new List<string>();
        public bool IsUnlockTierSequenceActive;
        public bool NewLevelAnimationPassed;

        // quests
        public List<QuestState> Quests = new List<QuestState>();
        public List<QuestState> PvpQuests = new List<QuestState>();

        // tutorial
        public List<TutorialFlags> TutorialFlags = new List<TutorialFlags>();
        public List<TutorialActionFlags> LearnedActions = new List<TutorialActionFlags>();
        public List<MetaTutorialNewPlayersFlags> MetaTutorialNewPlayersFlags = new List<MetaTutorialNewPlayersFlags>();
        public List<MetaTutorialOldPlayersFlags> MetaTutorialOldPlayersFlags = new List<MetaTutorialOldPlayersFlags>();
        public ConcentrationTutorialPassedState ConcentrationTutorialState;

        // pvp
        public PvpState Pvp = new PvpState();

        // club
        public List<ClubMissionState> ClubMissions = new List<ClubMissionState>();
        public int ClubFriendsCount;

        // mk tower
        public List<MkTowerState> TowerStates = new List<MkTowerState>();
        public MkTowerMode MkTowerMode;

        // daily rewards and compensation
        public int DailyRewardDay;
        public long DailyRewardTimestamp;
        public bool CompensationGiven;

        // statistics
        public int Wins;
        public int Losses;
        public int TotalMoneyEarned;
        public PlayerStatistics Statistics = new PlayerStatistics();

        // notifications waiting for the client
        public List<NotificationContainer> Notifications = new List<NotificationContainer>();
    }

    public class ItemCardState
    {
        public string Id;
        public int Quantity;
        public int Level;
        public bool IsNew;
    }

    public class BattleActionState
    {
        public BattleActionType Type;
        public bool IsActivated;
    }

    public class LevelState
    {
        public string Id;
        public EventState EventState;
        public string OldId;
        public int Stage;
        public int Wins;
        public bool RevenueReceived;
    }

    public class ItemStyle
    {
        public string Id;
        public ItemStyleState StateStyle;
        public int Level;
        public int Experience;
    }

    public class SlotState
    {
        public ItemCardType Type;
        public bool IsNew;
    }

    public class ShopCardSlot
    {
        public string CardId;
        public int Quantity;
        public ShopCardSlotPurchaseState PurchaseState;
    }

    public class QuestState
    {
        public string Id;
        public int Completed;
        public bool IsCompleted;
        public bool RevenueUsed;
        public long Timestamp;
    }

    public class PvpState
    {
        public List<PvpOpponent> Opponents = new List<PvpOpponent>();
        public string CurrentTournamentId;
        public string LastVisitedTournamentId;
        public int Rating;
        public int TournamentRating;
        public long TournamentTimestamp;
        public List<string> ReceivedPrizes = new List<string>();
        public string FacebookOpponentId;
        public int PlayedGames;
        public List<PvpTournamentPlayer> TournamentPlayers = new List<PvpTournamentPlayer>();
        public List<int> TournamentOpponents = new List<int>();
        public int FightsRemain;
        public long EloTournamentTimestamp;
    }

    public class PvpTournamentPlayer
    {
        public int UserId;
        public string Name;
        public PvpRating Rating = new PvpRating();
    }

    public class PvpRating
    {
        public int Rating;
        public int PlayedGames;
    }

    public class PvpOpponent
    {
        public int PlayerId;
    }

    public class ClubMissionState
    {
        public string Id;
        public bool WasStarted;
        public long Timestamp;
        public bool Result;
        public bool IsCompleted;
        public bool RevenueGiven;
        public List<string> Friends = new List<string>();
    }

    public class MkTowerState
    {
        public MkTowerMode MkTowerMode;
        public bool UnlockedMode;
        public bool IsStarted;
        public int CurrentEventIndex;
        public int TowerLevel;
        public int LastTowerLevel;
        public int TotalWins;
        public int Points;
        public bool Completed;
        public int AgainStep;
        public List<TowerStep> Steps = new List<TowerStep>();
    }

    public class TowerStep
    {
        public string StepId;
        public bool IsPassed;
        public bool IsRevenueGetted;
    }

    public class Vect3
    {
        public float X;
        public float Y;
        public float Z;

        public Vect3()
        {
        }

        public Vect3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
