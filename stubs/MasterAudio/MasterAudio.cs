// Stand-in for Master Audio (DarkTonic.MasterAudio.MasterAudio): keeps bus and group volumes, mute, pause and which groups play; no sound is made.
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public class AudioInfo
        {
            public AudioSource Source;
        }

        public class AudioGroupInfo
        {
            public List<AudioInfo> Sources = new List<AudioInfo>();
            public MasterAudioGroup Group;
        }

        private class BusState
        {
            public float Volume = 1f;
            public bool Muted;
            public bool Paused;
            public Tween Fade;
        }

        private class GroupState
        {
            public float Volume = 1f;
            public bool Muted;
            public bool Playing;
            public Tween Fade;
            public AudioGroupInfo Info;
        }

        private static readonly Dictionary<string, BusState> _buses = new Dictionary<string, BusState>();
        private static readonly Dictionary<string, GroupState> _groups = new Dictionary<string, GroupState>();
        private static MasterAudio _instance;

        public static MasterAudio Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<MasterAudio>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null,
            float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            return new PlaySoundResult { SoundPlayed = Play(sType) };
        }

        public static bool PlaySoundAndForget(string sType)
        {
            return Play(sType);
        }

        public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition)
        {
            return new PlaySoundResult { SoundPlayed = Play(sType) };
        }

        public static bool PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition)
        {
            return Play(sType);
        }

        // Without a clip the sound is over at once.
        public static IEnumerator PlaySoundAndWaitUntilFinished(string sType)
        {
            Play(sType);
            Group(sType).Playing = false;
            yield break;
        }

        public static bool IsSoundGroupPlaying(string sType)
        {
            GroupState group;
            return sType != null && _groups.TryGetValue(sType, out group) && group.Playing;
        }

        public static void StopAllOfSound(string sType)
        {
            Group(sType).Playing = false;
        }

        public static void SetGroupVolume(string sType, float volumeLevel)
        {
            var group = Group(sType);
            KillFade(ref group.Fade);
            group.Volume = volumeLevel;
        }

        public static float GetGroupVolume(string sType)
        {
            return Group(sType).Volume;
        }

        public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime, Action completionCallback = null)
        {
            var group = Group(sType);
            KillFade(ref group.Fade);
            group.Fade = Fade(() => group.Volume, v => group.Volume = v, newVolume, fadeTime, completionCallback);
        }

        public static void MuteGroup(string sType)
        {
            Group(sType).Muted = true;
        }

        public static void UnmuteGroup(string sType)
        {
            Group(sType).Muted = false;
        }

        public static AudioGroupInfo GetGroupInfo(string sType)
        {
            GroupState group;
            return sType != null && _groups.TryGetValue(sType, out group) ? group.Info : null;
        }

        public static void SetBusVolumeByName(string busName, float newVolume)
        {
            var bus = Bus(busName);
            KillFade(ref bus.Fade);
            bus.Volume = newVolume;
        }

        // Groups here belong to no bus, so they play at full bus volume.
        public static float GetBusVolume(MasterAudioGroup maGroup)
        {
            BusState bus;
            return maGroup != null && maGroup.busName != null && _buses.TryGetValue(maGroup.busName, out bus) ? bus.Volume : 1f;
        }

        public static void FadeBusToVolume(string busName, float newVolume, float fadeTime, Action completionCallback = null)
        {
            var bus = Bus(busName);
            KillFade(ref bus.Fade);
            bus.Fade = Fade(() => bus.Volume, v => bus.Volume = v, newVolume, fadeTime, completionCallback);
        }

        public static void MuteBus(string busName)
        {
            Bus(busName).Muted = true;
        }

        public static void UnmuteBus(string busName)
        {
            Bus(busName).Muted = false;
        }

        public static void PauseBus(string busName)
        {
            Bus(busName).Paused = true;
        }

        public static void UnpauseBus(string busName)
        {
            Bus(busName).Paused = false;
        }

        public static void StopBus(string busName)
        {
            foreach (var group in _groups.Values)
            {
                if (group.Info.Group.busName == busName)
                {
                    group.Playing = false;
                }
            }
        }

        private static bool Play(string sType)
        {
            if (string.IsNullOrEmpty(sType))
            {
                return false;
            }
            Group(sType).Playing = true;
            return true;
        }

        private static GroupState Group(string sType)
        {
            var key = sType ?? string.Empty;
            GroupState group;
            if (!_groups.TryGetValue(key, out group))
            {
                group = new GroupState();
                group.Info = new AudioGroupInfo { Group = new MasterAudioGroup { name = key } };
                _groups[key] = group;
            }
            return group;
        }

        private static BusState Bus(string busName)
        {
            var key = busName ?? string.Empty;
            BusState bus;
            if (!_buses.TryGetValue(key, out bus))
            {
                bus = new BusState();
                _buses[key] = bus;
            }
            return bus;
        }

        private static Tween Fade(Func<float> getter, Action<float> setter, float newVolume, float fadeTime, Action completionCallback)
        {
            if (fadeTime <= 0f)
            {
                setter(newVolume);
                if (completionCallback != null)
                {
                    completionCallback();
                }
                return null;
            }
            return DOTween.To(() => getter(), v => setter(v), newVolume, fadeTime)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .SetAutoKill(true)
                .OnComplete(() =>
                {
                    if (completionCallback != null)
                    {
                        completionCallback();
                    }
                });
        }

        private static void KillFade(ref Tween fade)
        {
            if (fade != null)
            {
                fade.Kill();
                fade = null;
            }
        }
    }

    // A sound group; here it has no clips and no bus unless one is set.
    public class MasterAudioGroup
    {
        public string name;
        public string busName;
    }

    public class PlaySoundResult
    {
        public bool SoundPlayed;
    }
}
