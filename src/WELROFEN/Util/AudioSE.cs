using UnityEngine;

namespace WELROFEN.Util
{
    /// <summary>
    /// One playing sound effect, on its own object with an AudioSource. SoundController makes one
    /// per effect; the object removes itself when a one-shot effect ends or when Stop is called.
    /// </summary>
    public class AudioSE : MonoBehaviour
    {
        private AudioSource audioSource;

        public AudioClip Clip
        {
            get { return audioSource != null ? audioSource.clip : null; }
        }

        public bool IsPlaying
        {
            get { return audioSource != null && audioSource.isPlaying; }
        }

        public void Play(AudioClip clip, bool isLoop)
        {
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            audioSource.clip = clip;
            audioSource.loop = isLoop;
            audioSource.Play();
        }

        /// <summary>
        /// Stops the effect at once and removes its object.
        /// </summary>
        public void Stop()
        {
            if (audioSource != null)
            {
                audioSource.Stop();
            }
            Destroy(gameObject);
        }

        private void Update()
        {
            // A one-shot effect is done once its source stops playing.
            if (audioSource != null && !audioSource.isPlaying)
            {
                Destroy(gameObject);
            }
        }
    }
}
