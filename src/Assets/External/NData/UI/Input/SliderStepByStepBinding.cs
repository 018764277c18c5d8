/*
 * Slider binding that runs the base slider binding and then looks up the data context named by a
 * serialized collection path.
 */
using PestelLib.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

namespace UiData
{
    internal class SliderStepByStepBinding : UISliderBinding
    {
        [SerializeField]
        private string _collectionPath;
        protected override void Bind()
        {
            base.Bind();

            var collectionContext = GetContext(_collectionPath);
        }
    }
}
