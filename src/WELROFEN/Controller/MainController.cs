/*
 * Moves from the main screen to the input, list or mariage scene by unloading MainScene and adding
 * the target scene directly, without going through CommonController's overlay or the mask. It also
 * opens info and SNS popups, each paired with the inherited popupPanel, which is activated on open
 * and deactivated on close; the Twitter, Line and Insta buttons all open the same SNS popup.
 */
using WELROFEN.Define;
using WELROFEN.View;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WELROFEN.Controller
{
    public class MainController : BaseController
    {
        [SerializeField] MainView mainView;

        public void OnNextTryButtonClick()
        {
            // Unload and load are requested together and neither is awaited, so the target scene
            // may start before MainScene is gone.
            SceneManager.UnloadSceneAsync(AppDefine.SceneEnum.MainScene.ToString());
            SceneManager.LoadSceneAsync(AppDefine.SceneEnum.InputScene.ToString(), LoadSceneMode.Additive);
        }

        public void OnListButtonClick()
        {
            SceneManager.UnloadSceneAsync(AppDefine.SceneEnum.MainScene.ToString());
            SceneManager.LoadSceneAsync(AppDefine.SceneEnum.ListScene.ToString(), LoadSceneMode.Additive);
        }

        public void OnMariageButtonClick()
        {
            SceneManager.UnloadSceneAsync(AppDefine.SceneEnum.MainScene.ToString());
            SceneManager.LoadSceneAsync(AppDefine.SceneEnum.MariageScene.ToString(), LoadSceneMode.Additive);
        }

        public void OnInfoButtonClick()
        {
            popupPanel.SetActive(true);
            mainView.SetInfoPopupView(true);
        }

        public void OnInfoCloseButtonClick()
        {
            popupPanel.SetActive(false);
            mainView.SetInfoPopupView(false);
        }

        public void OnTwitterButtonClick() {
            popupPanel.SetActive(true);
            mainView.SetSnsPopupView(true);
        }

        public void OnLineButtonClick()
        {
            popupPanel.SetActive(true);
            mainView.SetSnsPopupView(true);
        }

        public void OnInstaButtonClick()
        {
            popupPanel.SetActive(true);
            mainView.SetSnsPopupView(true);
        }

        public void OnSnsPopupViewCloseButtonClick()
        {
            mainView.SetSnsPopupView(false);
            popupPanel.SetActive(false);
        }
    }
}
