/*
 * Dresses a sportsman in item cards by swapping material slots on its skinned mesh. After
 * injection in SafeStart, it subscribes to model changes. OnModelChanged finds the body renderer
 * and maps each material slot to Helmet, Jacket or Legs by material name. EquipItemCard and
 * SetCustomizationAsync record the card in _setup, pick the customization id for the gender, and
 * load that material from Resources under CustomizationPath. They tint it and hand it to
 * SetMaterial, which stores it in the mapped slot with the flag and country-text textures. Flag
 * changes from the data storage re-texture every current material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
	public class SportsmanCustomizationBase : InitableMonoBehaviour
	{
		public Action OnUpdateCustomization = () => { };

		[Dependency, UsedImplicitly] protected SportsmanConstructor _sportsmanConstructor;
		[Dependency, UsedImplicitly] protected DefinitionsComponent _defs;
		[Dependency] private CustomizationDataStorage _customizationDataStorage;
		[Dependency, UsedImplicitly] protected GameBBMediator GameBbMediator;

		[Dependency] private Sportsman _sportsman;
		[Dependency] private SharedLogicCore _sharedLogicCore;

		/// <summary>
		/// Holds the card currently recorded for each slot type. IsSameSetupNow compares against
		/// it, so equipping the same card id again does nothing.
		/// </summary>
		protected Dictionary<S.ItemCardType, ItemSetting> _setup = new Dictionary<S.ItemCardType, ItemSetting>();
		private SkinnedMeshRenderer _skinnedMeshRenderer;
		private Texture FlagTexture
		{
			// Player and opponent read different flag overrides, chosen by whether the injected
			// sportsman is the main player.
			get { return _customizationDataStorage.GetFlag(_sportsman.IsMainPlayer ? CustomizationFlagType.PlayerFlagOverride : CustomizationFlagType.OpponentFlagOverride); }
		}

		private Material _currentCountryText;
		public Texture CountryTextTexture { get { return _currentCountryText.mainTexture; } }
		protected string CustomizationPath
		{
			get
			{
				// Male and child share one folder. For example, child gives "Customization/Male/",
				// and any other gender uses its own enum name.
				var realGender = _sportsmanConstructor.Gender == S.PlayerChar.Male || _sportsmanConstructor.Gender == S.PlayerChar.child
					? S.PlayerChar.Male
					: _sportsmanConstructor.Gender;
				var path = "Customization/" + realGender + "/";
				return path;
			}
		}

		private Dictionary<S.ItemCardType, int> _materialMapping;

		public virtual void UpdateView(bool checkForSponsorFight = false)
		{
			OnModelChanged();
		}

		public void SetAnim(string anim)
		{
			_sportsmanConstructor.Animator.CrossFade(anim, 0, 0);
		}

		protected override void SafeStart()
		{
			ContainerHolder.Container.BuildUp(typeof(SportsmanCustomizationBase), this);

			var defMat = Resources.Load<Material>("TextureContainer");
			// A copy of the loaded material, so this sportsman owns its country-text material. Its
			// name carries the root object's name.
			_currentCountryText = new Material(defMat);
			_currentCountryText.name = "CurrentCountryText" + transform.root.name;

			_materialMapping = new Dictionary<S.ItemCardType, int>();
			_sportsmanConstructor.SubscribeOnModelChanged(OnModelChanged);

			_customizationDataStorage.OnChangeFlag += UpdateFlag;
		}

		private void UpdateFlag(CustomizationFlagType obj)
		{
			// Needs OnModelChanged to have run first, since that is where _skinnedMeshRenderer is
			// assigned.
			var materials = _skinnedMeshRenderer.materials;
			for (var i = 0; i < materials.Length; i++)
			{
				var mat = materials[i];
				mat.SetTexture("_FlagTex", FlagTexture);
			}
		}


		protected virtual void OnModelChanged()
		{
			_skinnedMeshRenderer = _sportsmanConstructor.Body.transform.Find("sportsman_model").GetComponent<SkinnedMeshRenderer>();

			// The mapping is rebuilt from scratch, so only the current body's slots remain. An
			// unrecognised material name logs an error and stops, leaving the later slots
			// unmapped.
			_materialMapping.Clear();
			for (var i = 0; i < _skinnedMeshRenderer.materials.Length; i++)
			{
				var material = _skinnedMeshRenderer.materials[i];
				S.ItemCardType m;
				if (material.name.Contains("Helmet"))
					m = S.ItemCardType.Helmet;
				else if (material.name.Contains("Jacket"))
					m = S.ItemCardType.Jacket;
				else if (material.name.Contains("Legs"))
					m = S.ItemCardType.Legs;
				else
				{
					Debug.LogError("Can't parse default material name");
					return;
				}
				// Dictionary.Add throws if two slots match the same card type.
				_materialMapping.Add(m, i);
			}
		}

		protected void SetMaterial(S.ItemCardType type, Material mat)
		{
			mat.SetTexture("_FlagTex", FlagTexture);
			mat.SetTexture("_CountryTex", _currentCountryText.mainTexture);

			// Unity's materials property returns a copy of the array. So one entry is replaced and
			// the whole array is assigned back; editing it in place would not reach the renderer.
			var materials = _skinnedMeshRenderer.materials;
			var materialIndex = _materialMapping[type];
			materials[materialIndex] = mat;
			_skinnedMeshRenderer.materials = materials;

		}

		public void SetCountryText(Texture countryTextTexture)
		{
			// The previous texture is destroyed here, so a texture passed in becomes owned by this
			// component and is destroyed by the next call.
			if (_currentCountryText.mainTexture != null)
				Destroy(_currentCountryText.mainTexture);
			_currentCountryText.mainTexture = countryTextTexture;
			var materials = _skinnedMeshRenderer.materials;
			for (var i = 0; i < materials.Length; i++)
				materials[i].SetTexture("_CountryTex", _currentCountryText.mainTexture);
		}

		public virtual void EquipItemCard(ItemCardDef card)
		{
			// Weapons use no material slot. They go to WeaponChanger and are not recorded in
			// _setup.
			if (card.Type == S.ItemCardType.Weapon)
			{
				GetComponentInChildren<WeaponChanger>().SetWeapon(card.ItemId);
				return;
			}

			if (IsSameSetupNow(card))
				return;

			// The card is recorded before the material lookup. A card with no matching
			// customization def still counts as equipped, and later calls with the same id are
			// skipped.
			_setup[card.Type] = new ItemSetting
			{
				Item = card
			};

			var color = GetColorById(card.Color);
			var id = _sportsmanConstructor.Gender == S.PlayerChar.Male || _sportsmanConstructor.Gender == S.PlayerChar.child
				? card.CustomizationIdMan
				: card.CustomizationIdWoman;
			var materialName = MaterialNameById(card.Type, id);
			if (materialName != null)
			{
				var material = Instantiate(Resources.Load<Material>(materialName));
				material.SetColor("_CustomizationColor", color);
				SetMaterial(card.Type, material);
			}
		}

		public void EquipDefaultReplacementItems()
		{
			// Equips defaults only for slot types that have no recorded card yet.
			foreach (var pair in _sharedLogicCore.Context.ItemCardModule.DefaultItems)
				if (!_setup.ContainsKey(pair.Key))
					EquipItemCard(pair.Value);
		}

		protected bool IsSameSetupNow(ItemCardDef card)
		{
			if (_setup.ContainsKey(card.Type))
			{
				var item = _setup[card.Type];
				if (item.Item.Id == card.Id)
					return true;
			}
			return false;
		}

		protected string MaterialNameById(S.ItemCardType type, string id)
		{
			var customization = _defs.Defs.CustomizationDefs.FirstOrDefault(x => x.Id == id);

			if (customization != null)
			{
				var materialName = customization.Texture;
				var res = CustomizationPath + materialName;
				return res;
			}
			return null;
		}

		protected Color GetColorById(string colorId)
		{
			var res = Color.white;
			// Both an empty id and an id with no matching color def give white.
			if (colorId == string.Empty)
				return res;
			var colorDef = _defs.Defs.CustomizationColors.FirstOrDefault(x => x.Id == colorId);
			if (colorDef != null)
				UIColorBinding.HexToColor(colorDef.Color, out res);
			else
				res = new Color(1, 1, 1, 1);
			return res;
		}

		public void SetCustomizationAsync(ItemCardDef card, Action onComplete)
		{
			if (IsSameSetupNow(card))
			{
				// onComplete runs exactly once in every branch: same card, no material name, or
				// after the async load finishes.
				onComplete();
				return;
			}

			_setup[card.Type] = new ItemSetting
			{
				Item = card
			};

			var color = GetColorById(card.Color);
			var id = _sportsmanConstructor.Gender == S.PlayerChar.Male || _sportsmanConstructor.Gender == S.PlayerChar.child
				? card.CustomizationIdMan
				: card.CustomizationIdWoman;
			var materialName = MaterialNameById(card.Type, id);
			if (materialName != null)
				StartCoroutine(SetMaterial(card.Type, materialName, color, onComplete));
			else
				onComplete();
		}

		private IEnumerator SetMaterial(S.ItemCardType itemCard, string materialName, Color color, Action onComplete)
		{
			var request = Resources.LoadAsync<Material>(materialName);
			yield return request;
			// The loaded asset is copied, so the tint does not change the shared material in
			// Resources.
			var mat = Instantiate((Material)request.asset);
			mat.SetColor("_CustomizationColor", color);
			SetMaterial(itemCard, mat);
			onComplete();
		}

		private void OnDestroy()
		{
			if (_sportsmanConstructor != null)
				_sportsmanConstructor.UnsubscribeOnModelChanged(OnModelChanged);
			if (_customizationDataStorage != null)
				_customizationDataStorage.OnChangeFlag -= UpdateFlag;

		}

		protected class ItemSetting
		{
			public ItemCardDef Item;
			public string ColorId;
		}
	}
}
