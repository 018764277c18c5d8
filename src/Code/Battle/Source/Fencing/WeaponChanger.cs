/*
 * Swaps the weapon model held by a character. It loads a prefab from Resources by item id,
 * instantiates it under this transform, and reattaches the weapon's SM_gun bone chain to the
 * matching bones of the character's armature. The main player, or an object with no Sportsman
 * above it, follows equip events from the item card module. An opponent takes its weapon once from
 * the current campaign level's customization preset. Bound bones are tracked so the next swap can
 * delete them along with the weapon root.
 */
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.Utils;
using Newtonsoft.Json;
using S;
using UnityEngine;
using UnityDI;

namespace Fencing
{
    public class WeaponChanger : InitableMonoBehaviour
    {
        public event Action OnWeaponChanged = () => { };

        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private GameBBMediator _gameBbMediator;

        private Sportsman _sportsman;

        /// <summary>
        /// Bone names without the "SM_" prefix. Index 0 is the root that the others are searched
        /// under.
        /// </summary>
        private string[] _bones = new string[] { "gun", "gun1", "gun2", "gun3", "gun4", "gun5", "gun6", "gun7" };
        private GameObject _weapon;
        private List<Transform> _bindedBones = new List<Transform>();


        protected override void SafeStart()
        {
            _sportsman = transform.GetComponentInParent<Sportsman>();
            
            if (_sportsman == null || _sportsman.IsMainPlayer)
            {
                _sharedLogicCore.Context.ItemCardModule.NewCardEquipped += OnChangeActiveWeapon;
            }
            else
            {
                // With no current level there is no preset to look up, so the opponent keeps
                // whatever model it already has.
                if (string.IsNullOrEmpty(_gameBbMediator.CurrentLevelId))
                {
                    return;
                }
                
                CampaignLevelDef campaignLevelDef = _gameBbMediator.CurrentLevel.Def;
                ItemCardPresetDef enemyWeaponPreset = _sharedLogicCore.Defs.ItemCardPresetsById[campaignLevelDef.OppCustomization];
                SetWeapon(_sharedLogicCore.Defs.ItemCardsById[enemyWeaponPreset.WeaponCardId].ItemId); 
            }
        }

        private void OnChangeActiveWeapon(ItemCardDef cardDef)
        {
            if (cardDef.Type == ItemCardType.Weapon)
            {
                SetWeapon(cardDef.ItemId);
            }
        }

        private void OnDestroy()
        {
            _sharedLogicCore.Context.ItemCardModule.NewCardEquipped -= OnChangeActiveWeapon;
        }

        public void UpdateWeapon()
        {
            // Resolved here as well, so the method works when the dependency has not been injected
            // yet.
            if (_sharedLogicCore == null)
            {
                _sharedLogicCore = ContainerHolder.Container.Resolve<SharedLogicCore>();
            }

            ItemCardDef card = _sharedLogicCore.Context.ItemCardModule.GetEquippedCardDefByType(ItemCardType.Weapon);

            SetWeapon(card.ItemId);
        }

        public void SetWeapon(string weaponId)
        {
            DestroyWeapon();

            GameObject weaponPrefab = (GameObject)Resources.Load("WeaponsIngame/" + weaponId);

            if (weaponPrefab == null)
            {
                Debug.LogError("Can't instantiate weapon " + weaponId);
                return;
            }

            _weapon = (GameObject)UnityEngine.Object.Instantiate(weaponPrefab);

            if (_weapon == null)
            {
                Debug.LogError("Can't instantiate weapon " + weaponPrefab.name);
                return;
            }

            LayerUtils.ChangeLayersRecursively(_weapon.transform, gameObject.layer);
            _weapon.transform.SetParent(transform, false);
            _weapon.transform.localPosition = Vector3.zero;
            _weapon.transform.localRotation = Quaternion.identity;

            Transform armature = transform.FindInChildren(GetBoneName(0));
            Transform weaponBone = _weapon.transform.FindInChildren(GetBoneName(0));
            // Reparenting at zero local offset snaps the weapon root bone onto the character's
            // SM_gun bone, so it follows the armature's animation.
            weaponBone.SetParent(armature, false);
            weaponBone.localPosition = Vector3.zero;
            weaponBone.localRotation = Quaternion.identity;
            // Bound bones leave the _weapon hierarchy, so they are listed here for DestroyWeapon
            // to delete.
            _bindedBones.Add(weaponBone);

            // Bones SM_gun7 down to SM_gun1 are each found under the weapon root bone and snapped
            // onto the same-named bone under the armature's SM_gun. A bone missing on either side
            // leaves a null, and the SetParent call on it throws.
            for (int i = _bones.Length - 1; i > 0; i--)
            {
                Transform armatureBone = armature.FindInChildren(GetBoneName(i));
                Transform weaponBonei = weaponBone.FindInChildren(GetBoneName(i));

                weaponBonei.SetParent(armatureBone, false);
                weaponBonei.localPosition = Vector3.zero;
                weaponBonei.localRotation = Quaternion.identity;
                _bindedBones.Add(weaponBonei);
            }

            // Raised only after a full successful swap; load failures return earlier without it.
            OnWeaponChanged();
        }
        private string GetBoneName(int idx)
        {
            return "SM_" + _bones[idx];
        }

        /// <summary>
        /// Destroys the bones moved onto the armature in reverse binding order, then the weapon
        /// root. Unity defers these destroys to the end of the frame.
        /// </summary>
        private void DestroyWeapon()
        {
            if (_bindedBones != null)
            {
                for (int i = _bindedBones.Count - 1; i >= 0; i--)
                {
                    if (_bindedBones[i] != null && _bindedBones[i].gameObject != null)
                    {
                        UnityEngine.Object.Destroy(_bindedBones[i].gameObject);
                    }
                }

                _bindedBones.Clear();
            }

            if (_weapon != null)
            {
                UnityEngine.Object.Destroy(_weapon);
            }
        }
    }
}
