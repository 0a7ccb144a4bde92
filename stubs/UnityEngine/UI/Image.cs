// Stand-in for Unity's API: UnityEngine.UI.Image (sprite, fillAmount). Nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }

        /// <summary>
        /// The mesh stays a full quad at any amount, while Unity trims a Filled image by it.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount == v)
                {
                    return;
                }
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }
    }
}
