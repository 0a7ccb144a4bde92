// Stand-in for Unity's API: AudioSource. No sound: a source plays its clip on the game clock, so isPlaying
// is true from Play until Stop, and for a clip that does not loop until clip.length seconds of game time
// have passed.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private bool m_Loop;

        private bool m_Playing;
        private float m_StartTime;

        // A new clip stops what was playing, as in Unity.
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (m_Clip != value)
                {
                    m_Playing = false;
                }
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // Also false while the source or its object is off, as no sound comes from it then.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null || !isActiveAndEnabled)
                {
                    return false;
                }
                return m_Loop || Time.time - m_StartTime < m_Clip.length;
            }
        }

        // From the start of the clip.
        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
