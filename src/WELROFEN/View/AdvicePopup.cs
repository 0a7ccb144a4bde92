/*
 * Shows a given advice string by writing it into a serialized Text component.
 */
namespace WELROFEN.View
{
    using UnityEngine;
    using UnityEngine.UI;

    public class AdvicePopup : MonoBehaviour
    {
        [SerializeField]
        private Text adviceText;

        public void SetUI(string advice)
        {
            adviceText.text = advice;
        }
    }
}
