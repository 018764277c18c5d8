// Stand-in for the Unity engine (audio): AudioSource and AudioClip; nothing is heard, a play lasts the clip's length in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        private float _playStart;
        private bool _playing;

        public float volume = 1f;

        public void Play()
        {
            _playing = true;
            _playStart = Time.time;
        }
    }
}
