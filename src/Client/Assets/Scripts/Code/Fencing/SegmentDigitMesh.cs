/*
 * Shows a value on a mesh by moving the UVs of its quads, and dims it by swapping the material's
 * "_TintColor".
 */
using UnityEngine;

namespace Fencing
{
    public class SegmentDigitMesh
    {
        private MeshFilter _mesh;
        private Renderer _renderer;
        private int _digitsDublicates;
        private readonly Color _defaultColor;
        private readonly Color _disabledColor;

        public SegmentDigitMesh(MeshFilter mesh, int digitsDublicates)
        {
            _digitsDublicates = digitsDublicates;
            _mesh = mesh;
            _renderer = _mesh.GetComponent<Renderer>();
            _defaultColor = _renderer.material.GetColor("_TintColor");
            _disabledColor = new Color(0.025f, 0.025f, 0.025f);
        }


        /// <summary>
        /// offset selects a block of 4 × _digitsDublicates vertices, and every quad in it gets the
        /// same UV window. For example, with 2 duplicates, offset 1 rewrites vertices 8 to 15, and
        /// value 3 maps u from 0.27 to 0.37. The uv array is a copy, so it must be assigned back.
        /// </summary>
        public void SetValue(int value, int offset = 0)
        {
            Vector2[] uVs = _mesh.mesh.uv;
            int index = 0;
            for (int i = 0; i < _digitsDublicates; i++)
            {
                int idx = index + offset * (4 * _digitsDublicates); ;
                uVs[3 + idx] = new Vector2(0.09f * value, 1);
                uVs[2 + idx] = new Vector2(0.09f * value + 0.1f, 1);
                uVs[1+ idx] = new Vector2(0.09f * value, 0);
                uVs[0 + idx] = new Vector2(0.09f * value + 0.1f, 0);
                index += 4;
            }
            
            _mesh.mesh.uv = uVs;
        }

        public void SetEnabled(bool isEnabled)
        {
            Color newColor = isEnabled ? _defaultColor : _disabledColor;
            _renderer.material.SetColor("_TintColor", newColor);
        }
    }
}
