// Stand-in for Unity's audio and particles (UnityEngine is not here): they keep what is set and play nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => playing;
        public void Play() => playing = clip != null;
        /// <summary>
        /// Ignores delay and starts at once; Unity waits delay seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = clip != null;
    }

    public class ParticleSystem : Component
    {
        public ParticleSystem() { main = new MainModule(); }
        public MainModule main { get; }
        public bool loop { get => main.loop; set => main.loop = value; }
        public int particleCount => 0;
        /// <summary>
        /// Always false here, unlike Unity.
        /// </summary>
        public bool IsAlive(bool withChildren) => false;

        public class MainModule
        {
            public bool loop { get; set; } = true;
        }
    }
}
