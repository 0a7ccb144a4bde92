/*
 * Runs the name registration scene: on start it plays the menu BGM, opens the register popup with
 * OK disabled, fades in, and removes the mask left by the previous scene. Editing the name turns
 * OK on only when the name is not empty. Register saves the name into the input data, the current
 * result data and the save file, then returns to the result scene in Continue mode. The confirm
 * button returns the same way without saving anything.
 */
using WELROFEN.Data;
using WELROFEN.Define;
using WELROFEN.Util;
using WELROFEN.View;
using UnityEngine;

namespace WELROFEN.Controller
{
    public class RegisterController : BaseController
    {
        /// <summary>
        /// ビューコンポーネント
        /// </summary>
        [SerializeField]
        private RegisterView registerView;

        private void Start()
        {
            SoundController.Instance.SetBGMVolume(SoundController.Instance.defaultNormalBGMVolume);
            SoundController.Instance.PlayBGM(BGMEnum.MainMenuBGM, isLoop: true, isUnLoaded: true);
            
            // ポップアップの表示
            popupPanel.transform.localScale = Vector3.one;
            SoundController.Instance.PlaySE(SEEnum.SoundSE_12);
            popupPanel.SetActive(true);
            registerView.SetRegisterPopupView(true);
            // OK starts disabled because the name field starts empty, and OnEndEdit turns it on.
            registerView.SetOkButton(false);
            
            // スタートイン
            // フェードインスタート
            BaseController.CommonController.TransitionIn();
            
            // 元の画面にある黒いマスクを消す
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        /// <summary>
        /// 登録ボタンがクリックされた
        /// </summary>
        public void OnRegisterButtonClick()
        {
            // The mask blocks a second click during the button animation; the save runs after the
            // delay the animation returns.
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SoundController.Instance.PlaySE(SEEnum.SoundSE_6);
            Invoke("OnRegisterButtonClickAction", registerView.PlayRegisterButtonStartAnimation());
        }

        /// <summary>
        /// 登録ボタンがクリックされたあとの実処理
        /// </summary>
        private void OnRegisterButtonClickAction()
        {
            // 保存データ更新
            InputDataValue.SetNameValue(InputDataValue.GetValue(), registerView.Name);
            // The current result gets the new name before UpdateResultData receives it along with
            // the name, and SaveFileManager.Save then writes to disk.
            ResultController.CurrentResultData.SetName(registerView.Name);
            ResultDataManager.UpdateResultData(ResultController.CurrentResultData, registerView.Name);
            InputDataValue.SetNameValue(InputDataValue.GetValue(), registerView.Name);
            SaveFileManager.Save();
            
            // 結果画面に戻る
            resultMode = ResultController.ResultMode.Continue;
            // resultMode is set to Continue before the transition so the result scene resumes
            // rather than starting over.
            CommonController.TransitionOut(AppDefine.SceneEnum.RegisterScene, AppDefine.SceneEnum.ResultScene);
        }

        /// <summary>
        /// 登録確認ボタンがクリックされた
        /// </summary>
        public void OnRegisterConfirmButtonClick()
        {
            Invoke("OnRegisterConfirmButtonClickAction", registerView.PlayRegisterConfirmButtonStartAnimation());
        }

        /// <summary>
        /// 登録確認ボタンがクリックされたあとの実処理
        /// </summary>
        private void OnRegisterConfirmButtonClickAction()
        {
            // Same return path as registering, but no name or save data is written.
            resultMode = ResultController.ResultMode.Continue;
            
            // 結果画面に戻る
            CommonController.TransitionOut(AppDefine.SceneEnum.RegisterScene,
                AppDefine.SceneEnum.ResultScene);
        }
        
        /// <summary>
        /// 名前入力
        /// </summary>
        public void OnEndEdit()
        {
            // A null or empty name keeps OK disabled.
            registerView.SetOkButton(!string.IsNullOrEmpty(registerView.Name));
        }
    }
}
