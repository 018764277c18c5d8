/*
 * Wraps MasterAudio playback so that empty group names are skipped, and adds a crossfade between
 * two sound groups.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Fencing
{
    public static class MasterAudioExtensions
    {
        public static void CrossfadeGroups(string from, string to, float targetSound, float time)
        {
            // Empty or identical names are rejected; a crossfade of a group into itself would zero
            // the very group it fades.
            if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to) || from == to)
            {
                Debug.Log("CrossfadeGroups method argument error!");
                return;
            }

            MasterAudio.FadeSoundGroupToVolume(from, 0f, time);
            // The target group is zeroed before it plays, so it rises from silence while the
            // source group fades out over the same time.
            MasterAudio.SetGroupVolume(to, 0f);
            MasterAudio.PlaySound(to);
            MasterAudio.FadeSoundGroupToVolume(to, targetSound, time);
        }

        public static bool PlaySound(string idAudio)
        {
            // Returns false for a null or empty name, so callers know whether to follow up, for
            // example with a fade.
            if (string.IsNullOrEmpty(idAudio)) return false;
            MasterAudio.PlaySound(idAudio);
            return true;
        }
    }
}
