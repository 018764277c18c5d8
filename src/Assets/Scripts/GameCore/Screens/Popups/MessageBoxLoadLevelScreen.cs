/*
 * Shows a popup that stays open while a level loads. Show opens it as a popup and stores the level
 * id. LoadLevel sets IsLoading on the context, subscribes to the mediator's OnLoadingScreenOpen
 * and calls the given load function one frame later. When the mediator raises that event, the
 * handler unsubscribes and closes the popup. IsAutoHide is turned off in Awake, so the base tap
 * handling does not hide it early.
 */
using System;
using System.Collections;
using PestelLib.UI;
using PestelLib.SharedLogic;
using PestelLib.Localization;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	/// <summary>
	/// Adds a bindable IsLoading flag, set to true by LoadLevel.
	/// </summary>
	public class MessageBoxLoadLevelContext : MessageBoxContext
	{
		private readonly UiData.Property<bool> _privateIsLoadingProperty = new UiData.Property<bool>();
		public UiData.Property<bool> IsLoadingProperty
		{
			get
			{
				return _privateIsLoadingProperty;
			}
		}
		public bool IsLoading
		{
			get
			{
				return IsLoadingProperty.GetValue();
			}
			set
			{
				IsLoadingProperty.SetValue(value);
			}
		}

		public MessageBoxLoadLevelContext(object model) : base(model)
		{
		}
	}

	public class MessageBoxLoadLevelScreen : MessageBoxScreen
	{
		[Dependency]
		private GameBBMediator _gameMediator;

		private string _levelToLoad;
		/// <summary>
		/// Guards LoadLevel so a second call before OnLevelLoaded neither subscribes twice nor
		/// starts a second load.
		/// </summary>
		private bool _isLoadingNow;

		protected override void Awake()
		{
			base.Awake();

			IsAutoHide = false;
		}

		protected override void CreateContext()
		{	
			viewModel = new MessageBoxLoadLevelContext(this); 
			// Dependencies are injected here, after the context exists, so _gameMediator is set
			// before LoadLevel can be called.
			ContainerHolder.Container.BuildUp(this);
		}

		/// <summary>
		/// Unsubscribes in case the screen is destroyed before the loading event arrives; the null
		/// check covers a screen whose injection never ran.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if(_gameMediator != null)
			{
				_gameMediator.OnLoadingScreenOpen -= OnLevelLoaded;
			}
		}

		/// <summary>
		/// The level id is stored after Gui.Show returns, so it must be set before LoadLevel reads
		/// it in the coroutine.
		/// </summary>
		public static MessageBoxLoadLevelScreen Show(string levelId, string prefab = "CoachLoadLevelScreen")
		{
			var screen = ContainerHolder.Container.Resolve<Gui>().Show<MessageBoxLoadLevelScreen>(prefab, GuiScreenType.Popup);
			screen._levelToLoad = levelId;
			return screen;
		}

		public void LoadLevel(Action<string> levelLoadFunc)
		{
			if(_isLoadingNow)
			{
				return;
			}

			_isLoadingNow = true;
			_gameMediator.OnLoadingScreenOpen += OnLevelLoaded;

			((MessageBoxLoadLevelContext)viewModel).IsLoading = true;
			StartCoroutine(DoLoadLevel(levelLoadFunc));
		}

		private IEnumerator DoLoadLevel(Action<string> levelLoadFunc)
		{
			// Waits one frame, so the load function is called in a later frame than the one where
			// IsLoading was set.
			yield return null;
			levelLoadFunc(_levelToLoad);
		}

		/// <summary>
		/// Clears the guard and closes the popup; unsubscribing first means later loading events do
		/// not reach this screen.
		/// </summary>
		private void OnLevelLoaded()
		{
			_gameMediator.OnLoadingScreenOpen -= OnLevelLoaded;
			_isLoadingNow = false;

			Gui.Close(gameObject);
		}
	}
}
