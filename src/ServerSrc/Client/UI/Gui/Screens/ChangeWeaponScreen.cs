/*
 * Shows the player's weapons one at a time in a 3D preview and lets them page, zoom and equip.
 * Awake builds one WeaponModel per weapon definition, ordered by Order, and adds each model's
 * WeaponContext to the screen context, so the index of a model in _weaponModels matches its index
 * in Objects. The preview prefab is created lazily on first access to Slot or ObjectPreview.
 * Paging is ignored while the preview is rotating. Each WeaponModel keeps event subscriptions on
 * shared-logic modules and has to be disposed, which OnDestroy does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using PestelLib.UI;
using S;
using UiData;
using UnityDI;
using UnityEngine;
using PestelLib.SharedLogicClient;
using Object = UnityEngine.Object;

namespace Fencing
{
	/// <summary>
	/// Root binding context: the weapon list with its selected item, plus a zoom flag copied from
	/// the preview after every paging or zoom call.
	/// </summary>
	public class ChangeWeaponContext : Context, IModelReference
	{
		public ChangeWeaponContext(ChangeWeaponScreen model)
		{
			Model = model;
		}

		public object Model { get; private set; }

		private readonly Collection<WeaponContext> _privateObjects = new Collection<WeaponContext>();
		public Collection<WeaponContext> Objects { get { return _privateObjects; } }

		private readonly Property<bool> _privateIsZoomedOutProperty = new Property<bool>();
		public Property<bool> IsZoomedOutProperty { get { return _privateIsZoomedOutProperty; } }
		public bool IsZoomedOut { get { return IsZoomedOutProperty.GetValue(); } set { IsZoomedOutProperty.SetValue(value); } }
	}

	/// <summary>
	/// Per-weapon binding context; its public Model is the weapon's model string, while the owning
	/// WeaponModel is reached only through IModelReference.
	/// </summary>
	public class WeaponContext : Context, IModelReference
	{
		private object _mdl;

		public WeaponContext(object model)
		{
			_mdl = model;
		}

		/// <summary>
		/// Implemented explicitly because the public name Model is already taken by the string
		/// property below.
		/// </summary>
		object IModelReference.Model { get { return _mdl; } }

		private readonly Property<string> _privateNameProperty = new Property<string>();
		public Property<string> NameProperty { get { return _privateNameProperty; } }
		public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

		private readonly Property<string> _privateDescriptionProperty = new Property<string>();
		public Property<string> DescriptionProperty { get { return _privateDescriptionProperty; } }
		public string Description { get { return DescriptionProperty.GetValue(); } set { DescriptionProperty.SetValue(value); } }

		private readonly Property<string> _privateModelProperty = new Property<string>();
		public Property<string> ModelProperty { get { return _privateModelProperty; } }
		public string Model { get { return ModelProperty.GetValue(); } set { ModelProperty.SetValue(value); } }

		private readonly Property<string> _privateTacticNameProperty = new Property<string>();
		public Property<string> TacticNameProperty { get { return _privateTacticNameProperty; } }
		public string TacticName { get { return TacticNameProperty.GetValue(); } set { TacticNameProperty.SetValue(value); } }

		private readonly Property<string> _privateTacticDescProperty = new Property<string>();
		public Property<string> TacticDescProperty { get { return _privateTacticDescProperty; } }
		public string TacticDesc { get { return TacticDescProperty.GetValue(); } set { TacticDescProperty.SetValue(value); } }

		private readonly Property<bool> _privateIsTacticAvailableProperty = new Property<bool>();
		public Property<bool> IsTacticAvailableProperty { get { return _privateIsTacticAvailableProperty; } }
		public bool IsTacticAvailable { get { return IsTacticAvailableProperty.GetValue(); } set { IsTacticAvailableProperty.SetValue(value); } }

		private readonly Property<bool> _privateEquippedProperty = new Property<bool>();
		public Property<bool> EquippedProperty { get { return _privateEquippedProperty; } }
		public bool Equipped { get { return EquippedProperty.GetValue(); } set { EquippedProperty.SetValue(value); } }

		/// <summary>
		/// Locker and Property hold nested contexts and start out null until WeaponModel assigns
		/// them.
		/// </summary>
		public readonly VariableContext<LockerContext> LockerEzVariableContext = new VariableContext<LockerContext>(null);
		public LockerContext Locker { get { return LockerEzVariableContext.Value; } set { LockerEzVariableContext.Value = value; } }

		public readonly VariableContext<PropertyContext> PropertyEzVariableContext = new VariableContext<PropertyContext>(null);
		public PropertyContext Property { get { return PropertyEzVariableContext.Value; } set { PropertyEzVariableContext.Value = value; } }
	}

	public class ChangeWeaponScreen : MonoBehaviour, IChangeWeaponScreen, global::UI.Sources.IReturnable
	{
		[SerializeField]
		private WeaponPreviewSlot _previewPrefab;

		[Dependency]
		private DefinitionsComponent _defs;

		[Dependency]
		private Gui _Gui;
		
		private ChangeWeaponContext _viewModel;
		private WeaponPreviewSlot _preview;
		/// <summary>
		/// Holds the models so their event subscriptions can be removed in OnDestroy.
		/// </summary>
		private List<IDisposable> _weaponModels = new List<IDisposable>();
		/// <summary>
		/// Set when the preview starts rotating and cleared at the end of the frame after rotation
		/// ends; NextPage and PrevPage do nothing while it is set.
		/// </summary>
		private bool _isRotatingInProgress;

		public Transform Slot
		{
			get
			{
				// The first read of Slot or ObjectPreview creates the preview, so callers never
				// see a null slot.
				if (_preview == null)
					InstantiatePreview();
				
				return _preview.Slot;
			}
		}

		public ObjectPreview ObjectPreview
		{
			get
			{
				if (_preview == null)
					InstantiatePreview();
				
				return _preview.ObjectPreview;
			}
		}

		public ChangeWeaponContext ViewModel
		{
			get
			{
				return _viewModel;
			}
		}

		private void Awake()
		{
            DI.BuildUp(this);

			_viewModel = new ChangeWeaponContext(this);

			// If no weapon is equipped, no item is selected here; if more than one is, the last
			// one in Order wins.
			foreach (var def in _defs.WeaponDefs.OrderBy(wd => wd.Order).ToArray())
			{
				var wm = new WeaponModel(def, _defs);
				_weaponModels.Add(wm);
				ViewModel.Objects.Add(wm.ViewModel);
				if (wm.ViewModel.Equipped)
					ViewModel.Objects.SelectItem(_weaponModels.Count - 1);
			}

			GetComponent<UIRootContext>().SetContext(_viewModel);
		}

		private IEnumerator Start()
		{
			// Waits until the end of the first frame before showing the weapon that Awake
			// selected; reading ObjectPreview here also creates the preview if needed.
			yield return new WaitForEndOfFrame();
			ObjectPreview.ShowIndex(_viewModel.Objects.SelectedIndex);
		}

		private void OnDestroy()
		{
			foreach (var wm in _weaponModels)
			{
				wm.Dispose();
			}

			// Instantiate without a parent makes the preview a separate object, so destroying this
			// screen does not remove it on its own.
			if (_preview != null)
				Destroy(_preview.gameObject);
		}

		private void InstantiatePreview()
		{
			_preview = Instantiate(_previewPrefab);
			
			ObjectPreview.OnStartRotation += () => _isRotatingInProgress = true;
			// Clearing is pushed to the end of the frame, so a paging call made in the same frame
			// that rotation ends is still ignored.
			ObjectPreview.OnEndRotation += () => StartCoroutine(DelayedClearRotatingFlag());
		}

		private IEnumerator DelayedClearRotatingFlag()
		{
			yield return new WaitForEndOfFrame();
			_isRotatingInProgress = false;
		}

		[BindableMethod]
		public void GoBack()
		{
			_Gui.Show<MainMenuScreen>(GuiScreenType.AnotherScreen);
		}

		[BindableMethod]
		public void NextPage()
		{
			if (_isRotatingInProgress)
				return;
				
			// Clamped at the last weapon; with 5 weapons and index 4 selected, Min(5, 4) stays at
			// 4.
			var newIdx = Mathf.Min(ViewModel.Objects.SelectedIndex + 1, ViewModel.Objects.Count - 1);
			ViewModel.Objects.SelectItem(newIdx);
			ObjectPreview.ShowIndex(newIdx);
			// The zoom flag is read back after ShowIndex, so the bound flag follows whatever zoom
			// state the preview ends up in.
			ViewModel.IsZoomedOut = ObjectPreview.IsZoomed;
		}

		[BindableMethod]
		public void PrevPage()
		{
			if (_isRotatingInProgress)
				return;
				
			// Clamped at the first weapon; index 0 gives Max(-1, 0) = 0.
			var newIdx = Mathf.Max(ViewModel.Objects.SelectedIndex - 1, 0);
			ViewModel.Objects.SelectItem(newIdx);
			ObjectPreview.ShowIndex(newIdx);
			ViewModel.IsZoomedOut = ObjectPreview.IsZoomed;
		}

		[BindableMethod]
		public void ToggleZoom()
		{
			ObjectPreview.ToggleZoom();
			ViewModel.IsZoomedOut = ObjectPreview.IsZoomed;
		}
	}
	
	/// <summary>
	/// Per-weapon model that fills a WeaponContext from its definition and keeps Equipped in step
	/// with item-card equip events; buying the weapon's property equips it.
	/// </summary>
	public class WeaponModel : IDisposable
	{
		[Dependency]
		private SharedLogicCore _sharedLogicCore;
		[Dependency]
		private CommandProcessor _commandProcessor;

		private WeaponContext _viewModel;
		private WeaponDef _def;
		private PropertyModule _propertyModule;

		public WeaponModel(WeaponDef weaponDef, DefinitionsComponent defs)
		{
			DI.BuildUp(this);

			_def = weaponDef;

			// Equipped is true when the currently equipped Blade card's ItemId equals this
			// weapon's Id.
			_viewModel = new WeaponContext(this)
			{
				Model = weaponDef.Model,
				Name = weaponDef.Name,
				Locker = new LockerModel(weaponDef.LockerId).ViewModel,
				Property = new PropertyModel(weaponDef.PropertyId, weaponDef.Name).ViewModel,
				Equipped = _sharedLogicCore.Context.ItemCardModule.GetEquippedCardDefByType(ItemCardType.Blade).ItemId == weaponDef.Id
			};

			// These two subscriptions are the ones Dispose removes; without Dispose the modules
			// keep calling this model.
			_sharedLogicCore.Context.ItemCardModule.NewCardEquipped += OnChangeActiveWeapon;
			_propertyModule = _sharedLogicCore.Context.PropertyModule;
			_propertyModule.OnGotProperty += OnBuyProperty;
		}

		private void OnBuyProperty(string s)
		{
			// Only the property tied to this weapon triggers the equip.
			if (s == _def.PropertyId)
				SetActive();
		}

		private void OnChangeActiveWeapon(PestelLib.SharedLogic.Defs.ItemCardDef cardDef)
		{
			// Each model sets its own flag from the same event, so only the model whose Id matches
			// the new Blade card reads as equipped; other card types change nothing.
			if (cardDef.Type == ItemCardType.Blade)
				ViewModel.Equipped = (cardDef.ItemId == _def.Id);
		}

		public WeaponContext ViewModel { get { return _viewModel; } }

		[BindableMethod]
		public void SetActive()
		{
			// Finds the owned card whose Id equals the weapon's Id; Find returns null when no such
			// card is owned.
			_commandProcessor.ExecuteCommand(new CommandEquipCard
			{
				itemCardState = _sharedLogicCore.Context.ItemCardModule.OwnedCards.Find(x => x.Id == _def.Id)
			});
		}

		public void Dispose()
		{
			_sharedLogicCore.Context.ItemCardModule.NewCardEquipped -= OnChangeActiveWeapon;
			_propertyModule.OnGotProperty -= OnBuyProperty;
		}
	}
}
