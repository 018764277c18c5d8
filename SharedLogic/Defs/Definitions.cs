// The game's shared logic: the game definitions (balance data), loaded from the definitions data file (JSON).
using System.Collections.Generic;
using Newtonsoft.Json;
using S;

namespace PestelLib.SharedLogic.Defs
{
    public class Definitions
    {
        public ConstantSettings ConstantSettings = new ConstantSettings();
        public NewPlayerDef NewPlayer = new NewPlayerDef();

        public List<LocaleDef> Locales = new List<LocaleDef>();
        public List<CountryDef> Countries = new List<CountryDef>();
        public List<CityDef> Cities = new List<CityDef>();
        public List<OpponentNameDef> OpponentNames = new List<OpponentNameDef>();
        public List<StyleDef> Styles = new List<StyleDef>();
        public List<BattleActionDef> ActionDefs = new List<BattleActionDef>();
        public List<AISettingsDef> AiSettingsDefs = new List<AISettingsDef>();
        public List<AIBehaviorDef> AiBehaviorDefs = new List<AIBehaviorDef>();
        public List<CampaignTierDef> LevelTiers = new List<CampaignTierDef>();
        public List<CampaignLevelDef> LevelDefs = new List<CampaignLevelDef>();
        public List<CampaignEventData> CampaignEventData = new List<CampaignEventData>();
        public List<ItemCardDef> ItemCards = new List<ItemCardDef>();
        public List<ItemCardPresetDef> ItemCardPresets = new List<ItemCardPresetDef>();
        public List<ItemCardGroupDef> ItemCardGroups = new List<ItemCardGroupDef>();
        public List<CardTagDef> CardTags = new List<CardTagDef>();
        public List<CardPackageDef> CardPackage = new List<CardPackageDef>();
        public List<CardDropDef> CardDrops = new List<CardDropDef>();
        public List<ShopCardSlotDef> ShopCardSlots = new List<ShopCardSlotDef>();
        public List<BankCardsDef> BankCards = new List<BankCardsDef>();
        public List<QuestDef> Quests = new List<QuestDef>();
        public List<RevenueDef> Revenues = new List<RevenueDef>();
        public List<LockerDef> LockerDefs = new List<LockerDef>();
        public List<MenuButtonDef> MenuButtons = new List<MenuButtonDef>();
        public List<MessageEventDef> MessageEvents = new List<MessageEventDef>();
        public List<TournamentDef> Tournaments = new List<TournamentDef>();
        public List<TournamentStepDef> TournamentSteps = new List<TournamentStepDef>();
        public List<TowerStepDef> TowerStepDefs = new List<TowerStepDef>();
        public List<TowerAgainRoundPriceDef> TowerAgainRoundPriceDefs = new List<TowerAgainRoundPriceDef>();
        public List<ClubMission> ClubMission = new List<ClubMission>();
        public List<ClubMissionSlot> ClubMissionSlots = new List<ClubMissionSlot>();
        public List<WeaponDef> WeaponDefs = new List<WeaponDef>();
        public List<PropertyDef> PropertyDefs = new List<PropertyDef>();
        public List<BannerDef> Banners = new List<BannerDef>();
        public List<CustomizationDef> CustomizationDefs = new List<CustomizationDef>();
        public List<CustomizationColorDef> CustomizationColors = new List<CustomizationColorDef>();
        public List<DailyRewardDef> DailyRewards = new List<DailyRewardDef>();

        [JsonIgnore] public Dictionary<string, StyleDef> StylesByGroupId = new Dictionary<string, StyleDef>();
        [JsonIgnore] public Dictionary<string, CampaignLevelDef> LevelDefsById = new Dictionary<string, CampaignLevelDef>();
        [JsonIgnore] public Dictionary<string, ItemCardDef> ItemCardsById = new Dictionary<string, ItemCardDef>();
        [JsonIgnore] public Dictionary<string, ItemCardPresetDef> ItemCardPresetsById = new Dictionary<string, ItemCardPresetDef>();
        [JsonIgnore] public Dictionary<string, CardDropDef> CardDropById = new Dictionary<string, CardDropDef>();
        [JsonIgnore] public Dictionary<string, QuestDef> QuestsById = new Dictionary<string, QuestDef>();
        [JsonIgnore] public Dictionary<string, MessageEventDef> MessageEventsById = new Dictionary<string, MessageEventDef>();
        [JsonIgnore] public Dictionary<string, TowerStepDef> TowerStepDefsById = new Dictionary<string, TowerStepDef>();
        [JsonIgnore] public Dictionary<string, LockerDef> LockerDefsById = new Dictionary<string, LockerDef>();

        public static Definitions FromJson(string json)
        {
            var defs = JsonConvert.DeserializeObject<Definitions>(json);
            defs.PopulateOptimizedCollections();
            return defs;
        }

        public void PopulateOptimizedCollections()
        {
            StylesByGroupId = ById(Styles, x => x.Id);
            LevelDefsById = ById(LevelDefs, x => x.Id);
            ItemCardsById = ById(ItemCards, x => x.Id);
            ItemCardPresetsById = ById(ItemCardPresets, x => x.Id);
            CardDropById = ById(CardDrops, x => x.Id);
            QuestsById = ById(Quests, x => x.Id);
            MessageEventsById = ById(MessageEvents, x => x.Id);
            TowerStepDefsById = ById(TowerStepDefs, x => x.Id);
            LockerDefsById = ById(LockerDefs, x => x.Id);
        }

        private static Dictionary<string, T> ById<T>(List<T> list, System.Func<T, string> key)
        {
            var result = new Dictionary<string, T>();
            foreach (var item in list)
            {
                result[key(item)] = item;
            }
            return result;
        }
    }

    public class ConstantSettings
    {
        public float SortingTournamentOpponentsCoef;
        public float SetBonus;
        public float MasterBonus;
        public string FocusTutorialLevelId;
        public float AttackProtectionToCooldownCoef;
        public float HeadBonusValue;
        public float BodyBonusValue;
        public float LegsBonusValue;
        public float BannerBonusValue;
        public float WeaponBonusValue;
        public float BaseBreak;
        public float BaseConcentration;
        public float BaseConcentrationSpeed;
        public float BaseEvasion;
        public float BaseStartConcentration;
        public float BreakAttackBonusCoef;
        public float BreakProtectionDebuffCoef;
        public float ConcentrationBonusCoef;
        public float ConcentrationLossCoef;
        public float ConcentrationLowCoef;
        public float ConcentrationSpeedBonusCoef;
        public float ConcentrationSpeedLossCoef;
        public float EvasionAttackDebuffCoef;
        public float EvasionConcentrationBonusCoef;
        public float EvasionProtectionBonusCoef;
        public float MaxBreakChance;
        public float MaxConcentrationBonus;
        public float MaxConcentrationLoss;
        public float MaxConcentrationSpeedBonus;
        public float MaxConcentrationSpeedLoss;
        public int EnergyForAd;
        public int RefillCost;
        public int MaxEnergy;
        public int EnergyRestoreSeconds;
        public int EnergyAdRestoreSeconds;
        public string CompensationRevenueId;
        public int ShopRefreshSeconds;
        public int ShopRefreshPrice;
        public int TowerFloors = 12;
        public int TowerWinPoints;
        public int TowerChampionPoints;
        public int TowerFlawlessPoints;
        public int TowerHitPoints;
        public int TowerBlockPoints;
        public float TowerLevelBonus;
        public int PvpQuestsCount = 3;
        public int PvpLoseRating = 5;
        public int EloTournamentSeconds = 86400;
        public int EloTournamentPlayers = 8;
        public int EloTournamentFights = 3;
        public int EloStartRating = 1000;
        public int EloK = 32;
        public int RerollQuestsPrice;
        public float ClubFriendChance = 0.1f;
    }

    public class NewPlayerDef
    {
        public string Name;
        public string Country;
        public PlayerChar Character;
        public int Ingame;
        public int Real;
        public int Energy;
        public string StyleId;
        public List<string> OpenedStyles = new List<string>();
        public string CardPresetId;
        public List<ItemCardType> Slots = new List<ItemCardType>();
    }

    public class LocaleDef
    {
        public string Locale;
        public string Id;
        public string Name;
    }

    public class CountryDef
    {
        public string Id;
        public string Name;
        public string GeoLocator;
        public string CampaignBackgroundId;
        public string AlternateViewId;
    }

    public class CityDef
    {
        public string Id;
        public string Name;
        public string CountryId;
    }

    public class OpponentNameDef
    {
        public string Id;
        public string Name;
        public string ManName;
        public string WomanName;
        public string CountryId;
    }

    public class StyleDef
    {
        public string Id;
        public string Name;
        public string Description;
        public string QuestId;
        public string Icon;
        public StyleSchoolType SchoolGroupId;
        public BattleActionType Attack;
        public BattleActionType Defend;
        public BattleActionType Fient;
        public BattleActionType[] Actions = new BattleActionType[0];
        public string PropertyId;
        public string LockerId;
        public string RevenueId;
    }

    public class BattleActionDef
    {
        public string Id;
        public string Name;
        public string Description;
        public string PropertyId;
        public BattleActionType Type;
        public BattleActionSlot Slot;
        public BattleActionSubset Subset;
        public BattleActionFamily Family;
        public bool IsInitialAction;
        public float ConcentrationCost;
        public BattleActionType CounterAttackAction;
        public bool AllowChangeSaberShape;
        public float Cooldown;
        public string LockerId;
    }

    public class AISettingsDef
    {
        public string Id;
        public string IdStyle;
        public string BehaviorPreset;
        public BattleActionType AttackAction;
        public BattleActionType DefenceAction;
        public BattleActionType SpecialAction;

        public void SetBattleActionsType(StyleDef style)
        {
            if (style == null)
            {
                return;
            }
            IdStyle = style.Id;
            AttackAction = style.Attack;
            DefenceAction = style.Defend;
            SpecialAction = style.Fient;
        }
    }

    public class AIBehaviorDef
    {
        public string Id;
        public string BannerId;
        public string CountryId;
        public bool IsTutorial;
        public bool IsCanMove = true;
        public float Aggression;
        public float AggressionWeight;
        public float DefenceWeight;
        public float AntiSpamTimer;
        public float ChanceCounterAttack;
        public float ChanceOfBlocking;
        public float ChanceToBeatOppAttack;
        public float ChanceToProvokeOppAttack;
        public float ChanceToUseSpecial;
        public float MinDefenceDistance;
        public float MaxDefenceDistance;
        public float MinDefenceTime;
        public float MaxDefenceTime;
        public float MinTimeInIdle;
        public float MaxTimeInIdle;

        public void CopyTo(AIBehaviorDef other)
        {
            other.Id = Id;
            other.BannerId = BannerId;
            other.CountryId = CountryId;
            other.IsTutorial = IsTutorial;
            other.IsCanMove = IsCanMove;
            other.Aggression = Aggression;
            other.AggressionWeight = AggressionWeight;
            other.DefenceWeight = DefenceWeight;
            other.AntiSpamTimer = AntiSpamTimer;
            other.ChanceCounterAttack = ChanceCounterAttack;
            other.ChanceOfBlocking = ChanceOfBlocking;
            other.ChanceToBeatOppAttack = ChanceToBeatOppAttack;
            other.ChanceToProvokeOppAttack = ChanceToProvokeOppAttack;
            other.ChanceToUseSpecial = ChanceToUseSpecial;
            other.MinDefenceDistance = MinDefenceDistance;
            other.MaxDefenceDistance = MaxDefenceDistance;
            other.MinDefenceTime = MinDefenceTime;
            other.MaxDefenceTime = MaxDefenceTime;
            other.MinTimeInIdle = MinTimeInIdle;
            other.MaxTimeInIdle = MaxTimeInIdle;
        }
    }

    public class CampaignTierDef
    {
        public CampaignTier Tier;
        public string Name;
        public string CountryId;
        public string Icon;
        public string BlockerId;
        public string CampaignBackgroundId;
        public bool Hidden;
    }

    public class CampaignLevelDef
    {
        public string Id;
        public string Name;
        public string NameMan;
        public string NameWoman;
        public string Icon;
        public bool IgnoreDifficultyWarning;
        public string City;
        public CampaignTier Tier;
        public int LadderStep;
        public int Stage;
        public int Level;
        public CampaignEventType EventType;
        public CampaignSection CampaignSection;
        public string AiBehaviourPreset;
        public string OppCustomization;
        public int MinRating;
        public string RevenueId;
        public string LockerId;
        public string UnlockLevelId;
        public List<string> CardDrops = new List<string>();
        public float AdditionPower;
        public float AdditionAttack;
        public float AdditionProtection;
        public float AdditionEnergy;
        public string Description;
        public string DisplayName;
        public int EnergyCost;
        public string EventName;
        public string FirstWinCardDrop;
        public string OtherWinCardDrop;
        public bool IsBreakAvailiable;
        public bool IsEvent;
        public bool IsTutorial;
        public string OppBanner;
        public string PlrCustomization;
        public string SportsmanName;
        public string UnityScene;

        // A stage of a ladder step fought in stages, or the step itself (the map's ladder level).
        public bool IsMultiStaged(Definitions defs)
        {
            foreach (var level in defs.LevelDefs)
            {
                if (level != this && level.Tier == Tier && level.LadderStep == LadderStep && level.Stage != 0 && (Stage != 0 || CampaignSection == CampaignSection.Ladder))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class CampaignEventData
    {
        public CampaignEventType Type;
        public int MaxHits;
        public int MaxPoints;
        public string Name;
        public string Description;
        public int Time;
    }

    public class ItemCardDef
    {
        public string Id;
        public string Name;
        public string Description;
        public string Icon;
        public string ItemId;
        public string GroupId;
        public string Color;
        public string CustomizationIdMan;
        public string CustomizationIdWoman;
        public ItemCardType Type;
        public CardRarity Rarity;
        public StyleSchoolType SchoolType;
        public bool IsDefault;
        public bool AllowDrop = true;
        public float Power;
        public List<int> QuantityToLevelUp = new List<int>();
    }

    public class ItemCardPresetDef
    {
        public string Id;
        public string HeadCardId;
        public string BodyCardId;
        public string LegsCardId;
        public string BannerCardId;
        public string WeaponCardId;
    }

    public class ItemCardGroupDef
    {
        public string Id;
        public string Name;
        public string HeadCardId;
        public string BodyCardId;
        public string LegsCardId;
        public string BannerCardId;
        public string WeaponCardId;
    }

    public enum CardTagType
    {
        Any,
        Card,
        GameMoney,
        RealMoney,
        Wildcard
    }

    public class CardTagDef
    {
        public string Id;
        public string Icon;
        public CardTagType Type;
        public List<string> ItemCardIds = new List<string>();
        public int CommonDropFactor;
        public int RareDropFactor;
        public int LegendaryDropFactor;
        public int MinMoneyDrop;
        public int MaxMoneyDrop;
    }

    public class CardPackageDef
    {
        public string Id;
        public string Name;
        public string Description;
        public string Image;
        public MoneyType MoneyType;
        public int Price;
        public string SetId;
    }

    public class CardDropDef
    {
        public string Id;
        public List<string> Slots = new List<string>();
        public List<string> ItemCardIds = new List<string>();
        public int Quantity;
        public int Ingame;
        public int Real;
    }

    public class ShopCardSlotDef
    {
        public string Id;
        public string CardId;
        public int Quantity;
        public int Price;
        public MoneyType MoneyType;
        public int RequiredTier;
        public string TagId;
    }

    public class BankCardsDef
    {
        public string Id;
        public string Name;
        public string Icon;
        public MoneyType MoneyType;
        public int Amount;
        public int Discount;
        public float Price;
        public bool IsHit;
    }

    public class QuestDef
    {
        public string Id;
        public string Name;
        public string Description;
        public string Icon;
        public string GooglePlayId;
        public QuestClass QuestClass;
        public QuestType QuestType;
        public int AchievementLevel;
        public int Amount;
        public int AmountOffset;
        public bool IsOld;
        public int RequiredLevel;
        public string RevenueId;
        public long Duration;
        public QuestEvent Event;
        public BattleActionType ActionType;
    }

    // What counts towards a quest (see QuestModule).
    public enum QuestEvent
    {
        None,
        Win,
        Battle,
        BattleAction,
        Block,
        NonStopAttack,
        SuperFastAttack,
        UseFocus,
        CollectEquip,
        UpgradeEquip,
        MaxUpgradeEquip,
        ClubFriends,
        TowerWin,
        ClubMission
    }

    public class RevenueDef
    {
        public string Id;
        public string Description;
        public string Icon;
        public RevenueType Type;
        public int Ingame;
        public int Real;
        public int TowerMoney;
        public int PRating;
        public int Exp;
        public int AchievementPoints;
        public string LockerId;
        public string PropertyId;
        public string CardDropId;
    }

    public class LockerDef
    {
        public string Id;
        public int Level;
        public string Message;
    }

    public class MenuButtonDef
    {
        public string Id;
        public string LockerId;
        public string Description;
        public string Icon;
        public bool HasNotification;
    }

    public class MessageEventDef
    {
        public string Id;
        public string CaptionId;
        public string DescriptionId;
        public string CampaignTriggerId;
        public MessageEventTriggerType TriggerType;
        public MessageEventSenderType SenderType;
        public string SenderPresetId;
        public string ScreenPresetId;
        public bool IsRepeatable;
        public MessageEventFormatVariableType FormatVariableZero;
        public MessageEventFormatVariableType FormatVariableOne;
    }

    public class TournamentDef
    {
        public string Id;
        public string Name;
        public long Duration;
    }

    public class TournamentStepDef
    {
        public string Id;
        public string TournamentId;
        public string Name;
        public string Icon;
        public int Step;
        public int MinRating;
        public int MaxRating;
        public int Rating;
        public string RevenueId;
        public List<string> Tags = new List<string>();

        public List<CardTagDef> GetTags(SharedLogicCore core)
        {
            var tags = new List<CardTagDef>();
            foreach (var id in Tags)
            {
                var tag = core.Defs.CardTags.Find(x => x.Id == id);
                if (tag != null)
                {
                    tags.Add(tag);
                }
            }
            return tags;
        }
    }

    public class TowerStepDef
    {
        public string Id;
        public int LeftBorder;
        public int RightBorder;
        public string Image;
        public string RevenueId;
    }

    public class TowerAgainRoundPriceDef
    {
        public int Current;
        public int Price;
        public string Next;
    }

    public class ClubMission
    {
        public string Id;
        public string Name;
        public int SlotId;
        public float Difficulty;
        public long Duration;
        public string RevenueId;
        public List<ClubMissionRevenue> Revenues = new List<ClubMissionRevenue>();
    }

    public class ClubMissionRevenue
    {
        public string RevenueId;
        public float Probability;
    }

    public class ClubMissionSlot
    {
        public int Id;
        public string LockerId;
        public string Color;
    }

    public class WeaponDef
    {
        public string Id;
        public string Name;
        public string Model;
        public int Order;
        public string LockerId;
        public string PropertyId;
    }

    public class PropertyDef
    {
        public string Id;
        public int PriceIngame;
        public int PriceReal;
        public int PriceTower;
    }

    public class BannerDef
    {
        public string Id;
        public string Name;
        public string Icon;
        public string LockerId;
        public bool CacheOnStart;
        public bool SelectionBlocked;
    }

    public class CustomizationDef
    {
        public string Id;
        public PlayerChar Gender;
        public string LockerId;
        public string Texture;
    }

    public class CustomizationColorDef
    {
        public string Id;
        public string Color;
    }

    public class DailyRewardDef
    {
        public int Day;
        public string RevenueId;
    }
}
