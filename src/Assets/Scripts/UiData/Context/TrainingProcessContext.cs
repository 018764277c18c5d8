/*
 * Holds the training minigame's observable UI values, each kept in a Property that the UI can bind
 * to. TrainingProcessScreen writes them through the plain getters and setters, which forward to
 * GetValue and SetValue. Model holds the screen that owns this context.
 */
using UiData;
using UnityEngine;

namespace Fencing
{
	public class TrainingProcessContext : MonoBehaviourContext, IModelReference 
    {
		#region Field declarations

		/// <summary>
		/// Readonly, so the Property objects that bindings hold stay the same for the component's
		/// lifetime.
		/// </summary>
		private readonly Property<bool> _privateIsMinigameStartedProperty = new Property<bool>(false);
		private readonly Property<bool> _privateIsMinigameActiveProperty = new Property<bool>(false);
		private readonly Property<int> _privateStartCountdownProperty = new Property<int>(false);
		private readonly Property<string> _privateRemainingTimeProperty = new Property<string>(false);
		private readonly Property<int> _privateScoresProperty = new Property<int>(false);
		private readonly Property<float> _privateMultiplicatorProgressProperty = new Property<float>(false);
		private readonly Property<int> _privateMultiplicatorProperty = new Property<int>(false);
		private readonly Property<bool> _privateMultiplicatorIncreasedProperty = new Property<bool>(false);
		private readonly Property<bool> _privateFailActionProperty = new Property<bool>(false);
		private readonly Property<int> _privateMistakesProperty = new Property<int>(false);

		#endregion

		/// <summary>
		/// Set to the owning TrainingProcessScreen in its Init.
		/// </summary>
		public object Model { get; set; }

		#region Property declarations

		// Is minigame started
		public Property<bool> IsMinigameStartedProperty { get { return _privateIsMinigameStartedProperty; } }

		/// <summary>
		/// Set true when the countdown ends.
		/// </summary>
		public bool IsMinigameStarted
		{
			get { return IsMinigameStartedProperty.GetValue(); }
			set { IsMinigameStartedProperty.SetValue(value); }
		}

		// Is training active
		public Property<bool> IsMinigameActiveProperty { get { return _privateIsMinigameActiveProperty; } }

		/// <summary>
		/// True from the end of the countdown until FinishGame; gates input checks and sequence
		/// movement.
		/// </summary>
		public bool IsMinigameActive
		{
			get { return IsMinigameActiveProperty.GetValue(); }
			set { IsMinigameActiveProperty.SetValue(value); }
		}

		// Minigame start countdown
		public Property<int> StartCountdownProperty { get { return _privateStartCountdownProperty; } }

		/// <summary>
		/// Written every frame during the countdown as the rounded-up seconds left.
		/// </summary>
		public int StartCountdown
		{
			get { return StartCountdownProperty.GetValue(); }
			set { StartCountdownProperty.SetValue(value); }
		}

		// Remaining time property
		public Property<string> RemainingTimeProperty { get { return _privateRemainingTimeProperty; } }

		/// <summary>
		/// Written every frame by the screen's Update in "m:ss" form.
		/// </summary>
		public string RemainingTime
		{
			get { return RemainingTimeProperty.GetValue(); }
			set { RemainingTimeProperty.SetValue(value); }
		}

		// Current scores property
		public Property<int> ScoresProperty { get { return _privateScoresProperty; } }

		public int Scores
		{
			get { return ScoresProperty.GetValue(); }
			set { ScoresProperty.SetValue(value); }
		}

		// Current multiplicator progress in 0...1 (Hit multiplier increase) 
		public Property<float> MultiplicatorProgressProperty { get { return _privateMultiplicatorProgressProperty; } }

		public float MultiplicatorProgress
		{
			get { return MultiplicatorProgressProperty.GetValue(); }
			set { MultiplicatorProgressProperty.SetValue(value); }
		}

		// Current multiplicator (Paries multiplier increase)
		public Property<int> MultiplicatorProperty { get { return _privateMultiplicatorProperty; } }

		/// <summary>
		/// Whole-number multiplier, shown next to the fractional progress above.
		/// </summary>
		public int Multiplicator
		{
			get { return MultiplicatorProperty.GetValue(); }
			set { MultiplicatorProperty.SetValue(value); }
		}

		public Property<bool> MultiplicatorIncreasedProperty { get { return _privateMultiplicatorIncreasedProperty; } }

		/// <summary>
		/// Held true for one second by DoIndicateMultiplicatorIncrease.
		/// </summary>
		public bool MultiplicatorIncreased
		{
			get { return MultiplicatorIncreasedProperty.GetValue(); }
			set { MultiplicatorIncreasedProperty.SetValue(value); }
		}

		// Is last action failed for indicating
		public Property<bool> FailActionProperty { get { return _privateFailActionProperty; } }

		/// <summary>
		/// Held true for about half a second after each miss.
		/// </summary>
		public bool FailAction
		{
			get { return FailActionProperty.GetValue(); }
			set { FailActionProperty.SetValue(value); }
		}

		// Current mistakes
		public Property<int> MistakesProperty { get { return _privateMistakesProperty; } }

		/// <summary>
		/// Set to 5 by Init and lowered by one per miss until it reaches zero.
		/// </summary>
		public int Mistakes
		{
			get { return MistakesProperty.GetValue(); }
			set { MistakesProperty.SetValue(value); }
		}

		#endregion
	}
}
