/*
 * Per-button sound settings that the UI sound dispatcher reads: the name of a sound to play, or a
 * mute flag.
 */
using UnityEngine;

namespace Fencing
{
	public class UIButtonSound : MonoBehaviour 
	{
        [SerializeField] private bool _isMute;
        [SerializeField] private string _soundName;

        public bool IsMute
        {
            get { return _isMute; }
        }

        public string SoundName
        {
            get { return _soundName; }
        }
    }
}
