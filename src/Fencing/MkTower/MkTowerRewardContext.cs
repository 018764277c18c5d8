/*
 * Holds the bindable state of the screen shown after a tower fight: the points per category and
 * their total, the level numbers, the result text, the retry button's label and image, the
 * player's hard money and the offers to buy more, and the popup flags. Each plain property reads
 * and writes the Property<T> object of the same name, so setting TotalPoints goes through
 * TotalPointsProperty.SetValue. MkTowerRewardScreen creates one instance with itself as Model and
 * binds it as the root context. It fills the instance in ShowResults and in its shop and money
 * handlers.
 */
using UiData;

namespace Fencing{

    public class MkTowerRewardContext : Context, IModelReference
    {
        public Property<bool> IsWinProperty { get; } = new Property<bool>(false);
        /// <summary>
        /// The integer point and level properties, except MaxLevel, pass true to the Property
        /// constructor. The flags, texts, MaxLevel, LevelBonus and HardMoneyCount pass false.
        /// </summary>
        public Property<int> WinPointsProperty { get; } = new Property<int>(true);
        public Property<int> ChampionPointsProperty { get; } = new Property<int>(true);
        public Property<int> FlawlessVictoryPointsProperty { get; } = new Property<int>(true);
        public Property<int> JabPointsProperty { get; } = new Property<int>(true);
        public Property<int> BlockPointsProperty { get; } = new Property<int>(true);
        public Property<int> NextLevelProperty { get; } = new Property<int>(true);
        /// <summary>
        /// MkTowerRewardScreen always writes 12 here, the same number it uses to decide
        /// IsLastlevel.
        /// </summary>
        public Property<int> MaxLevelProperty { get; } = new Property<int>(false);
        /// <summary>
        /// Filled from TowerResult.LevelMultiplier; it is a float, unlike the other point values.
        /// </summary>
        public Property<float> LevelBonusProperty { get; } = new Property<float>(false);
        public Property<int> TotalPointsProperty { get; } = new Property<int>(true);
        public Property<string> BattleResultProperty { get; } = new Property<string>(false);
        public Property<string> AgainButtonTextProperty { get; } = new Property<string>(false);
        public Property<string> AgainButtonImageProperty { get; } = new Property<string>(false);
        /// <summary>
        /// Kept equal to MoneyModule.Real by the screen's OnRealChanged subscription and whenever a
        /// non-winning result is shown.
        /// </summary>
        public Property<int> HardMoneyCountProperty { get; } = new Property<int>(false);
        /// <summary>
        /// Cleared and rebuilt from the current hard-money offers each time the shop popup opens,
        /// so reopening does not add duplicates.
        /// </summary>
        public Collection<Shop.MoneyContext> HardMoney { get; } = new Collection<Shop.MoneyContext>();
        public Property<bool> IsMoneyShopPopupVisibleProperty { get; } = new Property<bool>(false);
        /// <summary>
        /// True when the tower module's TotalWins plus one equals 12. For example, after 11 wins
        /// this fight is the last level.
        /// </summary>
        public Property<bool> IsLastlevelProperty { get; } = new Property<bool>(false);
        public MkTowerRewardContext(object model)
        {
            Model = model;
        }

        /// <summary>
        /// The screen passes itself here, so bound methods resolve on MkTowerRewardScreen.
        /// </summary>
        public object Model { get; set; }

        public bool IsWin
        {
            get { return IsWinProperty.GetValue(); }
            set { IsWinProperty.SetValue(value); }
        }

        public int WinPoints
        {
            get { return WinPointsProperty.GetValue(); }
            set { WinPointsProperty.SetValue(value); }
        }

        public int ChampionPoints
        {
            get { return ChampionPointsProperty.GetValue(); }
            set { ChampionPointsProperty.SetValue(value); }
        }

        public int FlawlessVictoryPoints
        {
            get { return FlawlessVictoryPointsProperty.GetValue(); }
            set { FlawlessVictoryPointsProperty.SetValue(value); }
        }

        public int JabPoints
        {
            get { return JabPointsProperty.GetValue(); }
            set { JabPointsProperty.SetValue(value); }
        }

        public int BlockPoints
        {
            get { return BlockPointsProperty.GetValue(); }
            set { BlockPointsProperty.SetValue(value); }
        }

        /// <summary>
        /// After a loss or draw this changes twice across two frames: first to TotalWins + 2, then
        /// to the computed next level.
        /// </summary>
        public int NextLevel
        {
            get { return NextLevelProperty.GetValue(); }
            set { NextLevelProperty.SetValue(value); }
        }

        public int MaxLevel
        {
            get { return MaxLevelProperty.GetValue(); }
            set { MaxLevelProperty.SetValue(value); }
        }

        public float LevelBonus
        {
            get { return LevelBonusProperty.GetValue(); }
            set { LevelBonusProperty.SetValue(value); }
        }

        public int TotalPoints
        {
            get { return TotalPointsProperty.GetValue(); }
            set { TotalPointsProperty.SetValue(value); }
        }

        public string BattleResult
        {
            get { return BattleResultProperty.GetValue(); }
            set { BattleResultProperty.SetValue(value); }
        }

        /// <summary>
        /// Holds either the localized restart text or the retry price as a number, depending on the
        /// retry step.
        /// </summary>
        public string AgainButtonText
        {
            get { return AgainButtonTextProperty.GetValue(); }
            set { AgainButtonTextProperty.SetValue(value); }
        }

        /// <summary>
        /// Holds either "Advertisement" or "Hard", matching the way the next retry is paid for.
        /// </summary>
        public string AgainButtonImage
        {
            get { return AgainButtonImageProperty.GetValue(); }
            set { AgainButtonImageProperty.SetValue(value); }
        }

        public int HardMoneyCount
        {
            get { return HardMoneyCountProperty.GetValue(); }
            set { HardMoneyCountProperty.SetValue(value); }
        }

        public bool IsMoneyShopPopupVisible
        {
            get { return IsMoneyShopPopupVisibleProperty.GetValue(); }
            set { IsMoneyShopPopupVisibleProperty.SetValue(value); }
        }

        public bool IsLastlevel
        {
            get { return IsLastlevelProperty.GetValue(); }
            set { IsLastlevelProperty.SetValue(value); }
        }
    }
}
