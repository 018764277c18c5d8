// Stand-in for the Unity engine (audio): AudioSource and AudioClip; nothing is heard, a play lasts the clip's length in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        private float _playStart;
        private bool _playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.time < _playStart + clip.length); }
        }

        public void Play()
        {
            _playing = true;
            _playStart = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
