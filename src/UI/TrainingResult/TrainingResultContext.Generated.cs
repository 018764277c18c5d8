/*
 * View model for the training result screen. It holds seven observable values that UI bindings can
 * watch: scores, scores to train, action name, rating, progress, exit available and training
 * completed. It also holds a Model reference to its owner. Each value pairs a UiData.Property that
 * is never replaced with a plain accessor that reads and writes through that Property.
 */
using System;
using UiData;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fencing
{
	public class TrainingResultContext : global::UiData.MonoBehaviourContext, global::UiData.IModelReference
	{
		/// <summary>
		/// The Property objects are created once and are readonly, so bindings that keep a
		/// reference to them go on seeing updates.
		/// </summary>
		private readonly global::UiData.Property<int> _privateScoresProperty = new global::UiData.Property<int>();
		private readonly global::UiData.Property<int> _privateScoresToTrainProperty = new global::UiData.Property<int>();
		private readonly global::UiData.Property<string> _privateActionNameProperty = new global::UiData.Property<string>();
		private readonly global::UiData.Property<int> _privateRatingProperty = new global::UiData.Property<int>();
		private readonly global::UiData.Property<float> _privateTrainingProgressProperty = new global::UiData.Property<float>();
		private readonly global::UiData.Property<bool> _privateExitAvailableProperty = new global::UiData.Property<bool>();
		private readonly global::UiData.Property<bool> _privateTrainingCompletedProperty = new global::UiData.Property<bool>();
	
		public global::UiData.Property<int> ScoresProperty
		{
			get { return _privateScoresProperty; }
		}
		
		/// <summary>
		/// Setting Scores goes through the Property so that its watchers see the change; every
		/// value below follows the same pattern.
		/// </summary>
		public int Scores
		{
			get { return ScoresProperty.GetValue(); }
			set { ScoresProperty.SetValue(value); }
		}
		
		public global::UiData.Property<int> ScoresToTrainProperty
		{
			get { return _privateScoresToTrainProperty; }
		}
		
		public int ScoresToTrain
		{
			get { return ScoresToTrainProperty.GetValue(); }
			set { ScoresToTrainProperty.SetValue(value); }
		}
		
		public global::UiData.Property<string> ActionNameProperty
		{
			get { return _privateActionNameProperty; }
		}
		
		public string ActionName
		{
			get { return ActionNameProperty.GetValue(); }
			set { ActionNameProperty.SetValue(value); }
		}
		
		public global::UiData.Property<int> RatingProperty
		{
			get { return _privateRatingProperty; }
		}
		
		public int Rating
		{
			get { return RatingProperty.GetValue(); }
			set { RatingProperty.SetValue(value); }
		}
		
		public global::UiData.Property<float> TrainingProgressProperty
		{
			get { return _privateTrainingProgressProperty; }
		}
		
		/// <summary>
		/// TrainingResultScreen sets this repeatedly while its progress animation runs.
		/// </summary>
		public float TrainingProgress
		{
			get { return TrainingProgressProperty.GetValue(); }
			set { TrainingProgressProperty.SetValue(value); }
		}
		
		public global::UiData.Property<bool> ExitAvailableProperty
		{
			get { return _privateExitAvailableProperty; }
		}
		
		public bool ExitAvailable
		{
			get { return ExitAvailableProperty.GetValue(); }
			set { ExitAvailableProperty.SetValue(value); }
		}
		
		public global::UiData.Property<bool> TrainingCompletedProperty
		{
			get { return _privateTrainingCompletedProperty; }
		}
		
		/// <summary>
		/// TrainingResultScreen sets this to true together with ExitAvailable after the progress
		/// animation ends.
		/// </summary>
		public bool TrainingCompleted
		{
			get { return TrainingCompletedProperty.GetValue(); }
			set { TrainingCompletedProperty.SetValue(value); }
		}
	
		/// <summary>
		/// TrainingResultScreen stores itself here during Init.
		/// </summary>
		public object Model { get; set; }
	}
}
