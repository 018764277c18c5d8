/*
 * Builds the gender choice scene by spawning the male and female character prefabs into their
 * slots and putting the same flag and country textures on every material of both. Awake then
 * snapshots those materials as defaults and selects the male. Selecting one side restores its
 * defaults and dims the other side starting from its own defaults, so switching back and forth
 * never compounds the dimming. Start triggers the entry animations one frame later.
 */
using System.Collections;
using UnityEngine;

namespace Fencing
{
    public class ChooseGenderScene : MonoBehaviour
    {
        [SerializeField] private GameObject _femalePrefab;
        [SerializeField] private GameObject _malePrefab;
        [SerializeField] private Transform _maleSlot;
        [SerializeField] private Transform _femaleSlot;

        private GameObject _male;
        private GameObject _female;
        
        private SkinnedMeshRenderer _maleRenderer;
        private SkinnedMeshRenderer _femaleRenderer;
        
        private Material[] _defaultMaleMaterial;
        private Material[] _defaultFemaleMaterial;

        private void Awake()
        {
            // SetParent with worldPositionStays false makes the instance take its position from
            // the slot instead of keeping its world placement.
            _male = Instantiate(_malePrefab);
            _male.transform.SetParent(_maleSlot, false);
            _maleRenderer = _male.GetComponentInChildren<SkinnedMeshRenderer>();
            _female = Instantiate(_femalePrefab);
            _female.transform.SetParent(_femaleSlot, false);
            _femaleRenderer = _female.GetComponentInChildren<SkinnedMeshRenderer>();
            // The flags are applied before the snapshot, so the defaults include the flag textures
            // and every later restore keeps them.
            SetZentanoFlags();
            _defaultMaleMaterial = CopyMaterials(_maleRenderer);
            _defaultFemaleMaterial = CopyMaterials(_femaleRenderer);
            SelectMale();
        }

        private IEnumerator Start()
        {
            // The animator triggers are set one frame after Start begins, not in Awake.
            yield return null;
            _male.GetComponent<Animator>().SetTrigger("Left");
            _female.GetComponent<Animator>().SetTrigger("Right");
        }

        public void SelectMale()
        {
            SelectCharacter(_maleRenderer, _defaultMaleMaterial);
            DeselectCharacter(_femaleRenderer, _defaultFemaleMaterial);
        }

        public void SelectFemale()
        {
            SelectCharacter(_femaleRenderer, _defaultFemaleMaterial);
            DeselectCharacter(_maleRenderer, _defaultMaleMaterial);
        }

        private void SelectCharacter(SkinnedMeshRenderer rend, Material[] defaultMaterials)
        {
            // Relies on the defaults array being at least as long as the renderer's materials;
            // both come from the same renderer in Awake.
            for (int i = 0; i < rend.materials.Length; i++)
            {
                rend.materials[i].CopyPropertiesFromMaterial(defaultMaterials[i]);
            }
        }

        private void DeselectCharacter(SkinnedMeshRenderer rend, Material[] defaultMaterials)
        {
            for (int i = 0; i < rend.materials.Length; i++)
            {
                var mat = rend.materials[i];
                // Restoring the defaults first means the dimming always starts from the snapshot,
                // so selecting female twice leaves the male at half brightness, not a quarter.
                mat.CopyPropertiesFromMaterial(defaultMaterials[i]);
                var color = mat.GetColor("_Color");
                var flagOpacity = mat.GetFloat("_FlagOpacity");
                // Multiplying a Color by a float scales all four channels, alpha included: (1,
                // 0.8, 0.6, 1) becomes (0.5, 0.4, 0.3, 0.5).
                mat.SetColor("_Color", color * 0.5f);
                mat.SetFloat("_Gloss", 0);
                mat.SetFloat("_FlagOpacity", flagOpacity * 0.5f);
            }
        }

        private void SetZentanoFlags()
        {
            // Both textures are loaded once and the same instances are assigned to every material
            // of both characters.
            var tex = TextureCache.LoadTextureFromCache("Flags", "zentano", width: 1024, height: 512);
            var cTex = TextureCache.LoadTextureFromCache( "CountryText", "zentano", width: 256, height: 128);
            for (int i = 0; i < _maleRenderer.materials.Length; i++)
            {
                _maleRenderer.materials[i].SetTexture("_FlagTex", tex);
                _maleRenderer.materials[i].SetTexture("_CountryTex", cTex);
            }
            
            for (int i = 0; i < _femaleRenderer.materials.Length; i++)
            {
                _femaleRenderer.materials[i].SetTexture("_FlagTex", tex);
                _femaleRenderer.materials[i].SetTexture("_CountryTex", cTex);
            }
        }

        private Material[] CopyMaterials(SkinnedMeshRenderer rend)
        {
            Material[] materials = new Material[rend.materials.Length];
            for (int i = 0; i < materials.Length; i++)
            {
                // new Material(source) makes an independent copy, so later edits to the renderer's
                // materials leave the snapshot unchanged.
                materials[i] = new Material(rend.materials[i]);
            }

            return materials;
        }
    }
}
