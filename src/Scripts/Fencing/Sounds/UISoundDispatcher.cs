/*
 * Plays a sound whenever a UI command runs. A binding with a UIButtonSound plays its named sound
 * unless it is muted. A binding without one falls back to the first source of the "UI_Tap" group,
 * played directly at that group's bus volume. The subscription lasts from Start until OnDestroy.
 */
using UiData;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Fencing
{
	public class UISoundDispatcher : MonoBehaviour
	{
		private void Start()
		{
			UICommandEventDispatcher.OnCommandExecuted += OnCommandExecuted;
		}

		private void OnDestroy()
		{
			UICommandEventDispatcher.OnCommandExecuted -= OnCommandExecuted;
		}

		private void OnCommandExecuted(UICommandBinding binding)
		{
		    if (binding == null) return;
			var soundComponent = binding.GetComponent<UIButtonSound>();
		    if (soundComponent == null)
		    {
		        // If any piece of this fallback path is missing, the sound is silently skipped.
		        MasterAudio.AudioGroupInfo group = MasterAudio.GetGroupInfo("UI_Tap");

		        if (group == null)
		            return;

                var sourcesList = group.Sources;

                if (sourcesList.Count < 1)
                    return;

                var audioSourse = sourcesList[0].Source;

                if (audioSourse == null)
                    return;

                audioSourse.volume = MasterAudio.GetBusVolume(group.Group);
                audioSourse.Play();
		    }
		    else
		    {
		        if (!soundComponent.IsMute)
		            MasterAudio.PlaySound(soundComponent.SoundName);
		    }

        }
	}
}
