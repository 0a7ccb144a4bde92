/*
 * Controls a name-entry popup and its confirmation popup: showing the entry popup activates it,
 * plays its show clip and focuses the name field, while hiding just deactivates it. Name returns
 * the field's text as typed, and SetOkButton toggles the OK button. The two button methods play
 * NormalButtonAnimation and return the default clip length.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELROFEN.View
{
    /// <summary>
    /// 鑑定登録ビュー
    /// </summary>
    public class RegisterView : MonoBehaviour
    {
        [SerializeField]
        private GameObject registerPopupView;
        [SerializeField]
        private GameObject registerConfirmPopupView;
        [SerializeField]
        private InputField nameInputField;
        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Animation popupAnimation;
        [SerializeField]
        private Animation registerButtonAnimation;
        [SerializeField]
        private Animation registerConfirmButtonAnimation;

        /// <summary>
        /// 入力された名前を取得
        /// </summary>
        public string Name
        {
            get
            {
                return nameInputField.text;
            }
        }

        /// <summary>
        /// 鑑定登録ポップアップの表示非表示切り替え
        /// </summary>
        /// <param name="enable"></param>
        public void SetRegisterPopupView(bool enable)
        {
            if (enable == true)
            {
                // The object is activated first so the show clip and the input focus apply to a
                // visible popup.
                registerPopupView.SetActive(enable);
                popupAnimation.Play("ShowNormalPopup");
                nameInputField.ActivateInputField();
            }
            else
            {
                registerPopupView.SetActive(enable);
            }
        }

        /// <summary>
        /// 鑑定登録の確認ポップアップの表示非表示切り替え
        /// </summary>
        /// <param name="enable"></param>
        public void SetRegisterConfirmPopupView(bool enable)
        {
            registerConfirmPopupView.SetActive(enable);
        }

        public void SetOkButton(bool enabled)
        {
            // Interactable drives the button's disabled look; enabled turns the Button component
            // itself off.
            okButton.interactable = okButton.enabled = enabled;
        }

        public float PlayRegisterButtonStartAnimation()
        {
            registerButtonAnimation.Play("NormalButtonAnimation");
            return registerButtonAnimation.clip.length;
        }
        public float PlayRegisterConfirmButtonStartAnimation()
        {
            registerConfirmButtonAnimation.Play("NormalButtonAnimation");
            return registerConfirmButtonAnimation.clip.length;
        }
    }
}
