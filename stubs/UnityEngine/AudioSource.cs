// Stand-in for UnityEngine.AudioSource: plays nothing; keeps clip, volume, loop and play state on the unscaled engine clock.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;
        private float startTime;
        private float pausedAt;
        private float m_Volume = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        // Kept between 0 and 1.
        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        // Playing while the clip still has samples left; blank clips have none.
        public bool isPlaying
        {
            get
            {
                // Every clip here has length 0, so this stays false even after Play, unlike Unity,
                // where a real clip plays.
                if (!playing || paused || clip == null || clip.length <= 0f)
                {
                    return false;
                }
                return loop || Time.unscaledTime - startTime < clip.length;
            }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startTime = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        // One-shots mix over the source without changing its clip; nothing is heard headless.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                paused = true;
                pausedAt = Time.unscaledTime;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startTime += Time.unscaledTime - pausedAt;
            }
        }
    }
}
