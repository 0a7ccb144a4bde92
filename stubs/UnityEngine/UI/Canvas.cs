// Stand-in for Unity's API: UnityEngine.UI CanvasScaler and ScrollRect, with the members the scripts use.
// Nothing is drawn or scaled: they hold their settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField]
        private float m_MatchWidthOrHeight;

        // 0 matches the reference width, 1 the reference height.
        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }
    }
}
