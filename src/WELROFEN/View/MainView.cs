/*
 * Shows or hides two popup objects, SNS and info, by calling SetActive on them directly; unlike
 * the other views, no animation is played and no duration is returned.
 */
using UnityEngine;

namespace WELROFEN.View
{
    /// <summary>
    /// メインビュー
    /// </summary>
    public class MainView : MonoBehaviour
    {
        [SerializeField]
        private GameObject snsPopupView;
        [SerializeField]
        private GameObject infoPopupView;


        /// <summary>
        /// SNSの表示非表示切り替え
        /// </summary>
        /// <param name="enable"></param>
        public void SetSnsPopupView(bool enable)
        {
            snsPopupView.SetActive(enable);
        }

        /// <summary>
        /// INFOの表示非表示切り替え
        /// </summary>
        /// <param name="enable"></param>
        public void SetInfoPopupView(bool enable)
        {
            infoPopupView.SetActive(enable);
        }
    }
}
