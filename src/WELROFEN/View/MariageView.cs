/*
 * Drives a screen where the user picks a date and then sees a rate, a comment and a list of date
 * pairs. SetGroup and Init switch between the input and list groups and reset the picked date from
 * the newest stored result's birth date, or a fixed fallback. OnDateEdit writes a chosen date into
 * Year, Month, Day and both sets of labels. SetResult fills the comment, rate and pair rows and
 * starts ShowList, which reveals the list with staggered timing and then hides the input group.
 * Popup and date-picker methods return a clip length for callers to wait on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Util;
using WELROFEN.Data;
using System;
using System.Linq;

namespace WELROFEN.View
{
    /// <summary>
    /// 結婚の言葉ビュー
    /// </summary>
    public class MariageView : MonoBehaviour
    {
        [SerializeField]
        private GameObject listGroup;
        [SerializeField]
        private GameObject inputGroup;
        [SerializeField]
        private Animation popupAnimation;
        [SerializeField]
        private GameObject firstPopupView;
        [SerializeField]
        private Text yearText;
        [SerializeField]
        private Text monthText;
        [SerializeField]
        private Text dayText;
        [SerializeField]
        private Text hearderYearText;
        [SerializeField]
        private Text hearderMonthText;
        [SerializeField]
        private Text hearderDayText;
        [SerializeField]
        private Text rateText;
        [SerializeField]
        private Text commentText;
        [SerializeField]
        private Animator listAnimator;
        [SerializeField]
        private Animator resultAnimator;
        [SerializeField]
        private RectTransform scrollViewContent;
        [SerializeField]
        private MariageListItemView mariageListItemPrefab;
        [SerializeField]
        private CustomVerticalScrollbarHandle handle;
        [SerializeField]
        private GameObject confirmPopupView;
        [SerializeField]
        private Button confirmPopupOkButton;
        [SerializeField]
        private Button confirmPopupOkAdButton;
        [SerializeField]
        private Animation datePickerAnimation;

        [SerializeField]
        private GameObject internetPopupView;


        /// <summary>
        /// The currently picked date, set by SetDefault and OnDateEdit.
        /// </summary>
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int Day { get; private set; }
        private int defaultYear;
        private int defaultMonth;
        private int defaultDay;

        /// <summary>
        /// Rows of the latest SetResult; null before the first call.
        /// </summary>
        private List<MariageListItemView> mariageListItemViewList;

        /// <summary>
        /// リスト表示
        /// </summary>
        public void SetGroup(bool isInput)
        {
            inputGroup.SetActive(isInput);
            listGroup.SetActive(!isInput);
            if (isInput == true)
            {
                SetDefault();
            }
        }

        public void Init()
        {
            inputGroup.SetActive(true);
            listGroup.SetActive(false);
            SetDefault();
        }

        /// <summary>
        /// When shown, other popups are hidden first; the plain OK button is always shown and the
        /// ad OK button only outside the Unity editor. Hiding plays the hide clip without
        /// deactivating anything.
        /// </summary>
        public float SetFirstPopupView(bool enable)
        {
            if (enable == true)
            {
                HideAllPopups();
                confirmPopupOkButton.gameObject.SetActive(true);
                confirmPopupOkAdButton.gameObject.SetActive(enable && !Application.isEditor);
                popupAnimation.Play("ShowNormalPopup");
                firstPopupView.SetActive(enable);
                return popupAnimation.clip.length;
            }
            else
            {
                popupAnimation.Play("HideNormalPopup");
                return popupAnimation.clip.length;
            }
        }

        public void HideAllPopups()
        {
            firstPopupView.SetActive(false);
            confirmPopupView.SetActive(false);
            internetPopupView.SetActive(false);
        }

        private void SetDefault()
        {
            ResultData newResultData = ResultDataManager.GetNewestResultData();

            // The same value feeds both label sets; e.g. a birth year of 1990 and month 7 give
            // "1990" and "07".
            DateTime defaultDateTime = (newResultData != null) ? newResultData.selfInputData.BirthDatetime : new DateTime(2001, 1, 1);
            defaultYear = Year = defaultDateTime.Year;
            yearText.text = hearderYearText.text = defaultDateTime.Year.ToString("0000");

            defaultMonth = Month = defaultDateTime.Month;
            monthText.text = hearderMonthText.text = defaultDateTime.Month.ToString("00");


            defaultDay = Day = defaultDateTime.Day;
            dayText.text = hearderDayText.text = defaultDateTime.Day.ToString("00");
        }

        private void AllReset()
        {
            SetDefault();
        }

        /// <summary>
        /// Each int[] is read as year, month, day and must form a valid date, or the DateTime
        /// constructor throws. Rows are made for the shorter list's length, e.g. 12 older and 10
        /// younger give 10 rows. At least one row is needed, as Last() throws on an empty list.
        /// </summary>
        public void SetResult(string comment, int rate, List<int[]> olderlist, List<int[]> youngerlist)
        {
            // The list animator stays off until ShowList enables it, and the input group stays
            // visible under the result animation until the list is fully shown.
            listAnimator.enabled = false;

            inputGroup.SetActive(true);
            listGroup.SetActive(false);

            resultAnimator.enabled = true;

            // 結果表示効果音
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_10, false, false);

            commentText.text = comment;
            // Two-digit minimum: 7 shows as "07", 100 as "100".
            rateText.text = rate.ToString("00");

            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_9, false, false);

            // The rows of an earlier reading are removed, so the list holds only this one's pairs.
            if (mariageListItemViewList != null) { mariageListItemViewList.ForEach(x => Destroy(x.gameObject)); }
            mariageListItemViewList = new List<MariageListItemView>();
            for (var i = 0; i < olderlist.Count && i < youngerlist.Count; i++)
            {
                MariageListItemView v = Instantiate<MariageListItemView>(mariageListItemPrefab);
                v.SetUI(new DateTime(youngerlist[i][0], youngerlist[i][1], youngerlist[i][2]), new DateTime(olderlist[i][0], olderlist[i][1], olderlist[i][2]));
                v.transform.SetParent(scrollViewContent, false);
                // Rows start inactive so ShowList can reveal them one by one.
                v.gameObject.SetActive(false);
                mariageListItemViewList.Add(v);
            }

            // The last row's separator line is hidden.
            mariageListItemViewList.Last().HideLine();

            StartCoroutine(ShowList());
        }

        /// <summary>
        /// リスト一つずつ出現
        /// </summary>
        /// <returns></returns>
        private IEnumerator ShowList()
        {
            // From the call: list group at 1 s, first row at 1.75 s, then one row every 0.05 s;
            // e.g. 25 rows show the first 10 by about 2.25 s and the other 15 together. Only then
            // is the input group hidden, the scrollbar handle enabled and the UI mask hidden.
            yield return new WaitForSeconds(1);
            listGroup.SetActive(true);
            listAnimator.enabled = true;
            yield return new WaitForSeconds(0.75f);
            // Staggers the first 10 items, or all of a shorter list, and shows the rest at once.
            for (var i = 0; i < 10 && i < mariageListItemViewList.Count; i++)
            {
                mariageListItemViewList[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(0.05f);
            }

            for (var i = 10; i < mariageListItemViewList.Count; i++)
            {
                mariageListItemViewList[i].gameObject.SetActive(true);

            }
            inputGroup.SetActive(false);
            handle.enabled = true;
            handle.transform.parent.gameObject.SetActive(true);
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        /// <summary>
        /// Exactly one OK button shows: the plain one in the Unity editor, the ad one elsewhere.
        /// Both branches return the default clip length.
        /// </summary>
        public float SetConfirmPopupView(bool enable)
        {
            if (enable == true)
            {
                popupAnimation.Play("ShowNormalPopup");
                confirmPopupView.SetActive(enable);
                confirmPopupOkButton.gameObject.SetActive(enable && Application.isEditor);
                confirmPopupOkAdButton.gameObject.SetActive(enable && !Application.isEditor);
            }
            else
            {
                popupAnimation.Play("HideNormalPopup");
            }

            return popupAnimation.clip.length;
        }

        public float ShowDatePicker()
        {
            datePickerAnimation.transform.parent.gameObject.SetActive(true);
            datePickerAnimation.Play("DatePickerAppears");
            return datePickerAnimation.clip.length;
        }

        /// <summary>
        /// The disappear clip plays first; Invoke then calls HideDatePickerCallback by name after
        /// the default clip's length to deactivate the picker's parent.
        /// </summary>
        public float HideDatePicker()
        {
            datePickerAnimation.Play("DatePickerDisappears");
            Invoke("HideDatePickerCallback", datePickerAnimation.clip.length);
            return datePickerAnimation.clip.length;
        }

        private void HideDatePickerCallback()
        {
            datePickerAnimation.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// The default fields set by SetDefault are left unchanged.
        /// </summary>
        public void OnDateEdit(DateTime dt)
        {
            yearText.text = hearderYearText.text = dt.Year.ToString("0000");
            monthText.text = hearderMonthText.text = dt.Month.ToString("00");
            dayText.text = hearderDayText.text = dt.Day.ToString("00");
            Year = dt.Year;
            Month = dt.Month;
            Day = dt.Day;
        }

        /// <summary>
        /// Hides the other popups before showing this one.
        /// </summary>
        public float SetInternetPopupView(bool enable)
        {
            if (enable == true)
            {
                HideAllPopups();

                popupAnimation.Play("ShowNormalPopup");
                internetPopupView.SetActive(enable);
                return popupAnimation.clip.length;
            }
            else
            {
                popupAnimation.Play("HideNormalPopup");
                return popupAnimation.clip.length;
            }
        }
    }
}
