// Stand-in for the Unity engine (audio): AudioSource and AudioClip; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        public void Play()
        {
        }
    }
}
