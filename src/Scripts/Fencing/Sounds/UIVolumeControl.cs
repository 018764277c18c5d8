/*
 * Holds the sound, music and hit-sound settings, restores them from PlayerPrefs in Awake and saves
 * each change immediately. Volumes are clamped to the range 0 to 1 and applied to MasterAudio
 * buses: the sound volume goes to four buses and the music volume to one. The hit-sound flag is
 * only stored.
 */
using UnityEngine;
using UnityDI;
using DarkTonic.MasterAudio;

namespace Fencing
{
    public class UIVolumeControl : MonoBehaviour
    {
        [UnityDI.Dependency]
        private MasterAudio _masterAudio;

        private float _sound;
        private float _music;
        private bool _hitSound;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            // Assigning through the setters applies the stored volumes to the buses on start;
            // missing keys default to full volume with hit sound on.
            Sound = PlayerPrefs.GetFloat("SoundVolume", 1f);
            Music = PlayerPrefs.GetFloat("MusicVolume", 1f);
            HitSound = PlayerPrefs.GetInt("HitSound", 1) == 1;
        }

        public float Sound
        {
            get { return _sound; }
            set
            {
                // Example: 1.4 becomes 1 and -0.2 becomes 0 before the value is applied and saved.
                _sound = Mathf.Clamp01(value);
                MasterAudio.SetBusVolumeByName("Environment", _sound);
                MasterAudio.SetBusVolumeByName("Crowd", _sound);
                MasterAudio.SetBusVolumeByName("Character", _sound);
                MasterAudio.SetBusVolumeByName("UI", _sound);
                PlayerPrefs.SetFloat("SoundVolume", _sound);
                PlayerPrefs.Save();
            }
        }

        public float Music
        {
            get { return _music; }
            set
            {
                _music = Mathf.Clamp01(value);
                MasterAudio.SetBusVolumeByName("Music", _music);
                PlayerPrefs.SetFloat("MusicVolume", _music);
                PlayerPrefs.Save();
            }
        }

        public bool HitSound
        {
            get { return _hitSound; }
            set
            {
                _hitSound = value;
                PlayerPrefs.SetInt("HitSound", _hitSound ? 1 : 0);
                PlayerPrefs.Save();
            }
        }
    }
}
