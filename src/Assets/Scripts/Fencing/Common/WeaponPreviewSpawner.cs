/*
 * Shows a 3D preview of the weapon whose prefab name matches the bound text value. Each new value
 * first destroys the previous instance. A matching prefab is then spawned in the slot of the
 * parent ChangeWeaponScreen, given a collider child and handed to that screen's ObjectPreview. A
 * name with no match leaves the slot empty.
 */
using System.Collections.Generic;
using System.Linq;
using UiData;
using UnityEngine;

namespace Fencing
{
    public class WeaponPreviewSpawner : UITextBinding
    {
        [SerializeField] private List<GameObject> _weapons;
        [SerializeField] private Collider _weaponCollider;
        private GameObject _currentWeapon;
        private Transform _slot;
        private ChangeWeaponScreen _changeWeaponScreen;

        public GameObject CurrentWeapon
        {
            get { return _currentWeapon; }
        }

        protected override void ApplyNewValue(string newValue)
        {
            if (_currentWeapon != null)
            {
                Destroy(_currentWeapon);
                _currentWeapon = null;
            }

            // Matching is by exact GameObject name, and the first prefab with that name wins.
            GameObject weaponSample = _weapons.FirstOrDefault(wpn => wpn.name == newValue);

            if (weaponSample != null)
            {
                // The screen and its slot are looked up on first use and cached for later values.
                if (_changeWeaponScreen == null)
                {
                    _changeWeaponScreen = GetComponentInParent<ChangeWeaponScreen>();
                }

                if (_slot == null)
                {
                    _slot = _changeWeaponScreen.Slot;
                }

                _currentWeapon = Instantiate(weaponSample);
                _currentWeapon.transform.SetParent(_slot, false);
                _currentWeapon.transform.localPosition = Vector3.zero;
                _currentWeapon.transform.localRotation = Quaternion.identity;
                // Every object in the copied hierarchy goes onto the slot's layer, not just the
                // root.
                PestelLib.Utils.LayerUtils.ChangeLayersRecursively(_currentWeapon, _slot.gameObject.layer);

                //add collider
                var col = Instantiate(_weaponCollider);
                // Because the collider is a child of the weapon, it is destroyed with it, either
                // on the next value or in OnDestroy. It is tilted -90 degrees about X and moved
                // 0.33 along local Z.
                col.transform.parent = _currentWeapon.transform;
                col.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                col.transform.localPosition = new Vector3(0, 0, 0.33f);

                _changeWeaponScreen.ObjectPreview.AddModel(_currentWeapon.transform);
            }
        }
        private void OnDestroy()
        {
            if (_currentWeapon != null)
            {
                Destroy(_currentWeapon);
            }
        }
    }
}
