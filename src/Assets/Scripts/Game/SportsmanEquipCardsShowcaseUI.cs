/*
 * Dresses a standalone showcase body, a serialized renderer and animator, in either the player's
 * equipped cards or an opponent preset. Initialize injects dependencies and maps the body's
 * material slots to Helmet, Jacket and Legs by material name. UpdateView picks the preset from its
 * id, applies fixed flag and country textures, then equips the cards. EquipItemCard follows the
 * same path as sportsman customization: record the card, resolve the material by gender, load it,
 * tint it and swap it into the mapped slot. Here the load is synchronous, and weapon and
 * replacement cards are skipped.
 */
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
	public class SportsmanEquipCardsShowcaseUI : MonoBehaviour
	{
		public enum Preset
		{
			Left,
			Right,
			Custom
		}

		[Dependency("Player"), UsedImplicitly] private Player _player;
		[Dependency, UsedImplicitly] private DefinitionsComponent _defs;
		[Dependency, UsedImplicitly] private GameBBMediator _gameBbMediator;
		[Dependency, UsedImplicitly] private SharedLogicCore _sharedLogic;
		[Dependency, UsedImplicitly] private CustomizationDataStorage _customizationDataStorage;
		[Dependency, UsedImplicitly] private SharedLogicCore _sharedLogicCore;

		[SerializeField, UsedImplicitly] private SkinnedMeshRenderer _bodyRenderer;
		[SerializeField, UsedImplicitly] private Animator _bodyAnimator;
		[SerializeField, UsedImplicitly] private S.PlayerChar _gender;
		private Texture2D _flagTexture;
		private Texture2D _countryTexture;
		private Preset _showcasePreset;

		/// <summary>
		/// Male and child both use the Man folder; every other gender uses Woman.
		/// </summary>
		protected string CustomizationPath
		{
			get { return _gender == S.PlayerChar.Male || _gender == S.PlayerChar.child ? "Customization/Man/" : "Customization/Woman/"; }
		}

		public void Initialize()
		{
			ContainerHolder.Container.BuildUp(this);

			_currentCountryText = new Material(Resources.Load<Material>("TextureContainer")) { name = "CurrentCountryText" + transform.root.name };

			for (var i = 0; i < _bodyRenderer.materials.Length; i++)
			{
				var material = _bodyRenderer.materials[i];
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
				// An indexer, not Add, so running Initialize again overwrites entries instead of
				// throwing.
				_materialMapping[m] = i;
			}
		}

		public void UpdateView(string presetId)
		{
			// _sharedLogicCore is an injected field, so null means Initialize, and its BuildUp,
			// has not run yet.
			if (_sharedLogicCore == null)
				Initialize();
			// "opponent" gives Right, "player" gives Left, and any other id, including null, gives
			// Custom.
			if (presetId == "opponent")
				_showcasePreset = Preset.Right;
			else if (presetId == "player")
				_showcasePreset = Preset.Left;
			else
				_showcasePreset = Preset.Custom;

			SetZentanoFlags();

			if (_showcasePreset == Preset.Left)
			{
				EquipItemCard(_sharedLogic.Context.ItemCardModule.GetEquippedCardDefByType(S.ItemCardType.Helmet));
				EquipItemCard(_sharedLogic.Context.ItemCardModule.GetEquippedCardDefByType(S.ItemCardType.Jacket));
				EquipItemCard(_sharedLogic.Context.ItemCardModule.GetEquippedCardDefByType(S.ItemCardType.Legs));
				EquipItemCard(_sharedLogic.Context.ItemCardModule.GetEquippedCardDefByType(S.ItemCardType.Weapon));
				EquipItemCard(_sharedLogic.Context.ItemCardModule.GetEquippedCardDefByType(S.ItemCardType.Replacement));
			}
			else
			{
				// A Custom id that is not empty is used as the preset key itself. Right, or an
				// empty id, falls back to the current level's OppCustomization. An unknown key
				// makes the dictionary indexer throw.
				var presetOppId = _showcasePreset == Preset.Custom && !string.IsNullOrEmpty(presetId) ? presetId : _gameBbMediator.CurrentLevel.Def.OppCustomization;
				var presetOpp = _defs.Defs.ItemCardPresetsById[presetOppId];
				EquipItemCard(_defs.Defs.ItemCardsById[presetOpp.HeadCardId]);
				EquipItemCard(_defs.Defs.ItemCardsById[presetOpp.BodyCardId]);
				EquipItemCard(_defs.Defs.ItemCardsById[presetOpp.LegsCardId]);
			}
		}

		private void SetZentanoFlags()
		{
			// Every slot shares these two cached textures. SetMaterial applies them again, so
			// swapped-in materials keep them.
			_flagTexture = TextureCache.LoadTextureFromCache("Flags", "zentano",
				1024, 512, TextureFormat.RGB565);
			_countryTexture = TextureCache.LoadTextureFromCache("CountryText", "zentano",
				256, 128, TextureFormat.RGB565);

			var materials = _bodyRenderer.materials;
			foreach (var material in materials)
			{
				material.SetTexture("_FlagTex", _flagTexture);
				material.SetTexture("_CountryTex", _countryTexture);
			}
		}

		public void PlayAnimation(string stateName)
		{
			_bodyAnimator.Play(stateName, 0);
		}

		private void EquipItemCard(ItemCardDef card)
		{
			if (IsSameSetupNow(card))
				return;

			if (card.Type == S.ItemCardType.Weapon)
				return;

			if (card.Type == S.ItemCardType.Replacement)
				return;

			// The card is recorded before the lookup, so a card whose customization def is missing
			// is still treated as equipped.
			_setup[card.Type] = new ItemSetting
			{
				Item = card
			};
			var color = GetColorById(card.Color);
			var id = _gender == S.PlayerChar.Male || _gender == S.PlayerChar.child ? card.CustomizationIdMan : card.CustomizationIdWoman;
			var materialName = MaterialNameById(card.Type, id);
			if (materialName != null)
			{
				var material = Instantiate(Resources.Load<Material>(materialName));
				material.SetColor("_CustomizationColor", color);
				SetMaterial(card.Type, material);
			}
		}

		private void SetMaterial(S.ItemCardType cardType, Material mat)
		{
			mat.SetTexture("_FlagTex", _flagTexture);
			mat.SetTexture("_CountryTex", _countryTexture);

			// The materials array is a copy, so the changed array must be assigned back to the
			// renderer.
			var materials = _bodyRenderer.materials;
			var materialIndex = _materialMapping[cardType];
			materials[materialIndex] = mat;
			_bodyRenderer.materials = materials;
		}

		private bool IsSameSetupNow(ItemCardDef card)
		{
			if (_setup.ContainsKey(card.Type))
			{
				var item = _setup[card.Type];
				if (item.Item.Id == card.Id)
					return true;
			}
			return false;
		}

		private string MaterialNameById(S.ItemCardType type, string id)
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

		private Color GetColorById(string colorId)
		{
			// An empty id, or an id with no color def, leaves the result white.
			var res = Color.white;
			if (colorId == string.Empty)
				return res;
			var colorDef = _defs.Defs.CustomizationColors.FirstOrDefault(x => x.Id == colorId);
			if (colorDef != null)
				UIColorBinding.HexToColor(colorDef.Color, out res);
			return res;
		}

		#region Equip logic

		private class ItemSetting
		{
			public ItemCardDef Item;
			public string ColorId;
		}

		private readonly Dictionary<S.ItemCardType, int> _materialMapping = new Dictionary<S.ItemCardType, int>();
		private readonly Dictionary<S.ItemCardType, ItemSetting> _setup = new Dictionary<S.ItemCardType, ItemSetting>();

		#endregion

		private Material _currentCountryText;
	}
}
