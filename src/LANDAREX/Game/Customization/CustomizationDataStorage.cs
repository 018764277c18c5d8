/*
 * Holds each side's flag texture in two sets of materials, one general and one for the HUD. Awake
 * clones all four from the "TextureContainer" resource material. A setter destroys the texture the
 * material held before storing the new one, so the storage takes ownership of textures passed in.
 * Only SetFlag raises OnChangeFlag. Getters return null for a side with no material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    public class CustomizationDataStorage : MonoBehaviour
    {
        /// <summary>
        /// A public delegate field; listeners add themselves with += and receive the side that
        /// changed.
        /// </summary>
        public Action<CustomizationFlagType> OnChangeFlag = type => {};
        
        private Dictionary<CustomizationFlagType, Material> _textures = new Dictionary<CustomizationFlagType, Material>();
        private Dictionary<CustomizationFlagType, Material> _texturesFlagForHud = new Dictionary<CustomizationFlagType, Material>();

        private void Awake()
        {
            // Each side and use gets its own copy, so assigning a texture to one never changes the
            // others or the loaded resource material.
            Material baseMaterial = Resources.Load<Material>("TextureContainer");
            Material leftFlagMaterial = new Material(baseMaterial) {name = "leftFlagStorage"};
            _textures[CustomizationFlagType.Left] = leftFlagMaterial;
            Material rightFlagMaterial = new Material(baseMaterial) {name = "rightFlagStorage"};
            _textures[CustomizationFlagType.Right] = rightFlagMaterial;
            Material leftFlagMaterialHud = new Material(baseMaterial) {name = "leftFlagStorageHud"};
            _texturesFlagForHud[CustomizationFlagType.Left] = leftFlagMaterialHud;
            Material rightFlagMaterialHud = new Material(baseMaterial) {name = "rightFlagStorageHud"};
            _texturesFlagForHud[CustomizationFlagType.Right] = rightFlagMaterialHud;
        }

        public void SetFlag(CustomizationFlagType flag, Texture2D texture)
        {
            if (_textures.ContainsKey(flag))
            {
                // Unity defers Destroy to the end of the frame; callers must not reuse a texture
                // after replacing it.
                Destroy(_textures[flag].mainTexture);
            }
            // Only Left and Right have materials, both created in Awake.
            _textures[flag].mainTexture = texture;
            OnChangeFlag(flag);
        }

        public Texture2D GetFlag(CustomizationFlagType flag)
        {
            if (!_textures.ContainsKey(flag))
            {
                return null;
            }

            // The cast yields null if the material's main texture is not a Texture2D.
            return _textures[flag].mainTexture as Texture2D;
        }

        /// <summary>
        /// Unlike SetFlag, this raises no change event; HUD views read the texture when they are
        /// enabled.
        /// </summary>
        public void SetFlagForHud(CustomizationFlagType flag, Texture2D texture)
        {
            if (_texturesFlagForHud.ContainsKey(flag))
            {
                Destroy(_texturesFlagForHud[flag].mainTexture);
            }
            _texturesFlagForHud[flag].mainTexture = texture;
        }
        
        public Texture2D GetFlagForHud(CustomizationFlagType flag)
        {
            if (!_texturesFlagForHud.ContainsKey(flag))
            {
                return null;
            }

            return _texturesFlagForHud[flag].mainTexture as Texture2D;
        }
    }
}
