using System;
using UnityEngine;
using UnityEngine.UI;

namespace WELROFEN.View
{
    /// <summary>
    /// 結婚相手リストの一行: a younger and an older partner birth date, with a separator line
    /// under the row.
    /// </summary>
    public class MariageListItemView : MonoBehaviour
    {
        [SerializeField]
        private Text youngerText;
        [SerializeField]
        private Text olderText;
        [SerializeField]
        private GameObject line;

        /// <summary>
        /// UI設定: both dates as yyyy-MM-dd.
        /// </summary>
        public void SetUI(DateTime younger, DateTime older)
        {
            youngerText.text = younger.ToString("yyyy-MM-dd");
            olderText.text = older.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// The last row has no separator below it.
        /// </summary>
        public void HideLine()
        {
            line.SetActive(false);
        }
    }
}
