// Stand-in for part of the Unity engine: audio sources that log what they play.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            Debug.Log("Play " + clip.name);
            isPlaying = true;
        }

        public void Stop() { isPlaying = false; }
    }
}
