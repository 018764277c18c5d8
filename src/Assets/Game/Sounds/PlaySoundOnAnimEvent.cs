/*
 * Plays a configured MasterAudio sound when an animation event invokes PlaySound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Fencing
{
    public class PlaySoundOnAnimEvent : MonoBehaviour
    {
        [SerializeField]private string _soundName;

        public void PlaySound()
        {
            MasterAudio.PlaySound(_soundName);
        }
    }
}
