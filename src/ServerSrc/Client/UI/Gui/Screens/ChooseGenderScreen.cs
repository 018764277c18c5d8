/*
 * Opening screen for picking the player's character gender before the first fight. Awake binds a
 * ChooseGenderContext, creates a separate preview scene from a prefab and starts a fade, and Start
 * switches the city to the tutorial sky and hides the stats screen. SetMale and SetFemale store
 * the choice in the context and update the preview scene. Apply and Skip both apply the gender,
 * equip every default item card without owning it and register the player with a localized default
 * name and a fixed country. Apply then shows a coach message and starts the basics tutorial fight;
 * Skip goes to the registration screen.
 */
using System.Collections;
using System.Linq;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class ChooseGenderContext : Context, IModelReference
	{
		public object Model { get; set; }

		/// <summary>
		/// The gender is kept as the int value of PlayerChar; it is 0 until SetMale or SetFemale
		/// runs.
		/// </summary>
		private readonly Property<int> _privateGenderProperty = new Property<int>();
		public Property<int> GenderProperty { get { return _privateGenderProperty; } }
		public int Gender { get { return GenderProperty.GetValue(); } set { GenderProperty.SetValue(value); } }

		private readonly Property<bool> _privateIsLoadingProperty = new Property<bool>();
		public Property<bool> IsLoadingProperty { get { return _privateIsLoadingProperty; } }
		public bool IsLoading { get { return IsLoadingProperty.GetValue(); } set { IsLoadingProperty.SetValue(value); } }
	}

	public class ChooseGenderScreen : MonoBehaviour
	{
		[SerializeField]
		private GameObject _chooseGenderScenePrefab;

		[Dependency("Player")]
		private Player _player;
		[Dependency("Opponent")]
		private AISportsman _opponent;

		[Dependency]
		private GameBBMediator _gameMediator;

		[Dependency]
		private CommandProcessor _commandProcessor;

		[Dependency]
		private DefinitionsComponent _defs;

		[Dependency]
		private LocalizationData _localization;

		[Dependency]
		private Gui _gui;

		[Dependency]
		private CityGrid _cityController;

		[Dependency]
		private FadeEffect _fadeEffect;

		private ChooseGenderContext _viewModel;

		private ChooseGenderScene _chooseGenderScene;

		private void Awake()
		{
			DI.BuildUp(this);

			_viewModel = new ChooseGenderContext();
			_viewModel.Model = this;

			GetComponent<UIRootContext>().SetContext(_viewModel);

			// The scene instance has no parent, so KillChoseGenderScene removes it when this
			// screen is disabled or destroyed.
			_chooseGenderScene = Instantiate(_chooseGenderScenePrefab).GetComponent<ChooseGenderScene>();

			_fadeEffect.FadeOut(1f / 2, 0);
		}

		private void Start()
		{
			_cityController.SetTutorialSky();
			_gui.Hide<PlayerStatsScreen>();
		}

		private void OnDestroy()
		{
			KillChoseGenderScene();
		}

		private void KillChoseGenderScene()
		{
			// Unity's overloaded null check treats a destroyed object as null, so a second call
			// after OnDisable does nothing.
			if (_chooseGenderScene != null && _chooseGenderScene.gameObject != null)
				Destroy(_chooseGenderScene.gameObject);
		}

		private void OnDisable()
		{
			KillChoseGenderScene();
		}

		[BindableMethod]
		public void Apply()
		{
			// If neither SetMale nor SetFemale ran, this casts 0 to PlayerChar.
			_player.SetGender((PlayerChar)_viewModel.Gender);

			var defCards = _defs.Defs.ItemCards.Where(x => x.IsDefault);
			foreach (var card in defCards)
			{
				// Each default card is equipped with quantity 1 without being added to owned
				// cards.
				_commandProcessor.ExecuteCommand(new CommandEquipCardWithoutOwning
				                                 {
				                                 	itemCardState = new ItemCardState
				                                 	                {
				                                 	                	Id = card.Id,
				                                 	                	Quantity = 1
				                                 	                }
				                                 });
			}
			_commandProcessor.ExecuteCommand(new CommandRegistration {Name = _localization.Get("default_player_name"), Country = "zentano"});

			MessageBoxScreen.ShowCoachHit("tutorial_fight_basics_intro_caption", "tutorial_fight_basics_intro_desc", () =>
			                                                                                                              {
			                                                                                                              	_viewModel.IsLoading = true;
			                                                                                                              	// The coroutine runs on the mediator instead of this
			                                                                                                              	// screen, so disabling or destroying this screen
			                                                                                                              	// does not stop it.
			                                                                                                              	_gameMediator.StartCoroutine(DoStartFight());
			                                                                                                              });
		}

		[BindableMethod]
		public void Skip()
		{
			// Same setup as Apply, but it skips the tutorial and opens RegistrationScreen
			// directly.
			_player.SetGender((PlayerChar)_viewModel.Gender);
			var defCards = _defs.Defs.ItemCards.Where(x => x.IsDefault);
			foreach (var card in defCards)
			{
				_commandProcessor.ExecuteCommand(new CommandEquipCardWithoutOwning
				                                 {
				                                 	itemCardState = new ItemCardState
				                                 	                {
				                                 	                	Id = card.Id,
				                                 	                	Quantity = 1
				                                 	                }
				                                 });
			}
			_commandProcessor.ExecuteCommand(new CommandRegistration {Name = _localization.Get("default_player_name"), Country = "zentano"});
			_gui.Show<RegistrationScreen>(GuiScreenType.AnotherScreen);
		}

		private IEnumerator DoStartFight()
		{
			// Waits one frame after IsLoading is set before the tutorial fight starts.
			yield return null;
			_gameMediator.StartTutorialFightBasics();
		}

		[BindableMethod]
		public void SetMale()
		{
			_viewModel.Gender = (int)PlayerChar.Male;
			_chooseGenderScene.SelectMale();
		}

		[BindableMethod]
		public void SetFemale()
		{
			_viewModel.Gender = (int)PlayerChar.Female;
			_chooseGenderScene.SelectFemale();
		}
	}
}
