/*
 * Shows the result screen. SetGenderUI picks the heart, balloon and bar sprites from the two
 * people's sexes. SetUI fills every field at once, while the SetUX coroutine reveals the same
 * fields one by one with sounds and effects, then calls ReturnAds and hides the input mask. The
 * popup methods share one Animation and return a clip length that callers can wait on. PrepareAds
 * and ReturnAds move the confirm popup and its containers aside for an ad and back again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using WELROFEN.Data;
using WELROFEN.Util;

namespace WELROFEN.View
{
    public class ResultView : MonoBehaviour
    {
        [SerializeField]
        private GameObject resultListGroup;
        [SerializeField]
        private GameObject homeGroup;
        [SerializeField]
        private GameObject saveGroup;
        [SerializeField]
        private GameObject nextGroup;
        [SerializeField]
        private GameObject snsGroup;

        /// <summary>
        /// The popup methods and ReturnAds move this popup's parent, and its grandparent holds the
        /// backdrop Image that PrepareAds turns off.
        /// </summary>
        [SerializeField]
        private GameObject confirmPopupView;
        [SerializeField]
        private Button confirmPopupOkButton;
        [SerializeField]
        private Button confirmPopupOkAdButton;
        [SerializeField]
        private GameObject advicePopupView;
        [SerializeField]
        private GameObject snsPopupView;
        [SerializeField]
        private GameObject internetPopupView;

        /// <summary>
        /// These texts are set straight away by SetUI, or step by step by SetUX.
        /// </summary>
        [SerializeField]
        private Text loveRateText;
        [SerializeField]
        private Text commentText;
        [SerializeField]
        private Text speedText;
        [SerializeField]
        private Text forecastText;

        [SerializeField]
        private ResultStatusBarView enthusiasmBarView;
        [SerializeField]
        private ResultStatusBarView leaderBarView;
        [SerializeField]
        private ResultStatusBarView bedBarView;

        [SerializeField]
        private Animation saveButtonAnimation;
        [SerializeField]
        private Animation twitterButtonAnimation;
        [SerializeField]
        private Animation instaButtonAnimation;
        [SerializeField]
        private Animation lineButtonAnimation;

        [SerializeField]
        private Animation twitterPopupButtonAnimation;
        [SerializeField]
        private Animation instaPopupButtonAnimation;
        [SerializeField]
        private Animation linePopupButtonAnimation;

        [SerializeField]
        private GameObject percentEffect;

        [SerializeField]
        private GameObject heartEffect;

        /// <summary>
        /// The wait times below are the seconds SetUX spends between its steps; barProgressTime and
        /// scaleProgressTime are passed to the bar views and also set how long each bar sound
        /// plays.
        /// </summary>
        [Header("UX Settings")]
        [SerializeField]
        private float waitTimeBeforePercentEffect;

        [SerializeField]
        private float percentEffectDurationTime;

        [SerializeField]
        private float barProgressTime;

        [SerializeField]
        private float scaleProgressTime;

        [SerializeField]
        private float waitTimeBeforeFirstHeartEffect;

        [SerializeField]
        private float waitTimeBeforeSecondHeartEffect;

        [SerializeField]
        private float waitTimeBeforeThirdHeartEffect;

        [SerializeField]
        private float waitTimeBeforeComment;

        [SerializeField]
        private float waitTimeBeforeEnthusiasm;

        [SerializeField]
        private float waitTimeBeforeLeader;

        [SerializeField]
        private float waitTimeBeforeBed;

        [SerializeField]
        private float waitTimeBeforeMaturity;

        [SerializeField]
        private float waitTimeBeforeTroubleWind;
        
        [SerializeField]
        private Animation popupAnimation;

        [SerializeField]
        private Image leftHeart;
        [SerializeField]
        private Image rightHeart;
        [SerializeField]
        private Image enthusiasmLeftHeart;
        [SerializeField]
        private Image enthusiasmRightHeart;
        [SerializeField]
        private Image leaderLeftHeart;
        [SerializeField]
        private Image leaderRightHeart;
        [SerializeField]
        private Image bedLeftHeart;
        [SerializeField]
        private Image bedRightHeart;

        [SerializeField]
        private Image enthusiasmBackBar;
        [SerializeField]
        private Image enthusiasmForeBar;
        [SerializeField]
        private Image leaderBackBar;
        [SerializeField]
        private Image leaderForeBar;
        [SerializeField]
        private Image bedBackBar;
        [SerializeField]
        private Image bedForeBar;

        /// <summary>
        /// SetGenderUI indexes all three arrays the same way: 0 for a male, 2 for a female, 1 for
        /// the partner of a male who is not female, and 3 for the partner of a female who is not
        /// male, so each array needs four entries.
        /// </summary>
        [SerializeField]
        private Sprite[] hearts;
        [SerializeField]
        private Sprite[] balloon;
        [SerializeField]
        private Sprite[] barColor;

        /// <summary>
        /// Readies the confirm popup for an ad. The grandparent container is turned on with its
        /// Image off, the popup is moved to x 1000, and the popup is shown with the ad OK button.
        /// ReturnAds undoes each of these steps.
        /// </summary>
        public void PrepareAds()
        {
            confirmPopupView.transform.parent.parent.transform.GetComponent<Image>().enabled = false;

            confirmPopupView.transform.parent.parent.transform.gameObject.SetActive(true);

            confirmPopupView.transform.localPosition = new Vector3(1000, 0);

            confirmPopupView.gameObject.SetActive(true);

            confirmPopupOkAdButton.gameObject.SetActive(true);


        }

        /// <summary>
        /// Hides the ad button and the popup, puts the popup and its parent back at the origin,
        /// turns the container off and turns its Image back on. SetUX calls this when the reveal
        /// ends.
        /// </summary>
        public void ReturnAds()
        {

            confirmPopupOkAdButton.gameObject.SetActive(false);
            confirmPopupView.gameObject.SetActive(false);

            confirmPopupView.transform.localPosition = new Vector3(0, 0);

            confirmPopupView.transform.parent.parent.transform.gameObject.SetActive(false);

            confirmPopupView.transform.parent.localPosition = new Vector3(0, 0);

            confirmPopupView.transform.parent.parent.transform.GetComponent<Image>().enabled = true;


        }

        /// <summary>
        /// The self person decides the left sprites and the back bars; the partner decides the
        /// right sprites and the fore bars. For example, a female self with a female partner uses
        /// index 2 on the left and 3 on the right. If the self is neither Male nor Female, no
        /// sprite changes.
        /// </summary>
        public void SetGenderUI(ResultData resultData)
        {
            if (resultData.selfInputData.SexType == DataDefine.SexType.Male)
            {
                leftHeart.sprite = hearts[0];
                enthusiasmLeftHeart.sprite = balloon[0];
                leaderLeftHeart.sprite = balloon[0];
                bedLeftHeart.sprite = balloon[0];
                enthusiasmBackBar.sprite = barColor[0];
                leaderBackBar.sprite = barColor[0];
                bedBackBar.sprite = barColor[0];

                if (resultData.partnerInputData.SexType == DataDefine.SexType.Female)
                {
                    rightHeart.sprite = hearts[2];
                    enthusiasmRightHeart.sprite = balloon[2];
                    leaderRightHeart.sprite = balloon[2];
                    bedRightHeart.sprite = balloon[2];
                    enthusiasmForeBar.sprite = barColor[2];
                    leaderForeBar.sprite = barColor[2];
                    bedForeBar.sprite = barColor[2];

                }
                else
                {
                    rightHeart.sprite = hearts[1];
                    enthusiasmRightHeart.sprite = balloon[1];
                    leaderRightHeart.sprite = balloon[1];
                    bedRightHeart.sprite = balloon[1];
                    enthusiasmForeBar.sprite = barColor[1];
                    leaderForeBar.sprite = barColor[1];
                    bedForeBar.sprite = barColor[1];
                }

            }
            else if (resultData.selfInputData.SexType == DataDefine.SexType.Female)
            {
                leftHeart.sprite = hearts[2];
                enthusiasmLeftHeart.sprite = balloon[2];
                leaderLeftHeart.sprite = balloon[2];
                bedLeftHeart.sprite = balloon[2];
                enthusiasmBackBar.sprite = barColor[2];
                leaderBackBar.sprite = barColor[2];
                bedBackBar.sprite = barColor[2];

                if (resultData.partnerInputData.SexType == DataDefine.SexType.Male)
                {
                    rightHeart.sprite = hearts[0];
                    enthusiasmRightHeart.sprite = balloon[0];
                    leaderRightHeart.sprite = balloon[0];
                    bedRightHeart.sprite = balloon[0];
                    enthusiasmForeBar.sprite = barColor[0];
                    leaderForeBar.sprite = barColor[0];
                    bedForeBar.sprite = barColor[0];
                }
                else
                {
                    rightHeart.sprite = hearts[3];
                    enthusiasmRightHeart.sprite = balloon[3];
                    leaderRightHeart.sprite = balloon[3];
                    bedRightHeart.sprite = balloon[3];
                    enthusiasmForeBar.sprite = barColor[3];
                    leaderForeBar.sprite = barColor[3];
                    bedForeBar.sprite = barColor[3];
                }

            }
        }

        /// <summary>
        /// The save view shows only the home and save groups; SetContinueView shows every group
        /// except the save group.
        /// </summary>
        public void SetSaveView()
        {
            resultListGroup.SetActive(false);
            homeGroup.SetActive(true);
            saveGroup.SetActive(true);
            nextGroup.SetActive(false);
            snsGroup.SetActive(false);
        }

        public void SetContinueView()
        {
            resultListGroup.SetActive(true);
            homeGroup.SetActive(true);
            saveGroup.SetActive(false);
            nextGroup.SetActive(true);
            snsGroup.SetActive(true);
        }

        /// <summary>
        /// An OK button shows only when enable is true: the plain button in the editor, the ad
        /// button on a device.
        /// </summary>
        public void SetConfirmPopupView(bool enable)
        {
            confirmPopupOkAdButton.gameObject.SetActive(false);
            confirmPopupView.SetActive(enable);
            confirmPopupOkButton.gameObject.SetActive(enable && Application.isEditor);
            confirmPopupOkAdButton.gameObject.SetActive(enable && !Application.isEditor);
        }

        /// <summary>
        /// Showing hides every popup first, so only the advice popup is left. Hiding only plays the
        /// hide clip and leaves the popup object active. Both branches return the length of
        /// popupAnimation.clip, the Animation's default clip, not the clip played by name.
        /// </summary>
        public float SetAdvicePopupView(bool enable)
        {
            if (enable)
            {
                HideAllPopups();
                // Puts the shared container back at the origin before the show clip plays.
                advicePopupView.transform.parent.localPosition = new Vector3(0, 0);
                this.popupAnimation.Play("ShowNormalPopup");
                advicePopupView.SetActive(enable);
                return popupAnimation.clip.length;
            }
            else
            {
                this.popupAnimation.Play("HideNormalPopup");
                return popupAnimation.clip.length;
            }
        }

        /// <summary>
        /// Works like the advice popup, except that the container's position is left as it is.
        /// </summary>
        public float SetInternetPopupView(bool enable)
        {
            if (enable)
            {
                HideAllPopups();
                this.popupAnimation.Play("ShowNormalPopup");
                internetPopupView.SetActive(enable);
                return popupAnimation.clip.length;
            }
            else
            {
                this.popupAnimation.Play("HideNormalPopup");
                return popupAnimation.clip.length;
            }
        }

        /// <summary>
        /// Hides all popups and plays the show clip whatever enable is, then SetConfirmPopupView
        /// shows or hides only the confirm popup and its buttons.
        /// </summary>
        public void SetInfoPopupView(bool enable)
        {
            HideAllPopups();
            this.popupAnimation.Play("ShowNormalPopup");
            SetConfirmPopupView(enable);

        }

        private void HideAllPopups()
        {
            confirmPopupView.SetActive(false);
            advicePopupView.SetActive(false);
            snsPopupView.SetActive(false);
            internetPopupView.SetActive(false);
        }

        /// <summary>
        /// Works like the advice popup: it shows only the share popup with its container at the
        /// origin, or it plays the hide clip.
        /// </summary>
        public float SetSnsPopupView(bool enable)
        {
            if (enable)
            {
                HideAllPopups();
                snsPopupView.transform.parent.localPosition = new Vector3(0, 0);
                this.popupAnimation.Play("ShowNormalPopup");
                snsPopupView.SetActive(enable);

                return popupAnimation.clip.length;
            }
            else
            {
                this.popupAnimation.Play("HideNormalPopup");
                return popupAnimation.clip.length;
            }

        }

        /// <summary>
        /// Fills every field at once, with no timing. Each bar gets a value and its remainder to
        /// 100, so an enthusiasm of 70 gives 70 and 30.
        /// </summary>
        public void SetUI(ResultData resultData)
        {
            loveRateText.text = resultData.loveRate.ToString();
            commentText.text = GetComment(resultData.loveComment);
            enthusiasmBarView.SetUI(resultData.enthusiasm, 100 - resultData.enthusiasm);
            leaderBarView.SetUI(resultData.leadingPower, 100 - resultData.leadingPower);
            bedBarView.SetUI(resultData.takeControlOfSex, 100 - resultData.takeControlOfSex);
            speedText.text = resultData.maturity;
            forecastText.text = resultData.troubleWind;
        }

        /// <summary>
        /// Reveals the result over time and must be run with StartCoroutine. extraPoint adds 0 to 3
        /// hearts, and any value above 3 acts as 3. Each heart adds one to resultData.loveRate, so
        /// the data itself changes. A loveRate of 80 with extraPoint 2 shows 80, then 81, then 82,
        /// and leaves 82 in resultData.
        /// </summary>
        public IEnumerator SetUX(ResultData resultData, int extraPoint)
        {
            yield return new WaitForSeconds(waitTimeBeforePercentEffect);
            percentEffect.SetActive(true);
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_8, false, false);
            yield return new WaitForSeconds(percentEffectDurationTime);
            percentEffect.SetActive(false);
            // The rate text is set only after the percent effect has ended.
            loveRateText.text = resultData.loveRate.ToString();

            if (extraPoint >= 1)
            {
                yield return new WaitForSeconds(waitTimeBeforeFirstHeartEffect);
                SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_9, false, false);
                heartEffect.SetActive(true);
                loveRateText.text = ++resultData.loveRate + "";
            }

            if (extraPoint >= 2)
            {
                yield return new WaitForSeconds(waitTimeBeforeSecondHeartEffect);
                SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_9, false, false);
                // Turning the effect off and on again starts it anew for this heart.
                heartEffect.SetActive(false);
                heartEffect.SetActive(true);
                loveRateText.text = ++resultData.loveRate + "";
            }

            if (extraPoint >= 3)
            {
                yield return new WaitForSeconds(waitTimeBeforeThirdHeartEffect);
                SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_9, false, false);
                heartEffect.SetActive(false);
                heartEffect.SetActive(true);
                loveRateText.text = ++resultData.loveRate + "";
            }

            yield return new WaitForSeconds(waitTimeBeforeComment);
            heartEffect.SetActive(false);
            commentText.text = GetComment(resultData.loveComment);

            yield return new WaitForSeconds(waitTimeBeforeEnthusiasm);
            AudioSE se1 = SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_11, false, false);
            // The bar runs as its own coroutine, so this coroutine goes straight on to the next
            // wait; bars can overlap when that wait is shorter than the bar time.
            StartCoroutine(enthusiasmBarView.SetUX(resultData.enthusiasm, 100 - resultData.enthusiasm, barProgressTime, scaleProgressTime));
            // The bar sound is stopped after the longer of the bar and scale times; for example,
            // 1.0 and 0.5 stop it after 1.0 seconds.
            StartCoroutine(StopSE(Mathf.Max(barProgressTime, scaleProgressTime), se1));

            yield return new WaitForSeconds(waitTimeBeforeLeader);
            AudioSE se2 = SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_11, false, false);
            StartCoroutine(leaderBarView.SetUX(resultData.leadingPower, 100 - resultData.leadingPower, barProgressTime, scaleProgressTime));
            StartCoroutine(StopSE(Mathf.Max(barProgressTime, scaleProgressTime), se2));

            yield return new WaitForSeconds(waitTimeBeforeBed);
            AudioSE se3 = SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_11, false, false);
            StartCoroutine(bedBarView.SetUX(resultData.takeControlOfSex, 100 - resultData.takeControlOfSex, barProgressTime, scaleProgressTime));
            StartCoroutine(StopSE(Mathf.Max(barProgressTime, scaleProgressTime), se3));

            yield return new WaitForSeconds(waitTimeBeforeMaturity);
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_10, false, false);
            speedText.text = resultData.maturity;
            yield return new WaitForSeconds(waitTimeBeforeTroubleWind);
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_10, false, false);
            forecastText.text = resultData.troubleWind;
            // Last step: the ad layout is undone and the mask is hidden, which lets input through
            // again.
            ReturnAds();
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        /// <summary>
        /// Stops a sound after time seconds. A null AudioSE, which PlaySE returns for NoSound or a
        /// missing clip, is skipped.
        /// </summary>
        private IEnumerator StopSE(float time, AudioSE se)
        {
            yield return new WaitForSeconds(time);
            if (se != null)
            {
                se.Stop();
            }
        }

        /// <summary>
        /// Lays out a space-separated comment on three lines. For example, "a b c d e" becomes a,
        /// then tab b tab c, then two tabs d tab e. It needs at least four parts or the indexing
        /// throws. Parts after the fifth are dropped, and doubled spaces make empty parts.
        /// </summary>
        private string GetComment(string loveComment)
        {
            var array = loveComment.Split(' ');
            string result = array[0] + System.Environment.NewLine;
            result += "\t" + array[1] + "\t" + array[2] + System.Environment.NewLine;
            result += "\t\t" + array[3];

            if (array.Length > 4)
            {
                result += "\t" + array[4];
            }

            return result;
        }

        /// <summary>
        /// Each button animation method plays its named clip and returns the length of that
        /// Animation's default clip, which callers can wait on before they act.
        /// </summary>
        public float PlayTwitterButtonAnimation()
        {
            twitterButtonAnimation.Play("SnsButtonAnimation");
            return twitterButtonAnimation.clip.length;
        }

        public float PlayInstaButtonAnimation()
        {
            instaButtonAnimation.Play("SnsButtonAnimation");
            return instaButtonAnimation.clip.length;
        }

        public float PlayLineButtonAnimation()
        {
            lineButtonAnimation.Play("SnsButtonAnimation");
            return lineButtonAnimation.clip.length;
        }

        public float PlayPopupTwitterButtonAnimation()
        {
            twitterPopupButtonAnimation.Play("SnsButtonAnimation");
            return twitterPopupButtonAnimation.clip.length;
        }

        public float PlayPopupInstaButtonAnimation()
        {
            instaPopupButtonAnimation.Play("SnsButtonAnimation");
            return instaPopupButtonAnimation.clip.length;
        }

        public float PlayPopupLineButtonAnimation()
        {
            linePopupButtonAnimation.Play("SnsButtonAnimation");
            return linePopupButtonAnimation.clip.length;
        }

        public float PlaySaveStartAnimation()
        {
            saveButtonAnimation.Play("NormalButtonAnimation");
            return saveButtonAnimation.clip.length;
        }
    }
}
