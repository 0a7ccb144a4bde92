// Stand-in for Unity's API: the asset types Sprite, Font, AudioClip and AnimationClip. No art or sound is
// loaded: an asset is a name and a size or length. The constructors taking a name are the stand-in's own,
// for scenes to make blank placeholder assets.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);

        // A blank 100x100 sprite.
        public Sprite()
        {
        }

        public Sprite(string name, float width = 100f, float height = 100f)
        {
            this.name = name;
            m_Rect = new Rect(0f, 0f, width, height);
        }

        public Rect rect
        {
            get { return m_Rect; }
        }
    }

    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        private float m_Length = 1f;

        // A blank clip of 1 second.
        public AudioClip()
        {
        }

        public AudioClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        // Seconds.
        public float length
        {
            get { return m_Length; }
        }
    }

    public class AnimationClip : Object
    {
        private float m_Length = 0.5f;

        // A blank clip of 0.5 seconds.
        public AnimationClip()
        {
        }

        public AnimationClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        // Seconds.
        public float length
        {
            get { return m_Length; }
        }
    }
}
