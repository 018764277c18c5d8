// Stand-in for the maker's framework (PestelLib.QualitySwitcher.QualitySettingsManager): the engine's quality level and target frame rate.
using UnityEngine;

namespace PestelLib.QualitySwitcher
{
    public class QualitySettingsManager : MonoBehaviour
    {
        public int CurrentQuality
        {
            get { return QualitySettings.GetQualityLevel(); }
        }

        public int TargetFramerate
        {
            get { return Application.targetFrameRate; }
            set { Application.targetFrameRate = value; }
        }

        public void SetQualityByUserChoice(int level)
        {
            QualitySettings.SetQualityLevel(level);
        }
    }
}
