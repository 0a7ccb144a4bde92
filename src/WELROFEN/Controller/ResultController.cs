/*
 * Drives the result scene for two people's inputs, in one of two modes chosen by resultMode. In
 * Save mode Start reads the self and partner inputs and passes them to ComputeResult.
 * ComputeResult derives every score from birth-date numbers, blood type and sex type looked up in
 * DBManager, stores the outcome in the static _resultData and hands it to the view. In Continue
 * mode Start only shows the _resultData already set through CurrentResultData. Button handlers
 * play a sound and run a view animation, then use its returned duration as the Invoke or coroutine
 * delay before opening a popup, saving the result or leaving the scene. The shared popupPanel is
 * shown when a popup opens and hidden when it closes.
 */
namespace WELROFEN.Controller
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using WELROFEN.Define;
    using WELROFEN.Data;
    using WELROFEN.Util;
    using WELROFEN.View;

    public class ResultController : BaseController
    {
        /// <summary>
        /// Save computes a fresh result from the current inputs. Continue redisplays the existing
        /// _resultData without recomputing it.
        /// </summary>
        public enum ResultMode
        {
            Save,
            Continue
        }

        [SerializeField]
        private ResultView resultView = null;
        [SerializeField]
        private AdvicePopup advicePopup = null;

        /// <summary>
        /// In Save mode Start wires this button: its callback saves the result and moves to the
        /// register scene, and its show hook fades out the BGM.
        /// </summary>
        [SerializeField]
        private PlayButton adsButton = null;

        [SerializeField]
        private GameObject resultInfoPopup = null;

        private Coroutine coroutine = null;

        /// <summary>
        /// Static, so the result outlives this controller and can be set before the scene loads
        /// through CurrentResultData. Continue mode reads it as it is, so it must be non-null by
        /// then.
        /// </summary>
        private static ResultData _resultData = null;
        public static ResultData CurrentResultData {
            set { _resultData = value; }
            get { return _resultData; }
        }

        private bool fileSaved = false;
        /// <summary>
        /// Kept from Start in Save mode; the self and partner inputs are split out of it for
        /// ComputeResult.
        /// </summary>
        private InputDataValue inputDataValue = null;

        private void Start()
        {
            // Single touch only, so two buttons cannot register from two fingers at once.
            Input.multiTouchEnabled = false;
            if (resultMode == ResultMode.Save)
            {
                resultView.PrepareAds();
                SingletonMonoBehaviour<SoundController>.Instance.SetBGMVolume(SingletonMonoBehaviour<SoundController>.Instance.defaultResultBGMVolume);
                SingletonMonoBehaviour<SoundController>.Instance.PlayBGM(BGMEnum.ResultBGM, false, false);
                adsButton.callback = this.OnConfirmPopupViewOkButtonClick;
                adsButton.show = FadeoutBgm;
                resultView.SetSaveView();
                inputDataValue = InputDataValue.GetValue();
                // ComputeResult must run before SetGenderUI below, because in this mode it is what
                // assigns _resultData.
                ComputeResult(InputDataValue.GetSelfValue(inputDataValue), InputDataValue.GetPartnerValue(inputDataValue));
            }
            else if (resultMode == ResultMode.Continue)
            {
                resultView.SetUI(_resultData);
                advicePopup.SetUI(_resultData.loveHelp);
                resultView.SetContinueView();
                // Only this branch hides the UI mask here.
                SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
            }
            // Runs in both modes, so _resultData must already be set. In Save mode ComputeResult
            // sets it; in Continue mode it must be set through CurrentResultData beforehand.
            resultView.SetGenderUI(_resultData);
            CommonController.ShowBackground(CommonController.Background.Result);
            CommonController.TransitionIn();
        }
        
        private void FadeoutBgm()
        {
            SingletonMonoBehaviour<SoundController>.Instance.StopBGM(true);
        }

        private void OnDisable()
        {
            if(this.coroutine != null)
            {
                this.StopCoroutine(this.coroutine);
                this.coroutine = null;
            }
        }

        public void OnSaveButtonClick()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_6);
            // PlaySaveStartAnimation returns a delay in seconds, so the confirm popup opens after
            // the animation. Invoke finds ShowConfirmPopup by name, so the string must match it
            // exactly.
            Invoke("ShowConfirmPopup", this.resultView.PlaySaveStartAnimation());
        }

        private void SaveButtonAction()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_12);
            this.popupPanel.SetActive(true);
            this.resultView.SetConfirmPopupView(true);
        }

		/// <summary>
		/// Reports connectivity by requesting a fixed web page. yield return suspends until the
		/// request finishes. Any request error, of any kind, makes the callback receive false;
		/// otherwise it receives true.
		/// </summary>
		private IEnumerator checkInternetConnection(System.Action<bool> action)
		{
			WWW www = new WWW("http://google.com");
            yield return www;
			if (www.error != null) {
				action (false);
			} else {
				action (true);
			}
			www.Dispose();
		}

		private void ShowConfirmPopup()
        {
			this.popupPanel.transform.localScale = Vector3.one;
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_12);
			this.popupPanel.SetActive (true);
			// popupPanel appears at once, but which popup fills it is chosen only when the
			// connectivity check finishes.
			StartCoroutine(checkInternetConnection((isConnected) =>
				{
					// In the editor the info popup always opens, even offline. On a device a
					// failed check shows the internet popup instead.
					if (!Application.isEditor && !isConnected) {
						this.resultView.SetInternetPopupView (true);
					} else {
						this.resultView.SetInfoPopupView (true);
					}
				}));
        }

        /// <summary>
        /// Serves both the confirm popup's OK button and, in Save mode, adsButton's callback. It
        /// adds _resultData to ResultDataManager and leaves for the register scene, and the mask
        /// blocks further taps during the transition.
        /// </summary>
        public void OnConfirmPopupViewOkButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            ResultDataManager.AddResultData(_resultData);
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_6);
            CommonController.TransitionOut(AppDefine.SceneEnum.ResultScene, AppDefine.SceneEnum.RegisterScene);
        }

        public void OnConfirmPopupViewCloseButtonClick()
        {
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_13);
            // This handler hides popupPanel immediately rather than after a close animation.
            this.popupPanel.SetActive(false);
            this.resultView.SetConfirmPopupView(false);
        }

        public void OnAdvicePopupViewButtonClick()
        {
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_12);
            this.popupPanel.SetActive(true);
            this.resultView.SetAdvicePopupView(true);
        }

        public void OnAdvicePopupViewOkButtonClick()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_13);
            // SetAdvicePopupView(false) starts the close animation and returns its delay.
            // popupPanel is hidden only afterwards, so the animation stays visible.
            Invoke("OnAdvicePopupViewCloseButtonCallback", this.resultView.SetAdvicePopupView(false));
        }

        private void OnAdvicePopupViewCloseButtonCallback()
        {
            this.popupPanel.SetActive(false);
        }

        public void OnInternetPopupViewOkButtonClick()
        {
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_6);
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_13);
            // Same pattern as the advice popup: popupPanel is hidden after the close animation's
            // returned delay.
            Invoke("OnInternetPopupViewCloseButtonCallback", this.resultView.SetInternetPopupView(false));
        }

        private void OnInternetPopupViewCloseButtonCallback()
        {
            this.popupPanel.SetActive(false);
        }

        public void OnNextTryButtonClick()
        {
			SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_6);
            CommonController.TransitionOut(AppDefine.SceneEnum.ResultScene, AppDefine.SceneEnum.InputScene);
        }

        /// <summary>
        /// Reached through Invoke by name from the Twitter, Insta and Line buttons, so renaming it
        /// breaks those strings.
        /// </summary>
        private void OnSnsButtonClick()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_12);
            this.popupPanel.SetActive(true);
            this.resultView.SetSnsPopupView(true);
        }

        public void OnSnsPopupViewCloseButtonClick()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_13);
            Invoke("OnSnsPopupViewCloseButtonCallback", this.resultView.SetSnsPopupView(false));
        }

        private void OnSnsPopupViewCloseButtonCallback()
        {
            this.popupPanel.SetActive(false);
        }

        public void OnTwitterButtonClick()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            // Each of the three share buttons opens the same SNS popup, each after its own button
            // animation.
            Invoke("OnSnsButtonClick", this.resultView.PlayTwitterButtonAnimation());
        }

        public void OnInstaButtonClick()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            Invoke("OnSnsButtonClick", this.resultView.PlayInstaButtonAnimation());
        }

        public void OnLineButtonClick()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            Invoke("OnSnsButtonClick", this.resultView.PlayLineButtonAnimation());
        }

        public void OnListButtonClick()
        {
			// The mask goes up before the transition so no other button can fire while the scene
			// changes; the same holds for the next-try and home buttons.
			SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            CommonController.TransitionOut(AppDefine.SceneEnum.ResultScene, AppDefine.SceneEnum.ListScene);
        }

        public void OnHomeButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            CommonController.TransitionOut(AppDefine.SceneEnum.ResultScene, AppDefine.SceneEnum.TitleScene);
        }

        /// <summary>
        /// Builds the ResultData from eight separately computed values. Each Compute method
        /// recomputes the two birth-date numbers itself, so a change to DBUtil.GetLoveNum affects
        /// every score.
        /// </summary>
        private void ComputeResult(InputData selfData, InputData partnerData)
        {
            ResultData newData = new ResultData(
                selfData, partnerData,
                ComputeLoveRate(selfData, partnerData),
                ComputeLoveComment(selfData, partnerData),
                ComputeEnthusiasm(selfData, partnerData),
                ComputeLeadingPower(selfData, partnerData),
                ComputeTakeControlOfSex(selfData, partnerData),
                ComputeMaturity(selfData, partnerData),
                ComputeTroubleWind(selfData, partnerData),
                ComputeLoveHelp(selfData, partnerData));
            // The check runs before this result is saved, so it is true only when no result exists
            // yet. TitleController.Start passes the flag to its view and then clears it.
            if(!ResultDataManager.IsResultDatasExist())
            {
                showTitleSceneButtonAnimation = true;
            }
            Debug.Log("love rate : " + newData.loveRate + System.Environment.NewLine +
                "love comment : " + newData.loveComment + System.Environment.NewLine +
                "enthusiasm : " + newData.enthusiasm + System.Environment.NewLine +
                "leadingPower : " + newData.leadingPower + System.Environment.NewLine +
                "takeControlOfSex : " + newData.takeControlOfSex + System.Environment.NewLine +
                "maturity : " + newData.maturity + System.Environment.NewLine +
                " : " + newData.troubleWind + System.Environment.NewLine +
                "loveHelp : " + newData.loveHelp + System.Environment.NewLine);
            // Published before the view is set up, so later handlers and a Continue visit see this
            // result.
            ResultController._resultData = newData;
            advicePopup.SetUI(newData.loveHelp);
            // SetUX runs as a coroutine on this controller, so it stops if this object is
            // deactivated or destroyed.
            this.StartCoroutine(this.resultView.SetUX(newData, extraPoint));
        }

        /// <summary>
        /// Looks up a base rate for the pair of birth-date numbers, scales it by a blood-type
        /// factor, rounds up and adds the kabblah value. For example, a base of 75 with a factor of
        /// 1.5 gives 112.5, which rounds up to 113; a kabblah of 4 makes 117. The Clamp call
        /// returns the sum when it is positive and 0 otherwise, so a total of -5 becomes 0.
        /// </summary>
        private int ComputeLoveRate(InputData selfData, InputData partnerData)
        {
            int loveNum1 = DBUtil.GetLoveNum(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int loveNum2 = DBUtil.GetLoveNum(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            int loveRate = DBManager.GetLoveRate(loveNum1, loveNum2);
            Debug.Log("loveNum1 " + loveNum1 + "   loveNum2 " + loveNum2 + "    loveRate " + loveRate);

            float bloodLoveRate = DBManager.GetBloodLoveRate(selfData.BloodType, partnerData.BloodType);
            Debug.Log("bloodLoveRate " + bloodLoveRate);

            int kabblah1 = DBUtil.GetKabblah(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int kabblah2 = DBUtil.GetKabblah(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            int kabblah = DBManager.GetKabblah(kabblah1, kabblah2);
            Debug.Log("kabblah1 " + kabblah1 + "   kabblah2 " + kabblah2 + "    kabblah " + kabblah);
            Debug.Log("Mathf.CeilToInt(loveRate * bloodLoveRate) " + Mathf.CeilToInt(loveRate * bloodLoveRate));
            return Mathf.Clamp(0, Mathf.CeilToInt(loveRate * bloodLoveRate) + kabblah, int.MaxValue);
        }

        /// <summary>
        /// This and ComputeMaturity, ComputeTroubleWind and ComputeLoveHelp are plain lookups on
        /// the same pair of birth-date numbers, with no blood or sex factor.
        /// </summary>
        private string ComputeLoveComment(InputData selfData, InputData partnerData)
        {
            int loveNum1 = DBUtil.GetLoveNum(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int loveNum2 = DBUtil.GetLoveNum(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            return DBManager.GetLoveComment(loveNum1, loveNum2);
        }

        /// <summary>
        /// Multiplies the base value by the blood-type and sex-type factors and rounds up: 50 × 1.5
        /// × 0.5 = 37.5 gives 38. A factor of 0 makes the result 0.
        /// </summary>
        private int ComputeEnthusiasm(InputData selfData, InputData partnerData)
        {
            int loveNum1 = DBUtil.GetLoveNum(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int loveNum2 = DBUtil.GetLoveNum(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            int enthusiasm = DBManager.GetEnthusiasm(loveNum1, loveNum2);

            float bloodEnthusiasm = DBManager.GetBloodEnthusiasm(selfData.BloodType, partnerData.BloodType);
            float sexEnthusiasm = DBManager.GetSexEnthusiasm(selfData.SexType, partnerData.SexType);
            return Mathf.CeilToInt(enthusiasm * bloodEnthusiasm * sexEnthusiasm);
        }

        private int ComputeLeadingPower(InputData selfData, InputData partnerData)
        {
            int loveNum1 = DBUtil.GetLoveNum(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int loveNum2 = DBUtil.GetLoveNum(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            // Here the base value is a float, unlike the int base in ComputeEnthusiasm; it is
            // combined with its blood and sex factors in the same way.
            float leadingPower = DBManager.GetLeadingPower(loveNum1, loveNum2);

            float bloodLeadingPower = DBManager.GetBloodLeadingPower(selfData.BloodType, partnerData.BloodType);
            float sexLeadingPower = DBManager.GetSexLeadingPower(selfData.SexType, partnerData.SexType);
            return Mathf.CeilToInt(leadingPower * bloodLeadingPower * sexLeadingPower);
        }

        /// <summary>
        /// Scaled by its own blood and sex factors, GetBloodTakeControlOfSex and
        /// GetSexTakeControlOfSex, then rounded up.
        /// </summary>
        private int ComputeTakeControlOfSex(InputData selfData, InputData partnerData)
        {
            int loveNum1 = DBUtil.GetLoveNum(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int loveNum2 = DBUtil.GetLoveNum(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            float takeControlOfSex = DBManager.GetTakeControlOfSex(loveNum1, loveNum2);

            float bloodTakeControlOfSex = DBManager.GetBloodTakeControlOfSex(selfData.BloodType, partnerData.BloodType);
            float sexTakeControlOfSex = DBManager.GetSexTakeControlOfSex(selfData.SexType, partnerData.SexType);
            // For example, 40 × 1.25 × 0.5 = 25 exactly, which stays 25 after rounding up.
            return Mathf.CeilToInt(takeControlOfSex * bloodTakeControlOfSex * sexTakeControlOfSex);
        }

        private string ComputeMaturity(InputData selfData, InputData partnerData)
        {
            int loveNum1 = DBUtil.GetLoveNum(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int loveNum2 = DBUtil.GetLoveNum(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            return DBManager.GetMaturity(loveNum1, loveNum2);
        }

        private string ComputeTroubleWind(InputData selfData, InputData partnerData)
        {
            int loveNum1 = DBUtil.GetLoveNum(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int loveNum2 = DBUtil.GetLoveNum(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            return DBManager.GetTroubleWind(loveNum1, loveNum2);
        }

        private string ComputeLoveHelp(InputData selfData, InputData partnerData)
        {
            int loveNum1 = DBUtil.GetLoveNum(selfData.BirthDatetime.Year, selfData.BirthDatetime.Month, selfData.BirthDatetime.Day);
            int loveNum2 = DBUtil.GetLoveNum(partnerData.BirthDatetime.Year, partnerData.BirthDatetime.Month, partnerData.BirthDatetime.Day);
            return DBManager.GetLoveHelp(loveNum1, loveNum2);
        }

        public void OnPopupTwitterButtonClick()
        {
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            // The page opens from a coroutine after the popup button's animation delay. If this
            // object is deactivated or destroyed first, the coroutine stops and nothing opens.
            StartCoroutine(GoToTwitter(this.resultView.PlayPopupTwitterButtonAnimation()));
        }
		
        IEnumerator GoToTwitter(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            Application.OpenURL("https://twitter.com/login?lang=ja");
        }

        public void OnPopupInstaButtonClick()
        {
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            StartCoroutine(GoToInsta(this.resultView.PlayPopupInstaButtonAnimation()));
        }
		
        IEnumerator GoToInsta(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            Application.OpenURL("https://ja-jp.facebook.com/");
        }

        public void OnPopupLineButtonClick()
        {
			SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            StartCoroutine(GoToLine(this.resultView.PlayPopupLineButtonAnimation()));
        }
		
        public IEnumerator GoToLine(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            Application.OpenURL("https://line.me/ja/");
        }

        public void ShowResultPopup()
        {
            // Toggles resultInfoPopup directly, without popupPanel, sound or animation.
            this.resultInfoPopup.SetActive(true);
        }

        public void HideResultPopup()
        {
            this.resultInfoPopup.SetActive(false);
        }
    }
}
