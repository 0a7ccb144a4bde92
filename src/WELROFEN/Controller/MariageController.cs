/*
 * Runs the marriage screen: it sets up the view and ad button on wake, checks the network, then
 * opens a date popup with a date picker. Confirming the date, or the ad button's callback, asks
 * DBUtil for partner candidates, splits them into older and younger relative to the entered date,
 * and keeps the nearest 300 of each. After the close animation it shows the comment, rate and
 * candidate lists. Popup steps are chained with Invoke, using the animation length each view
 * Set/Show method returns as the delay, so each callback runs only after that animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WELROFEN.Data;
using WELROFEN.Util;
using WELROFEN.View;
using WELROFEN.Define;
using UnityEngine;

namespace WELROFEN.Controller
{
    /// <summary>
    /// Keeps the two candidate maps between the OK handler that fills them and its delayed callback
    /// that reads them, so that callback must not run before the handler.
    /// </summary>
    public class MariageController : BaseController
    {
        /// <summary>
        /// ビューコンポーネント
        /// </summary>
        [SerializeField]
        private MariageView mariageView;

        [SerializeField]
        private PlayButton2 adsButton;

        [SerializeField]
        private Picker.ExampleDatePicker datePicker;

        [SerializeField]
        private GameObject datePickerBGObject;

        /// <summary>
        /// 年長の結婚候補者情報
        /// </summary>
        private Dictionary<int[], double> olderNearestMatchingPartnerMap;

        /// <summary>
        /// 年下の結婚候補者情報
        /// </summary>
        private Dictionary<int[], double> youngerNearestMatchingPartnerMap;

        /// <summary>
        /// Initializes the view before the ad button is wired, so an early callback finds a ready
        /// view; the fade-in transition starts last.
        /// </summary>
        private void Awake()
        {
            // 基底Awake
            base.Awake();

            BaseController.CommonController.ShowBackground(CommonController.Background.Mariage);
            
            // 結婚状態ビューの初期化
            mariageView.Init();

            // The ad button runs the same matching and result flow as the confirm OK button, and
            // its show hook fades out the BGM.
            adsButton.callback = OnConfirmPopupViewOkButtonClick;

            adsButton.show = FadeoutBgm;

            BaseController.CommonController.TransitionIn();
        }

        /// <summary>
        /// BGMフェードアウト開始
        /// </summary>
        private void FadeoutBgm()
        {
            SoundController.Instance.StopBGM(true);
        }

        /// <summary>
        /// 入力開始
        /// </summary>
        private void Start()
        {
            StartCoroutine(checkInternetConnection((bool isConnected) =>
            {
                // In the editor the flow always goes on, even offline; on a device a failed
                // request opens the internet popup, and the mask is hidden once its animation
                // ends.
                if (!Application.isEditor && !isConnected)
                {
                    popupPanel.SetActive(true);
                    Invoke("HideMask", mariageView.SetInternetPopupView(true));
                }
                else
                {
                    StartCoroutine(StartCallback());
                }
            }));
        }

        /// <summary>
        /// マスクの非表示
        /// </summary>
        private void HideMask()
        {
            UIMaskManager.Instance.HideMask();
        }

        /// <summary>
        /// 結婚相談開始のためのコルーチン
        /// </summary>
        /// <returns></returns>
        private IEnumerator StartCallback()
        {
            // A half-second pause before the first popup opens.
            yield return new WaitForSeconds(0.5f);
            ShowFirstPopup();
        }
        
        #region 共通イベント

        /// <summary>
        /// タイトルボタンがクリックされた
        /// </summary>
        public void OnTitleButtonClick()
        {
            CommonController.TransitionOut(AppDefine.SceneEnum.MariageScene,
                AppDefine.SceneEnum.MainScene);
        }
        
        /// <summary>
        /// 入力ボタンがクリックされた
        /// </summary>
        public void OnNextTryButtonClick()
        {
            SoundController.Instance.PlaySE(SEEnum.SoundSE_6);
            CommonController.TransitionOut(AppDefine.SceneEnum.MariageScene,
                AppDefine.SceneEnum.InputScene);
        }
        
        /// <summary>
        /// ホームボタンがクリックされた
        /// </summary>
        public void OnHomeButtonClick()
        {
            SoundController.Instance.PlaySE(SEEnum.SoundSE_6);
            CommonController.TransitionOut(AppDefine.SceneEnum.MariageScene,
                AppDefine.SceneEnum.TitleScene);
        }
        
        /// <summary>
        /// 戻るボタンがクリックされた
        /// </summary>
        public void OnReturnButtonClick()
        {
            SoundController.Instance.PlaySE(SEEnum.SoundSE_13);
            CommonController.TransitionOut(AppDefine.SceneEnum.MariageScene,
                AppDefine.SceneEnum.TitleScene);
        }

        /// <summary>
        /// 入力ボタンがクリックされた
        /// </summary>
        public void OnInputButtonClick()
        {
            popupPanel.SetActive(true);
            mariageView.SetConfirmPopupView(true);
        }

        /// <summary>
        /// 閉じるボタンがクリックされた
        /// </summary>
        public void OnConfirmPopupViewCloseButtonClick()
        {
            SoundController.Instance.PlaySE(SEEnum.SoundSE_13);
            // Waits for the close animation, whose length SetConfirmPopupView returns, before
            // hiding the popups and the panel.
            Invoke("OnConfirmPopupViewCloseButtonClickCallback", mariageView.SetConfirmPopupView(false));
        }

        /// <summary>
        /// 閉じるボタンクリックしたときのコールバック
        /// </summary>
        private void OnConfirmPopupViewCloseButtonClickCallback()
        {
            mariageView.HideAllPopups();
            popupPanel.SetActive(false);
        }

        /// <summary>
        /// OKボタンがクリックされた
        /// </summary>
        public void OnConfirmPopupViewOkButtonClick()
        {
            // Shows the mask to block input while candidates are computed and the popup closes.
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            
            // 1. 結婚できるかを計算する
            // 2. それを元に相手の候補を抽出する
            var matchingPartnerLoveNum = ComputeMatchingPartnerLoveNum();
            // The love number comes from the view's current date; each candidate is an int array
            // read below as year, month, day.
            var nearestMatchingList = DBUtil.GetMatchingPartnerList(matchingPartnerLoveNum);

            // 各候補の入力された日付との日付の差を取る。
            var dt = new DateTime(mariageView.Year, mariageView.Month, mariageView.Day);
            // Candidates born before the entered date go to the older list and those born after go
            // to the younger list. A candidate with exactly the same date is in neither list.
            var olderList = nearestMatchingList.Where(x => DateTime.Compare(dt, new DateTime(x[0], x[1], x[2])) > 0).ToList();
            var youngerList = nearestMatchingList.Where(x => DateTime.Compare(dt, new DateTime(x[0], x[1], x[2])) < 0).ToList();
            
            // それに対してMap化
            var olderMap = olderList.ToDictionary(x => x, x => 
                (double)Mathf.Abs((int)(dt - new DateTime(x[0], x[1], x[2])).TotalDays));
            // The value is the absolute gap in whole days. For example, an entered date of
            // 2000-01-10 and a candidate of 2000-01-01 give 9.
            var youngerMap = youngerList.ToDictionary(x => x, x => 
                (double)Mathf.Abs((int)(dt - new DateTime(x[0], x[1], x[2])).TotalDays));
            
            // 日付が近い順にソートして先頭から300件のみにする。
            olderNearestMatchingPartnerMap = olderMap.OrderBy(x => x.Value).Take(300).ToDictionary(x => x.Key, x => x.Value);
            youngerNearestMatchingPartnerMap = youngerMap.OrderBy(x => x.Value).Take(300).ToDictionary(x => x.Key, x => x.Value);

            Invoke("OnConfirmPopupViewOkButtonClickCallback", mariageView.SetConfirmPopupView(false));
        }

        /// <summary>
        /// OKボタンクリックしたときのコールバック
        /// </summary>
        private void OnConfirmPopupViewOkButtonClickCallback()
        {
            mariageView.HideAllPopups();
            popupPanel.SetActive(false);
            // Switches to the result BGM volume and plays the marriage BGM once before the results
            // are filled in.
            SoundController.Instance.SetBGMVolume(SoundController.Instance.defaultResultBGMVolume);
            SoundController.Instance.PlayBGM(BGMEnum.MariageBGM, isLoop: false, isUnLoaded: false);
            
            // Passes the maps' keys as the older and younger candidate lists.
            mariageView.SetResult(ComputeMariageComment(), ComputeMariageRate(),
                olderNearestMatchingPartnerMap.Keys.ToList(), youngerNearestMatchingPartnerMap.Keys.ToList());
        }
        
        /// <summary>
        /// 入力ポップアップ表示
        /// </summary>
        private void ShowFirstPopup()
        {
            // Resets the panel scale to full before showing it, and seeds the picker with the
            // view's current date.
            popupPanel.transform.localScale = Vector3.one;
            popupPanel.SetActive(true);
            datePicker.Init(new DateTime(mariageView.Year, mariageView.Month, mariageView.Day));
            // Opens the date picker only after the first popup's open animation ends.
            Invoke("ShowFirstPopupCallback", mariageView.SetFirstPopupView(true));
        }

        /// <summary>
        /// ポップアップ表示完了したあと、実行されるのコールバック
        /// </summary>
        private void ShowFirstPopupCallback()
        {
            OnShowDatePicker();
        }

       
        /// <summary>
        /// OKボタンがクリックされた
        /// </summary>
        public void OnFirstPopupViewOkButtonClick()
        {
            SoundController.Instance.PlaySE(SEEnum.SoundSE_6);
            // Confirming the first popup closes it, then goes straight into the matching flow.
            Invoke("OnFirstPopupViewCloseButtonCallback", mariageView.SetFirstPopupView(false));
        }

        /// <summary>
        /// OKボタンクリックしたときのコールバック
        /// </summary>
        private void OnFirstPopupViewCloseButtonCallback()
        {
            popupPanel.SetActive(false);
            mariageView.HideAllPopups();
            // Runs the matching on the date now held by the view.
            OnConfirmPopupViewOkButtonClick();
        }

        /// <summary>
        /// 結婚度を計算する
        /// </summary>
        /// <returns></returns>
        private int ComputeMariageRate()
        {
            var loveNum = DBUtil.GetLoveNum(mariageView.Year, mariageView.Month, mariageView.Day);
            var marriageNum = DBUtil.GetMarriageNum(mariageView.Year, mariageView.Month, mariageView.Day);

            // Each Compute method reads the love and marriage numbers from DBUtil for the same
            // view date. Only the DBManager call at the end differs.
            return DBManager.GetMariageRate(loveNum, marriageNum);
        }
        
        /// <summary>
        /// 結婚度のコメントを計算する
        /// </summary>
        /// <returns></returns>
        private string ComputeMariageComment()
        {
            var loveNum = DBUtil.GetLoveNum(mariageView.Year, mariageView.Month, mariageView.Day);
            var marriageNum = DBUtil.GetMarriageNum(mariageView.Year, mariageView.Month, mariageView.Day);
            return DBManager.GetMariageComment(loveNum, marriageNum);
        }

        private int ComputeMatchingPartnerLoveNum()
        {
            var loveNum = DBUtil.GetLoveNum(mariageView.Year, mariageView.Month, mariageView.Day);
            var marriageNum = DBUtil.GetMarriageNum(mariageView.Year, mariageView.Month, mariageView.Day);
            return DBManager.GetMatchingPartnerLoveNum(loveNum, marriageNum);
        }
        
        /// <summary>
        /// 日付選択を表示する
        /// </summary>
        public void OnShowDatePicker()
        {
            datePickerBGObject.SetActive(true);
            // Sets initOver to true while the picker is open; cancel and OK both set it back to
            // false.
            datePicker.initOver = true;
            SoundController.Instance.PlaySE(SEEnum.SoundSE_17);
            // Hides the mask once the picker's show animation ends.
            Invoke("HideMask", mariageView.ShowDatePicker());
        }

        /// <summary>
        /// 日付選択キャンセル
        /// </summary>
        public void OnCancelDatePicker()
        {
            datePickerBGObject.SetActive(false);
            datePicker.initOver = false;
            SoundController.Instance.PlaySE(SEEnum.SoundSE_2);
            mariageView.HideDatePicker();
        }

        /// <summary>
        /// 日付選択OK
        /// </summary>
        public void OnValidDatePicker()
        {
            datePickerBGObject.SetActive(false);
            datePicker.initOver = false;
            SoundController.Instance.PlaySE(SEEnum.SoundSE_6);
            // Hands the picked date to the view before the picker is hidden.
            mariageView.OnDateEdit(datePicker.SelectedDate);
            mariageView.HideDatePicker();
        }
        
        /// <summary>
        /// インターネット接続チェック
        /// </summary>
        /// <returns></returns>
        IEnumerator checkInternetConnection(System.Action<bool> action) {
            // Treats any request error as offline and any success as online; the request is
            // disposed after the callback returns.
            WWW www = new WWW("http://google.com");
            yield return www;
            if (www.error != null) {
                action (false);
            } else {
                action (true);
            }
            www.Dispose();
        }
        
        /// <summary>
        /// インターネットOKボタン
        /// </summary>
        public void OnInternetPopupViewOkButtonClick()
        {
            // Blocks input with the mask while the popup closes and the retry check runs.
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SoundController.Instance.PlaySE(SEEnum.SoundSE_6);
            Invoke("OnInternetPopupViewCloseButtonCallback", mariageView.SetInternetPopupView(false));
        }
        
        /// <summary>
        /// OKボタンクリックしたときのコールバック
        /// </summary>
        private void OnInternetPopupViewCloseButtonCallback()
        {
            StartCoroutine(checkInternetConnection((bool isConnected) =>
            {
                if (!Application.isEditor && !isConnected)
                {
                    // A retry that fails again reopens the internet popup, and popupPanel stays
                    // active; a success starts the delayed first popup.
                    Invoke("HideMask", mariageView.SetInternetPopupView(true));
                }
                else
                {
                    StartCoroutine(StartCallback());
                }
            }));
        }

        #endregion
    }
}
