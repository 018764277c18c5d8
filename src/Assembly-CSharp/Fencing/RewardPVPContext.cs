using Fencing;
using UiData;

namespace Fencing
{
	public class RewardPVPContext : Context, IModelReference
	{
		public RewardPVPContext(RewardPVPScreen rewardPVPScreen)
		{
			this.Model = rewardPVPScreen;
		}

		public object Model { get; private set; }

		public readonly VariableContext<RevenueContext> RevenueEzVariableContext = new VariableContext<RevenueContext>();

		public RevenueContext Revenue
		{
			get { return this.RevenueEzVariableContext.Value; }
			set { this.RevenueEzVariableContext.Value = value; }
		}

		private readonly Collection<QuestContext> _privateQuests = new Collection<QuestContext>(false);

		public Collection<QuestContext> Quests
		{
			get { return this._privateQuests; }
		}

		private readonly Property<bool> _privateWinProperty = new Property<bool>(false);

		public Property<bool> WinProperty
		{
			get { return this._privateWinProperty; }
		}

		public bool Win
		{
			get { return this.WinProperty.GetValue(); }
			set { this.WinProperty.SetValue(value); }
		}

		private readonly Property<string> _privateWinOrLoseProperty = new Property<string>(false);

		public Property<string> WinOrLoseProperty
		{
			get { return this._privateWinOrLoseProperty; }
		}

		public string WinOrLose
		{
			get { return this.WinOrLoseProperty.GetValue(); }
			set { this.WinOrLoseProperty.SetValue(value); }
		}

		private readonly Property<int> _privateRewardExpProperty = new Property<int>(false);

		public Property<int> RewardExpProperty
		{
			get { return this._privateRewardExpProperty; }
		}

		public int RewardExp
		{
			get { return this.RewardExpProperty.GetValue(); }
			set { this.RewardExpProperty.SetValue(value); }
		}

		private readonly Property<bool> _privateButtonsIsVisibleProperty = new Property<bool>(false);

		public Property<bool> ButtonsIsVisibleProperty
		{
			get { return this._privateButtonsIsVisibleProperty; }
		}

		public bool ButtonsIsVisible
		{
			get { return this.ButtonsIsVisibleProperty.GetValue(); }
			set { this.ButtonsIsVisibleProperty.SetValue(value); }
		}
		private readonly Property<int> _privateBonusMoneyProperty = new Property<int>(false);

			public Property<int> BonusMoneyProperty
			{
				get { return this._privateBonusMoneyProperty; }
			}

			public int BonusMoney
			{
				get { return this.BonusMoneyProperty.GetValue(); }
				set { this.BonusMoneyProperty.SetValue(value); }
			}

	}
}
