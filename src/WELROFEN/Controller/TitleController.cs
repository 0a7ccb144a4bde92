/*
 * Runs the title scene. Start sets the normal BGM and initialises the view with whether saved
 * results exist and with the showTitleSceneButtonAnimation flag, then clears that flag so it
 * applies to a single title visit. Navigation buttons show the UI mask, play a sound and wait for
 * a view animation, either by its returned delay or a fixed second, before a scene transition or
 * popup. The info popup path hides the mask again once its open or close animation ends. Other
 * handlers open web addresses, toggle link text, delete the save and reload the scene.
 */
namespace WELROFEN.Controller
{
    using WELROFEN.Data;
    using WELROFEN.Define;
    using WELROFEN.Util;
    using WELROFEN.View;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class TitleController : BaseController
    {

        [SerializeField]
        private TitleView view = null;

        /// <summary>
        /// Re-queried from ResultDataManager on each read, so it follows the current data after a
        /// save or a delete.
        /// </summary>
        private bool IsAfter { get { return ResultDataManager.IsResultDatasExist(); } }

        private void Start()
        {
            SingletonMonoBehaviour<SoundController>.Instance.SetBGMVolume(SingletonMonoBehaviour<SoundController>.Instance.defaultNormalBGMVolume);
            SingletonMonoBehaviour<SoundController>.Instance.PlayBGM (BGMEnum.MainMenuBGM, true, true);
            this.view.Init(IsAfter, showTitleSceneButtonAnimation);
            CommonController.ShowBackground(CommonController.Background.Title);
            CommonController.TransitionIn();
            showTitleSceneButtonAnimation = false;
        }

        public void OnStartButtonClick()
        {
			SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_1);
            this.view.PlayButtonStartAnimation(IsAfter);
            // This is a fixed one-second delay, not the animation length. Invoke finds the target
            // by name, so the string must match GoToInputScene exactly.
            Invoke("GoToInputScene",1f);  
        }

        private void GoToInputScene()
        {
            CommonController.TransitionOut(AppDefine.SceneEnum.TitleScene, AppDefine.SceneEnum.InputScene);
        }

        public void OnInfoButtonClick()
        {
			SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            // The mask stays up through both the button animation and the popup's open animation;
            // ShowInfoPopupCallback is what hides it.
            Invoke("ShowInfoPopup", this.view.PlayInfoButtonAnimation(IsAfter));
        }

        private void ShowInfoPopup()
        {
			this.popupPanel.transform.localScale = Vector3.one;
            this.popupPanel.SetActive(true);
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_12);
            // SetInfoPopupView returns the open animation's length, so the mask comes down only
            // when the popup is fully shown.
            Invoke("ShowInfoPopupCallback", this.view.SetInfoPopupView(true));
        }

        private void ShowInfoPopupCallback()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        public void OnCloseInfoButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_13);
            // The mask blocks taps during the close animation; CloseInfoPopup then hides both the
            // mask and popupPanel.
            Invoke("CloseInfoPopup", this.view.SetInfoPopupView(false));
        }

        private void CloseInfoPopup()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
            this.popupPanel.SetActive(false);
        }

        public void OnMariageButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_3);
            this.view.PlayMarriageButtonAnimation();
            // Like the start button, this waits a fixed second; the marriage animation returns no
            // delay here.
            Invoke("GoToMariageScene",1f);
        }

        private void GoToMariageScene()
        {
			CommonController.TransitionOut(AppDefine.SceneEnum.TitleScene, AppDefine.SceneEnum.MariageScene);
        }

        public void OnListButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            // Unlike start and marriage, the list button waits for the delay its animation
            // returns.
            Invoke("GoToListScene", this.view.PlayListButtonAnimation());
        }

        private void GoToListScene()
        {
            CommonController.TransitionOut(AppDefine.SceneEnum.TitleScene, AppDefine.SceneEnum.ListScene);
        }

        public void OnDeleteDataButtonClick()
        {
            // After the save file is deleted, the title scene is reloaded so IsAfter and the view
            // start over with no saved results. Both scene calls are asynchronous and are not
            // awaited. The mask keeps a second tap out until the reloaded title hides it.
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SaveFileManager.DeleteSave();
            SceneManager.UnloadSceneAsync(AppDefine.SceneEnum.TitleScene.ToString());
            SceneManager.LoadSceneAsync(AppDefine.SceneEnum.TitleScene.ToString(), LoadSceneMode.Additive);
        }

        public void OnTwitterButtonClick()
        {
            // These three share buttons show no mask and play no sound; each opens the same fixed
            // address after its button animation.
            Invoke("GoToTwitter", this.view.PlayTwitterButtonAnimation());
        }
		
        private void GoToTwitter()
        {
            Application.OpenURL("http://www.maker.example/");
        }

        public void OnInstaButtonClick()
        {
            Invoke("GoToInsta", this.view.PlayInstaButtonAnimation());
        }
		
        private void GoToInsta()
        {
            Application.OpenURL("http://www.maker.example/");
        }

        public void OnLineButtonClick()
        {
            Invoke("GoToLine", this.view.PlayLineButtonAnimation());
        }
		
        public void GoToLine()
        {
            Application.OpenURL("http://www.maker.example/");
        }

        /// <summary>
        /// Pointer down passes true and pointer up passes false to the view, for the SNS text and
        /// both link texts; a click opens the address the view supplies.
        /// </summary>
        public void OnSnsTextPointerDown()
        {
            this.view.SetSnsText(true);
        }

        public void OnSnsTextPointerUp()
        {
            this.view.SetSnsText(false);
        }
        public void OnSnsTextPointerClick()
        {
            Application.OpenURL(this.view.SnsUrl);
        }
        public void OnLink1TextPointerDown()
        {
            this.view.SetLink1Text(true);
        }

        public void OnLink1TextPointerUp()
        {
            this.view.SetLink1Text(false);
        }
        public void OnLink1TextPointerClick()
        {
            Application.OpenURL(this.view.Link1Url);
        }
        public void OnLink2TextPointerDown()
        {
            this.view.SetLink2Text(true);
        }

        public void OnLink2TextPointerUp()
        {
            this.view.SetLink2Text(false);
        }
        public void OnLin2TextPointerClick()
        {
            Application.OpenURL(this.view.Link2Url);
        }

        public void OnDebugAnimationButtonClick()
        {
            // Replaces the title scene with the animation scene, loaded additively, without mask,
            // sound or transition.
            SceneManager.UnloadSceneAsync(AppDefine.SceneEnum.TitleScene.ToString());
            SceneManager.LoadSceneAsync(AppDefine.SceneEnum.AnimationScene.ToString(), LoadSceneMode.Additive);
        }
    }
}
