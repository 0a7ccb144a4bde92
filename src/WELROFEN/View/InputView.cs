/*
 * Drives a birthday, gender and blood type entry form used both for the user's own data and for a
 * partner's, switching only which set of label images is visible. SetSelfView and SetPartnerView
 * first reset the form to defaults of 2000-01-01, blood type A and male, then copy in the matching
 * InputData from the ResultData when one is given. Toggle change handlers and OnDateEdit update
 * the chosen values as the user edits, CanValidate reports whether all are filled, and
 * SetNextButton swaps the off and on next-button objects. The animation helpers return clip
 * lengths in seconds.
 */
namespace WELROFEN.View
{
    using Data;
    using Picker;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class InputView : MonoBehaviour
    {
        [SerializeField]
        private Text yearText;
        [SerializeField]
        private Text monthText;
        [SerializeField]
        private Text dayText;

        [SerializeField]
        private ToggleGroup genderInputGroup;
        [SerializeField]
        private ToggleView[] genderToggles;

        [SerializeField]
        private ToggleGroup bloodTypeInputGroup;
        [SerializeField]
        private ToggleView[] bloodToggles;

        [SerializeField]
        private GameObject nextButtonOff;
        [SerializeField]
        private GameObject nextButtonOn;

        [SerializeField]
        private Image selfBirthdayLabelImage;
        [SerializeField]
        private Image partnerBirthdayLabelImage;
        [SerializeField]
        private Image selfGenderLabelImage;
        [SerializeField]
        private Image partnerGenderLabelImage;
        [SerializeField]
        private Image selfBloodLabelImage;
        [SerializeField]
        private Image partnerBloodLabelImage;

        [SerializeField]
        private Animation returnButtonAnimation;
        [SerializeField]
        private Animation nextButtonAnimation;

        [SerializeField]
        private Animation datePickerAnimation;
        [SerializeField]
        private GameObject datePickerBackground;

        [SerializeField]
        private GameObject firstView;
        [SerializeField]
        private Animator firstViewAnimator;

        private const string selfAnniversaryStr = "自分の誕生日";
        private const string selfGenderStr = "自分の性別";
        private const string selfBloodTypeStr = "自分の血液型";

        private const string partnerAnniversaryStr = "相手の誕生日";
        private const string partnerGenderStr = "相手の性別";
        private const string partnerBloodTypeStr = "相手の血液型";

        private DataDefine.BloodType bloodType;
        /// <summary>
        /// Derived from the toggles rather than stored: the first blood toggle whose IsOn is true
        /// decides, and None comes back when none is on. The setter writes bloodType only.
        /// </summary>
        public DataDefine.BloodType BloodType { get { foreach(ToggleView view in bloodToggles) { if (view.IsOn) { return view.BloodType; } } return DataDefine.BloodType.None; } private set { this.bloodType = value; } }

        private DataDefine.SexType sexType;
        /// <summary>
        /// Works like BloodType, taken from the first gender toggle that is on.
        /// </summary>
        public DataDefine.SexType SexType { get { foreach (ToggleView view in genderToggles) { if (view.IsOn) { return view.SexType; } } return DataDefine.SexType.None; } private set { this.sexType = value; } }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public int Day { get; private set; }

        public void SetFirstView(bool enable, bool self = false)
        {
            firstView.gameObject.SetActive(enable);

            if (enable)
            {
                // The animator's startInfo parameter gets 1 for the self view and 2 otherwise.
                this.firstViewAnimator.SetInteger("startInfo", self ? 1:2);
            }
        }

        public void SetSelfView(ResultData resultData, ExampleDatePicker datePicker)
        {
            // The reset runs first so saved data, if any, overwrites its defaults; with null
            // resultData or null selfInputData the defaults stay.
            AllReset();

            selfBirthdayLabelImage.gameObject.SetActive(true);
            selfGenderLabelImage.gameObject.SetActive(true);
            selfBloodLabelImage.gameObject.SetActive(true);

            partnerBirthdayLabelImage.gameObject.SetActive(false);
            partnerGenderLabelImage.gameObject.SetActive(false);
            partnerBloodLabelImage.gameObject.SetActive(false);

            if (resultData != null)
            {
                this.SetData(resultData.selfInputData);
            }

            SetNextButton(false);
        }

        private void SetData(InputData inputData)
        {
            if (inputData == null)
            {
                return;
            }

            this.Year = inputData.BirthDatetime.Year;
            // Zero-padded to four digits, so a year of 987 shows as 0987; month and day pad to
            // two, so 3 shows as 03.
            this.yearText.text = string.Format("{0:0000}", this.Year);

            this.Month = inputData.BirthDatetime.Month;
            this.monthText.text = string.Format("{0:00}", this.Month);

            this.Day = inputData.BirthDatetime.Day;
            this.dayText.text = string.Format("{0:00}", this.Day);

            // Only the first toggle with the saved type is turned on; the search stops there.
            foreach(ToggleView v in bloodToggles)
            {
                if (v.BloodType == inputData.BloodType)
                {
                    v.IsOn = true;
                    break;
                }
            }

            foreach(ToggleView v in genderToggles)
            {
                if (v.SexType == inputData.SexType)
                {
                    v.IsOn = true;
                    break;
                }
            }
        }

        public void SetPartnerView(ResultData resultData, ExampleDatePicker datePicker)
        {
            AllReset();

            selfBirthdayLabelImage.gameObject.SetActive(false);
            selfGenderLabelImage.gameObject.SetActive(false);
            selfBloodLabelImage.gameObject.SetActive(false);

            partnerBirthdayLabelImage.gameObject.SetActive(true);
            partnerGenderLabelImage.gameObject.SetActive(true);
            partnerBloodLabelImage.gameObject.SetActive(true);

            if (resultData != null)
            {
                this.SetData(resultData.partnerInputData);
            }

            SetNextButton(false);
        }

        private void AllReset()
        {
            // Order matters: everything is switched off and disabled first, then SetDefault turns
            // on the A and male toggles, so a fresh form starts with those chosen.
            this.genderInputGroup.SetAllTogglesOff();
            this.bloodTypeInputGroup.SetAllTogglesOff();

            this.nextButtonOff.SetActive(true);
            this.nextButtonOn.SetActive(false);

            this.BloodType = DataDefine.BloodType.None;
            this.SexType = DataDefine.SexType.None;

            this.ResetGender();
            this.ResetBlood();

            this.SetDefault();

            this.SetNextButton(false);
        }

        private void ResetGender()
        {
            // Calls SetEnable(false) on every gender toggle; SetGender later re-enables just the
            // chosen one.
            foreach(var v in this.genderToggles)
            {
                v.SetEnable(false);
            }
        }

        private void ResetBlood()
        {
            foreach (var v in this.bloodToggles)
            {
                v.SetEnable(false);
            }
        }

        private void SetBlood(DataDefine.BloodType bloodType)
        {
            this.BloodType = bloodType;

            foreach (var v in this.bloodToggles)
            {
                // Only the first toggle whose type matches is enabled; with no match, every blood
                // toggle stays disabled.
                if (v.BloodType == bloodType)
                {
                    v.SetEnable(true);
                    break;
                }
            }
        }

        private void SetGender(DataDefine.SexType sexType)
        {
            this.SexType = sexType;

            foreach (var v in this.genderToggles)
            {
                if (v.SexType == sexType)
                {
                    v.SetEnable(true);
                    break;
                }
            }
        }

        public void PlayToggleButtonAnimation(ToggleView toggleView)
        {
            // Rewinding before Play restarts the clip from its start even when it is already
            // playing.
            toggleView.GetComponent<Animation>().Rewind("ToggleButtonAnimation");
            toggleView.GetComponent<Animation>().Play("ToggleButtonAnimation");
        }

        /// <summary>
        /// Takes the picked date as is; the date text uses the same padding as SetData.
        /// </summary>
        public void OnDateEdit(DateTime dt)
        {
            this.Year = dt.Year;
            this.yearText.text = string.Format("{0:0000}", dt.Year);

            this.Month = dt.Month;
            this.monthText.text = string.Format("{0:00}", dt.Month);

            this.Day = dt.Day;
            this.dayText.text = string.Format("{0:00}", dt.Day);
        }

        public void OnGenderToggleValueChanged(DataDefine.SexType sexType)
        { 
            // Disables every gender toggle, then enables the one of the chosen type, leaving at
            // most that one enabled by this call.
            ResetGender();
            SetGender(sexType);
        }

        public void OnBloodToggleValueChanged(DataDefine.BloodType bloodType)
        {
            ResetBlood();
            SetBlood(bloodType);
        }

        /// <summary>
        /// Every field must be filled; year, month and day of 0 count as missing.
        /// </summary>
        public bool CanValidate()
        {
            // Year, Month and Day are only 0 before any reset or data load, since SetDefault,
            // SetData and OnDateEdit all write real dates; after that a false result comes from a
            // toggle group with none on.
            if (this.BloodType == DataDefine.BloodType.None || this.SexType == DataDefine.SexType.None || this.Year == 0 ||
                this.Month == 0 || this.Day == 0
                )
            {
                return false;
            }

            return true;
        }

        public void SetNextButton(bool enable = true)
        {
            // Exactly one of the two next-button objects is active after this call.
            this.nextButtonOff.SetActive(!enable);
            this.nextButtonOn.SetActive(enable);
        }

        public void SetDefault()
        {
            this.Year = 2000;
            this.Month = 1;
            this.Day = 1;

            this.yearText.text = string.Format("{0:0000}", this.Year);
            this.monthText.text = string.Format("{0:00}", this.Month);
            this.dayText.text = string.Format("{0:00}", this.Day);

            foreach (var v in this.bloodToggles)
            {
                if(v.BloodType == DataDefine.BloodType.A)
                {
                    v.IsOn = true;
                    break;
                }
            }

            foreach (var v in this.genderToggles)
            {
                if (v.SexType == DataDefine.SexType.Male)
                {
                    v.IsOn = true;
                    break;
                }
            }
        }

        public float PlayReturnStartAnimation()
        {
            // Returns the length in seconds of the component's default clip, which is not looked
            // up by the name just played.
            returnButtonAnimation.Play("NormalButtonAnimation");

            return returnButtonAnimation.clip.length;
        }

        public float PlayNextStartAnimation()
        {
            nextButtonAnimation.Play("NormalButtonAnimation");

            return nextButtonAnimation.clip.length;
        }

        public float ShowDatePicker()
        {
            // The background is shown before the appear animation starts.
            this.datePickerBackground.SetActive(true);
            this.datePickerAnimation.Play("DatePickerAppears");

            return this.datePickerAnimation.clip.length;
        }

        public float HideDatePicker()
        {
            this.datePickerAnimation.Play("DatePickerDisappears");

            // The background stays active until the disappear animation's length has passed, then
            // HideDatePickerCallback hides it.
            Invoke(nameof(this.HideDatePickerCallback), this.datePickerAnimation.clip.length);

            return this.datePickerAnimation.clip.length;
        }

        private void HideDatePickerCallback()
        {
            this.datePickerBackground.SetActive(false);
        }
    }
}
