// The game's shared logic: the enums of the saved state, the definitions and the protocol.

namespace S
{
    public enum AnimationId
    {
        Empty,
        Idle,
        StayReady,
        FwdWalk,
        BackWalk,
        Walking,
        StepBack,
        STEP_FORWARD,
        JumpBack,
        Jab,
        JabMastered,
        Lunge,
        LungeMastered,
        Beat,
        BeatMastered,
        Feint,
        FeintMastered,
        Doublet,
        DoubletMastered,
        CounterAtack,
        CounterAtackMastered,
        CounterTemp,
        CounterTempMastered,
        Parry,
        ParryMastered,
        Remise,
        RemiseMastered,
        Volt,
        VoltMastered,
        WeaponGame,
        WeaponGameMastered
    }

    public enum ArenaTrackId
    {
        Default,
        Track1,
        Track2
    }

    public enum BattleActionFamily
    {
        None,
        Attack,
        Defence,
        Special
    }

    // The action buttons' slots are their indices (BattleInputTutorialScreen selects (int)slot: 0 attack, 1 special, 2 defence).
    public enum BattleActionSlot
    {
        None = -1,
        Attack = 0,
        Defence = 2,
        Special = 1,
        Move = 3,
        Defend,
        Defensive,
        Fient,
        COUNTER_ATTACK,
        ATTACK_PRIMARY,
        ATTACK_SECONDARY,
        BLOCK,
        AB_RUN,
        Energy,
        Force,
        Free,
        Instant
    }

    public enum BattleActionSubset
    {
        None,
        Attack,
        Defence,
        SAFE_ATTACK,
        Covering
    }

    public enum BattleActionType
    {
        None,
        Attack0,
        Jab,
        Lunge,
        Beat,
        Feint,
        Doublet,
        CounterAttack,
        CounterTemp,
        Parry,
        Volt,
        Strike,
        RemiseOrBack,
        WeaponGame,
        JabMw,
        LungeMw,
        BeatMw,
        FeintMw,
        DoubletMw,
        CounterAttackMw,
        CounterTempMw,
        ParryMw,
        VoltMw,
        RemiseMw,
        ApprRun,
        AttackLeft,
        AttackMid,
        AttackRight,
        AttackWithoutMovement,
        BLOCK,
        ChangeFromWithoutMovement,
        ConcentrationHit,
        CounterTempWithoutMovement,
        DEFENCE,
        DefenceLeftFirst,
        DefenceMidSecond,
        DefenceRightSecond,
        DOUBLE_HIT,
        DoubleWhileHanded,
        FeintWithoutMovement,
        GoForAttack,
        ItsAttack,
        JabWithoutMovement,
        NullBlockCounter,
        PressWithoutMovement,
        PRISE_REPLY,
        SabreAttack_Alien,
        SabreAttack_Your,
        SIDE_STEP,
        StopCutNoMovementDef,
        StopWithoutMovement,
        TIMING_PARRY
    }

    public enum CampaignEventType
    {
        None,
        Campaign,
        CampaignRandom,
        CampaignTutorial,
        DailyBattle,
        Tournaments,
        Cup,
        Mega,
        Ladder,
        Duel,
        Pvp,
        FacebookFriend,
        CityCapture,
        ClubLittle,
        ConfrontationSparring,
        Debug,
        Defend,
        Standard,
        Sabre,
        OneTouch,
        NonStop,
        Infinite,
        SlidingTap,
        Hand,
        Reduction,
        ShowFight,
        Arena,
        Arena_One,
        Arena_Team,
        ArenaBoss,
        BossAdventure,
        ActionHandTutorial,
        ActionScrollsTutorial,
        FirstTutorialBattle,
        TrainingBlock,
        TrainingStoss,
        TrainingCatch,
        TrainingFinal,
        TrainingIntro,
        TutorialAttacks,
        TutorialAttacksWithEnergy,
        TutorialBeat,
        TutorialCounterTemp,
        TutorialDeublet,
        TutorialDoublePlay,
        TutorialFeint,
        TutorialFightBasics,
        TutorialFightSpecialAction,
        TutorialFirstBattle,
        TutorialFocus,
        TutorialJab,
        TutorialLunge,
        TutorialParry,
        TutorialRiposte,
        TutorialSinglePlay,
        TutorialVolt,
        Tutorial_Action_Tree_Battle,
        Tutorial_Battle,
        Tutorial_Belts_Battle,
        Tutorial_Meata_Battle,
        Tutorial_Meata_Type_Battle,
        Tutorial_ToArena,
        Tutorial_Uniqueness_Battle
    }

    public enum CampaignSection
    {
        Campaign,
        Tutorial,
        Event,
        Ladder,
        MkTower,
        Pvp,
        PvpBonusSection,
        Tournament
    }

    public enum CampaignTier
    {
        None,
        City1,
        Regional
    }

    public enum CardRarity
    {
        Common,
        Rare,
        Legendary
    }

    public enum CoachQestionType
    {
        ClubQuestionOne,
        OldPlayersOfferPackage,
        PvpQuestionOne,
        TowerQuestionOne
    }

    public enum ConcentrationTutorialPassedState
    {
        DefaultPlayer,
        NewPlayer,
        FIRST_TIME,
        FullTutorialRequired,
        WasShowed,
        Skipped,
        Passed,
        TutorialPassed,
        Complete
    }

    public enum EloRatingGameResult
    {
        None,
        Win,
        Lose,
        Draw
    }

    public enum EventState
    {
        Locked,
        Available,
        Current,
        Fight,
        Completed
    }

    public enum ItemCardType
    {
        Helmet,
        Body,
        Legs,
        Banner,
        Weapon,
        Jacket,
        Flag,
        Blade,
        Replacement
    }

    public enum ItemStyleState
    {
        Locked,
        Unlocked,
        Opened,
        PaidAndNotUsed
    }

    public enum LockerIdEnum
    {
        customizationlocker,
        customization_indicator_lock
    }

    public enum MessageEventSenderType
    {
        Undefined,
        Fencer,
        Letter,
        Manager,
        Trainer,
        StrangeMessage
    }

    public enum MessageEventFormatVariableType
    {
        None,
        GenderMan,
        CaptureCityName,
        CityCaptureEvent
    }

    public enum MessageEventTriggerType
    {
        None,
        OnEventOpen,
        BeforeBattle,
        BeforeRound,
        AfterBattleVictory,
        AfterBattleDefeat
    }

    public enum NotificationMessageType
    {
        Positive,
        OpenEvent,
        StartFight,
        EventReward,
        Tutorial
    }

    public enum MetaTutorialNewPlayersFlags
    {
        StartedGame,
        AppearedOnMap,
        FirstMainMenu,
        SendToCampaign,
        AfterFirstTutorialLevel,
        WinSecondTutorialFight,
        ThirdTutorialFightFinished,
        OpenCampaignScreen,
        S4TaPostMatchSkip,
        BlockSportmenRoomButtons,
        BoughtGriffin,
        BuyFirstPack,
        CheckedShopAfterFight,
        ChooseStyle,
        ChooseStyleDone,
        ClosedPreOpenSelectLevelEquipmentTutorial,
        Done_card_buy,
        EquipClassicSabre,
        EquipClassicSabreDone,
        EquipEpee,
        EquipFacemask,
        EquipFacemaskFlowDone,
        ExecutedShopBuyCardCost,
        FinishPackageSelectTutorial,
        FirstDevilFifthFight,
        FirstDevilStyleThirdFight,
        k_WAS_BONUS_SET,
        k_WAS_EQUIPMENT_FIRST_VISIT,
        k_WAS_INSIDE_EQ,
        k_WAS_SECOND_MATCH,
        k_WAS_TRAINING_SPLIT_SECTIONS,
        MetaShopNextCardsAndPackageShop,
        MetaShopNextMoneyShop,
        NewPlayersTutorialPassed,
        OldPlayer,
        Pass_mecanimation,
        Step1,
        Step4,
        Step5,
        Step8,
        Step9,
        Step10,
        Step11,
        Step13,
        TUTORIAL_METAGAME_REWARD_START,
        TUTORIAL_METAGAME_REWARD_SHOW_OPEN,
        TUTORIAL_METAGAME_REWARD_SHOW_OPEN_PASSED,
        TUTORIAL_METAGAME_EXP_BACK,
        TUTORIAL_METAGAME_EXP_BACK_PASSESED
    }

    public enum MetaTutorialOldPlayersFlags
    {
        FirstMainMenu,
        SendToCampaign,
        ReplaceEquipment,
        Step2,
        Step3_cardPanel,
        SHOULD_SHOW_STEP_4_WELCOME_BONUS_V2,
        WAS_STEP_4_WELCOME_BONUS_V2
    }

    public enum MkTowerMode
    {
        Normal,
        Expert
    }

    public enum MoneyType
    {
        SoftMoney,
        HardMoney,
        Internal
    }

    public enum MoveFrameState
    {
        Inactive,
        Active,
        Attack,
        Block,
        NoAttack,
        BlockActive,
        DamagerActive,
        DamagerInactive
    }

    public enum PlayerChar
    {
        None,
        Male,
        Female,
        child
    }

    public enum PvpOpponentType
    {
        AiFriend,
        FacebookFriend
    }

    public enum QuestClass
    {
        Achievement,
        Style,
        LESSON
    }

    public enum QuestType
    {
        EventReach,
        LEVEL_UP,
        PUNCH_REACTION
    }

    public enum RevenueType
    {
        None,
        Campaign,
        Quest,
        ClubMission,
        TournamentStep,
        TowerStep,
        DailyReward
    }

    public enum RewardScreenState
    {
        None,
        OnlyContinue,
        OnlyEquipment,
        EquipmentAnd2Buttons
    }

    public enum ShopCardSlotPurchaseState
    {
        Available,
        Purchased
    }

    public enum StyleSchoolType
    {
        None,
        Unknown,
        Common,
        Neutral,
        Attacker,
        Against,
        Male,
        ForTheRussianSchool
    }

    public enum TowerMessage
    {
        TowerFirstTimeEnteredId,
        TowerFirstTimeFinishedId,
        TowerFailedId,
        TowerClosedId
    }

    public enum TutorialActionFlags
    {
        BaseAttackFeint,
        BaseAttackTempo,
        BaseParryRiposte,
        ConterTempoAttack,
        TaauntRiposte,
        VoltComplete
    }

    public enum TutorialFlags
    {
        Tutorial,
        Started,
        SA_POLICY_ACCEPTED,
        FacebookInfoPassed,
        FightTutor15,
        FocusTutor,
        GoldTutorial,
        GreenValleyEnter,
        LeaderboardTutorial,
        MKGirlVisit,
        OldMenuTutorialDone,
        SeenLeaderoard,
        SnowCity,
        Tut10,
        IN_FIGHT,
        MAIN_MENU,
        PVP_MENU,
        CUSTOMIZATION,
        REPERTOIRE_SCREEN,
        CLUB_SCREEN,
        ACHIEVEMENTS,
        SINGLE_FIGHT,
        DOUBLE_FIGHT,
        ATTACKS_FIGHT,
        ATTACKS_WITH_ENERGY_FIGHT,
        FIGHT_BASICS,
        FIGHT_SPECIAL_ACTION,
        BLOCK_FIGHT,
        STOSS_FIGHT
    }

    public enum ResponseCode
    {
        Ok,
        VERSION_HAS_CHANGED,
        CLIENT_VERSION_IS_DEPRECATED,
        BalanceModificationForbidenWhileLevelsUpdate
    }
}
