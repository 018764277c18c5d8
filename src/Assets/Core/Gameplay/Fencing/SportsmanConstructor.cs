/*
 * Builds and swaps the visual character body under this sportsman. Construct reads the sibling
 * Sportsman component, picks a prefab name for its gender from a serialized map, and loads that
 * prefab from Resources. It loads again whenever the sportsman reports a character change. Each
 * load replaces the previous body, finds the named child slots, hit boxes and renderers, moves the
 * whole hierarchy to the Character layer, then notifies model-changed subscribers and refreshes
 * the weapon. Other components read the body's Animator and animation helpers through null-guarded
 * getters, and hook into body swaps with SubscribeOnModelChanged.
 */
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.Utils;
using S;
using UnityEngine;
using UnityDI;
using System.Linq;
using UnityEngine.Serialization;

namespace Fencing
{
    public class SportsmanConstructor : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty delegate so it can be raised with no subscribers and no null check.
        /// </summary>
        private event Action OnModelChanged = delegate { };

        private Sportsman _sportsman;
        
        [SerializeField]
        private List<PlayerCharToModel> _characterPrefabsMap;
        
        [SerializeField] private string _rapiereSlotName = "Cylinder001";
        [SerializeField] private string _rapiereSparksSlotName = "WEAPON_SPARKS_LOC";
        [SerializeField] private string _wireSlotName = "WireLoc";

        [SerializeField]
        private GameObject _rapierePrefab;

        private const string _chestName = "Chest_M";
        private const string BoneNamePrefix = "SM_";
        private const string ChestHitBoxName = "MaleChestCollision";
        private const string HeadHitBoxName = "HeadCollision";
        private const string HelmetFlaresRootName = "HelmetFlares";
        private const string SportsmanBodyName = "sportsman_model";
        
        /// <summary>
        /// Name of the prefab the current body came from; a load with the same name is skipped.
        /// </summary>
        private string _prefabName;

        public Sportsman Sportsman
        {
            get { return _sportsman; }
        }

        public MeshCollider[] HitBoxes { get; private set; }

        public MeshCollider ChestHitBox { get; private set; }

        public MeshCollider HeadHitBox { get; private set; }

        public MeshRenderer[] HelmetFlares { get; private set; }

        public SkinnedMeshRenderer BodyRenderer { get; private set; }

        public bool InitDone { get; set; }

        private GameObject _body;
        private Transform _cachedRaycastOrigin;

        private Transform _rapiereSparksSlot;
        private Transform _chestOrigin;
        private Transform _wireSlot;

        public Transform RaycastOrigin
        {
            get
            {
                // Unity's overloaded null check is also true for a destroyed transform, so after a
                // body is replaced the slot is looked up again under the new body.
                if (_cachedRaycastOrigin == null)
                {
                    _cachedRaycastOrigin = _body.transform.FindInChildren(_rapiereSlotName);
                }
                return _cachedRaycastOrigin;
            }
        }

        public AnimEventProcessor AnimEventProcessor
        {
            get
            {
                // Each of these getters calls GetComponent on every access and yields null before
                // the first body is built.
                if (_body == null)
                    return null;
                return _body.GetComponent<AnimEventProcessor>();
            }
        }

        public Animator Animator
        {
            get
            {
                if (_body == null)
                    return null;
                return _body.GetComponent<Animator>();
            }
        }

        public AnimEventDispatcher AnimEventDispatcher
        {
            get
            {
                if (_body == null)
                    return null;
                return _body.GetComponent<AnimEventDispatcher>();
            }
        }

        public AnimEventSoundDispatcher AnimEventSoundDispatcher
        {
            get
            {
                if (_body == null)
                    return null;
                return _body.GetComponent<AnimEventSoundDispatcher>();
            }
        }

        public AnimatorAligner AnimatorAligner
        {
            get
            {
                if (_body == null)
                    return null;
                return _body.GetComponent<AnimatorAligner>();
            }
        }
        
        public GameObject Body => _body;

        public Transform RapiereSparksSlot => _rapiereSparksSlot;

        public Transform ChestOrigin => _chestOrigin;
        
        public PlayerChar Gender => _sportsman.GetGender();

        public Transform WireSlot => _wireSlot;

        private string CharPrefabName
        {
            get
            {
                // Takes the first map entry for the current gender; with no entry the name is null
                // and InstantiateCharacter keeps the current body.
                var pair = _characterPrefabsMap.FirstOrDefault(x => x.CharType == Gender);
                return pair == null ? null : pair.PrefabName;    
            }
        }

        public void Construct()
        {
            // Must run before the first load, since Gender and the change handler both read
            // _sportsman.
            _sportsman = GetComponent<Sportsman>();

            InstantiateCharacter(CharPrefabName);

            _sportsman.OnChangeCharacter += SportsmanOnOnChangeCharacter;
        }

        /// <summary>
        /// A subscriber added after a body exists is called at once, so it can set itself up
        /// against the current body and still hears later swaps; one added earlier waits for the
        /// first load.
        /// </summary>
        public void SubscribeOnModelChanged(Action action)
        {
            if (_body != null)
            {
                action.Invoke();
            }
            OnModelChanged += action;
        }

        public void UnsubscribeOnModelChanged(Action action)
        {
            OnModelChanged -= action;
        }

        public bool IsVisible()
        {
            return BodyRenderer.enabled;
        }

        public void SetEnabled(bool isEnabled)
        {
            // Without includeInactive this walks only active objects of this hierarchy, so
            // renderers and colliders on inactive objects keep their state.
            foreach (var child in GetComponentsInChildren<Transform>())
            {
                var renderer = child.GetComponent<Renderer>();
                if (renderer != null)
                {
                    renderer.enabled = isEnabled;
                }

                var collider = child.GetComponent<Collider>();
                if (collider != null)
                {
                    collider.enabled = isEnabled;
                }
            }
        }

        private void InstantiateCharacter(string prefabName)
        {
            // A null or empty name (no map entry) and a repeat of the current prefab both keep the
            // existing body.
            if(string.IsNullOrEmpty(prefabName))
                return;
            if(prefabName.Equals(_prefabName))
                return;

            if (_body != null)
            {
                // Removed immediately rather than at frame end, so searches over this object's
                // children, such as the WeaponChanger lookup below, no longer see the old body.
                DestroyImmediate(_body);
            }

            _prefabName = prefabName;

            GameObject playerModelPrefab = (GameObject)Resources.Load("Characters/" + prefabName);
            _body = (GameObject)Instantiate(playerModelPrefab);
            // Passing false for worldPositionStays keeps the prefab's local pose relative to this
            // object.
            _body.transform.SetParent(transform, false);
            _rapiereSparksSlot = _body.transform.FindInChildren(_rapiereSparksSlotName);
            // The chest bone is looked up under the prefixed name SM_Chest_M.
            _chestOrigin = _body.transform.FindInChildren(BoneNamePrefix + _chestName);
            _wireSlot = _body.transform.FindInChildren(_wireSlotName);

            // The hit boxes and body renderer are read straight from the found children, so the
            // prefab has to contain children with these names and these components.
            ChestHitBox = _body.transform.FindInChildren(ChestHitBoxName).GetComponent<MeshCollider>();
            HeadHitBox = _body.transform.FindInChildren(HeadHitBoxName).GetComponent<MeshCollider>();
            BodyRenderer = _body.transform.FindInChildren(SportsmanBodyName).GetComponent<SkinnedMeshRenderer>();
            var vfx = GetComponent<SportsmanVFXController>();
            vfx.Init(_body);

            HitBoxes = new[] { ChestHitBox, HeadHitBox };

            SetLayerOnAll(_body, LayerMask.NameToLayer("Character"));

            var helmetFlareRoot = _body.transform.FindInChildren(HelmetFlaresRootName);
            HelmetFlares = helmetFlareRoot.GetComponentsInChildren<MeshRenderer>();

            // Raised only after every slot, hit box and renderer field is set, so subscribers can
            // read the new Animator and dispatchers.
            OnModelChanged();

            GetComponentInChildren<WeaponChanger>().UpdateWeapon();

            // Set only at the end of a completed load; a skipped load leaves it untouched.
            InitDone = true;
        }

        private void SportsmanOnOnChangeCharacter()
        {
            // A change to female is ignored and the current body is kept; other genders reload
            // when their mapped prefab name differs.
            if (Gender == PlayerChar.Female) return;
            InstantiateCharacter(CharPrefabName);
        }

        private static void SetLayerOnAll(GameObject obj, int layer)
        {
            // The true argument also reaches inactive children, so objects enabled later are on
            // the same layer.
            foreach (var child in obj.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = layer;
            }
        }
        
        /// <summary>
        /// One inspector row mapping a character type to the prefab name loaded from
        /// Resources/Characters.
        /// </summary>
        [Serializable]
        public class PlayerCharToModel
        {
            public string PrefabName;
            public PlayerChar CharType;
        }

    }
}
