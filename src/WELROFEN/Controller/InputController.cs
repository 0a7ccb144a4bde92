/*
 * Collects birth date, sex and blood type twice in one scene, first for the user and then for a
 * partner, and stores them in the shared InputDataValue. Start builds the self page from the
 * newest saved result, if any, and SetFirstView plays the intro, then opens the date picker. Next
 * stores the current values; after the self step DirectTransition rebuilds the page as the partner
 * page behind the overlay, and after the partner step the animation scene loads. Return clears all
 * input and goes to the title, or reloads this scene from the partner page.
 */
using WELROFEN.Data;
using WELROFEN.Define;
using WELROFEN.Util;
using WELROFEN.View;
using System.Collections;
using UnityEngine;

namespace WELROFEN.Controller
{
    public class InputController : BaseController
    {
        private enum InputMode
        {
            Self,
            Partner
        }

        /****************************************************/

        private InputMode currentMode;
        [SerializeField] private InputView inputView;
        [SerializeField] private Picker.ExampleDatePicker datePicker;

        private InputDataValue inputDataValue;

        /// <summary>
        /// Gates the toggle click sound and animation; it is false while SetSelfView or
        /// SetPartnerView fills in the page.
        /// </summary>
        private bool initComplete;

        private void Start()
        {
            SoundController soundController = SingletonMonoBehaviour<SoundController>.Instance;
            soundController.SetBGMVolume(soundController.defaultNormalBGMVolume);

            initComplete = false;

            inputDataValue = InputDataValue.GetValue();

            //初期の動きが本人の入力ページ
            currentMode = InputMode.Self;
            // With no saved results the view receives null; otherwise it receives the newest
            // result.
            inputView.SetSelfView(ResultDataManager.IsResultDatasExist() ? ResultDataManager.GetNewestResultData() : null, datePicker);

            CommonController.ShowBackground(CommonController.Background.Input);

            initComplete = true;
            CommonController.TransitionIn();

            StartCoroutine(SetFirstView());
        }

        /// <summary>
        /// Shows the intro state for one second, then opens the picker at a date chosen per page.
        /// Example: with saved results on the partner page it starts at the newest result's partner
        /// birth date; with none it uses the fixed default below.
        /// </summary>
        private IEnumerator SetFirstView()
        {
            inputView.SetFirstView(true, currentMode == InputMode.Self);

            ResultData rd = ResultDataManager.IsResultDatasExist() ? ResultDataManager.GetNewestResultData() : null;
            System.DateTime dt = rd != null ? currentMode == InputMode.Self ? rd.selfInputData.BirthDatetime : rd.partnerInputData.BirthDatetime : new System.DateTime(2000, 1, 1);

            yield return new WaitForSeconds(1f);

            inputView.SetFirstView(false, false);
            datePicker.Init(dt);
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_17);
            // Invoke calls the callback by name after the delay in seconds that ShowDatePicker
            // returns, so renaming SetFirstViewCallback means changing this string too.
            Invoke("SetFirstViewCallback", inputView.ShowDatePicker());
        }

        private void SetFirstViewCallback()
        {
            // initOver becomes true only after the picker has finished opening, and both closing
            // handlers clear it again.
            datePicker.initOver = true;
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        public void OnNextButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_6);
            // NextButtonAction runs only after the start animation's delay, with the mask up so
            // further taps are blocked meanwhile.
            Invoke("NextButtonAction", inputView.PlayNextStartAnimation());
        }

        private void NextButtonAction()
        {
            if (currentMode == InputMode.Self)
            {
                initComplete = false;
                // Values are read from the view before the mode switches and before the partner
                // page replaces them.
                InputDataValue.SetSelfValue(inputDataValue, inputView.Year, inputView.Month, inputView.Day, inputView.SexType, inputView.BloodType);

                currentMode = InputMode.Partner;

                // The lambda runs half a second in, while the overlay covers the screen;
                // SetFirstView then sees Partner mode and opens the picker on the partner's date.
                CommonController.DirectTransition(() =>
                {
                    inputView.SetPartnerView(ResultDataManager.IsResultDatasExist() ? ResultDataManager.GetNewestResultData() : null, datePicker);
                    initComplete = true;

                    CommonController.ShowBackground(CommonController.Background.InputAlternative);
                    StartCoroutine(SetFirstView());
                });

            }
            else
            {
                InputDataValue.SetPartnerValue(inputDataValue, inputView.Year, inputView.Month, inputView.Day, inputView.SexType, inputView.BloodType);
                CommonController.TransitionOut(AppDefine.SceneEnum.InputScene, AppDefine.SceneEnum.AnimationScene);
            }
        }

        public void OnShowDatePicker()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            // The view's year, month and day must form a valid date, since the DateTime
            // constructor throws on a combination such as 31 February.
            datePicker.Init(new System.DateTime(inputView.Year, inputView.Month, inputView.Day));
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_17);
            Invoke("OnShowDatePickerCallback", inputView.ShowDatePicker());
        }

        private void OnShowDatePickerCallback()
        {
            datePicker.initOver = true;
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        public void OnCancelDatePicker()
        {
            datePicker.initOver = false;
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            inputView.HideDatePicker();
        }

        public void OnValidDatePicker()
        {
            datePicker.initOver = false;
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_6);
            // The picked date is written into the view before the picker closes; on cancel the
            // view keeps its previous date.
            inputView.OnDateEdit(datePicker.SelectedDate);
            inputView.HideDatePicker();
        }

        public void OnGenderToggleValueChanged(GameObject toggleObject)
        {
            inputView.OnGenderToggleValueChanged(toggleObject.GetComponent<ToggleView>().SexType);
            CheckNextButton();
        }

        public void OnGenderToggleButtonClick(GameObject toggleObject)
        {
            if (toggleObject.GetComponent<ToggleView>().IsOn && initComplete)
            {
                SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_5);
                inputView.PlayToggleButtonAnimation(toggleObject.GetComponent<ToggleView>());
            }
        }

        public void OnBloodToggleValueChanged(GameObject toggleObject)
        {
            inputView.OnBloodToggleValueChanged(toggleObject.GetComponent<ToggleView>().BloodType);
            CheckNextButton();
        }

        public void OnBloodToggleButtonClick(GameObject toggleObject)
        {
            if (toggleObject.GetComponent<ToggleView>().IsOn && initComplete)
            {
                SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_5);
                inputView.PlayToggleButtonAnimation(toggleObject.GetComponent<ToggleView>());
            }
        }

        public void OnBeforeNextButtonClick()
        {
            CheckNextButton();
        }

        /// <summary>
        /// Enables the Next button unconditionally; the selected values are not checked here.
        /// </summary>
        private void CheckNextButton()
        {
            inputView.SetNextButton(true);
        }

        public void OnReturnButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            Invoke("ReturnAction", inputView.PlayReturnStartAnimation());
        }

        /// <summary>
        /// From the self page the title scene loads; from the partner page this scene is unloaded
        /// and added again, so its Start runs anew on the self page.
        /// </summary>
        private void ReturnAction()
        {
            InputDataValue.DeleteAll();

            if (currentMode == InputMode.Self)
            {
                CommonController.TransitionOut(AppDefine.SceneEnum.InputScene, AppDefine.SceneEnum.TitleScene);
            }
            else
            {
                currentMode = InputMode.Self;
                CommonController.TransitionOut(AppDefine.SceneEnum.InputScene, AppDefine.SceneEnum.InputScene);
            }
        }
    }
}
