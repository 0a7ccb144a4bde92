/*
 * Shows the saved results as a list and handles sorting, deleting, locking, opening one result and
 * the SNS share popup. Start builds the list and receives the number of locked entries, which
 * OnLock and OnUnlock keep in lockCount alongside the saved lock flags. Sort, delete, lock, unlock
 * and view raise the mask first; unless a scene change follows, they lower it at once on an early
 * return or after a fixed delay through Invoke. Opening an entry hands it to the result scene
 * through ResultController.CurrentResultData and the inherited resultMode.
 */
using WELROFEN.Data;
using WELROFEN.Define;
using WELROFEN.Util;
using UnityEngine;
using WELROFEN.View;

namespace WELROFEN.Controller
{
    public class ListController : BaseController
    {
        public enum ListOrder
        {
            None,
            Registration,
            Match,
            Lock
        }

        public static readonly int maxListItem = 5;
        public static readonly int maxLockItem = 1;

        [SerializeField] WELROFEN.View.ListView listView;

        private ListOrder listOrder;
        private int lockCount;

        // Use this for initialization
        private void Start()
        {
            listOrder = ListOrder.Registration;
            CommonController.ShowBackground(CommonController.Background.List);
            // SetUI returns how many listed entries are locked; that number seeds lockCount.
            lockCount = listView.SetUI(ResultDataManager.GetResultDatas(), listOrder, OnView, OnDelete, OnLock, OnUnlock);
            CommonController.TransitionIn();
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        public void OnNextTryButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            CommonController.TransitionOut(AppDefine.SceneEnum.ListScene, AppDefine.SceneEnum.InputScene);
        }

        public void OnHomeButtonClick()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2);
            CommonController.TransitionOut(AppDefine.SceneEnum.ListScene, AppDefine.SceneEnum.TitleScene);
        }

        public void OnSort()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_5);
            // The order cycles Registration to Match to Lock and back to Registration; any other
            // value, None included, also falls back to Registration. Example: two taps starting
            // from Registration give Lock.
            if (listOrder == ListOrder.Registration)
            {
                listOrder = ListOrder.Match;
            }
            else if (listOrder == ListOrder.Match)
            {
                listOrder = ListOrder.Lock;
            }
            else
            {
                listOrder = ListOrder.Registration;
            }
            listView.Resort(listOrder);
            Invoke("HideMask", 0.5f);
        }

        public void OnDelete(int id)
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_15);
            listView.Delete(id);
            // Save is called after the view deletes the entry, and the mask stays up for one
            // second.
            SaveFileManager.Save();
            Invoke("HideMask", 1f);
        }

        private void HideMask()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
        }

        public void OnView(int id)
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();

            ResultData rd = listView.GetResultData(id);
            // Unknown ids and entries whose delete controls are showing are ignored, and the mask
            // is released at once.
            if (rd == null || listView.IsDeleteGroupShow(id))
            {
                SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
                return;
            }

            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_6);

            // The entry is handed over through the static CurrentResultData, with resultMode set
            // to Continue, before the scene change is requested.
            ResultController.CurrentResultData = rd;
            resultMode = ResultController.ResultMode.Continue;
            CommonController.TransitionOut(AppDefine.SceneEnum.ListScene, AppDefine.SceneEnum.ResultScene);
        }

        public void OnLock(int id)
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();

            // Blocks a lock once MAX_LOCK_COUNT entries are locked. This does not use maxLockItem.
            if (lockCount >= ResultDataManager.MAX_LOCK_COUNT)
            {
                SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
                return;
            }

            ResultData rd = listView.GetResultData(id);
            if (rd == null)
            {
                SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
                return;
            }

            // The lock flag is set on the object, in ResultDataManager and in the save file before
            // the view and lockCount change; with an unknown id nothing changes and the count
            // stays as it was.
            rd.SetLock(true);
            ResultDataManager.UpdateLockData(rd, true);
            SaveFileManager.Save();
            listView.Lock(id);
            lockCount++;
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_16);
            Invoke("HideMask", 0.25f);
        }

        public void OnUnlock(int id)
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.ShowMask();

            ResultData rd = listView.GetResultData(id);
            if (rd == null)
            {
                SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
                return;
            }

            // Same order as OnLock, clearing the flag and lowering lockCount by one, which frees a
            // slot under MAX_LOCK_COUNT.
            rd.SetLock(false);
            ResultDataManager.UpdateLockData(rd, false);
            SaveFileManager.Save();
            listView.Unlock(id);
            lockCount--;
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_16);
            Invoke("HideMask", 0.25f);
        }

        /// <summary>
        /// Reached only through Invoke by name from the three share buttons, after each button's
        /// animation delay; the panel is activated before the popup is shown.
        /// </summary>
        private void OnSnsButtonClick()
        {
            SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_12);
            popupPanel.SetActive(true);
            listView.SetSnsPopupView(true);
        }

        public void OnSnsPopupViewCloseButtonClick()
        {
            // The panel is deactivated only after the close delay that SetSnsPopupView returns, so
            // it stays up while the popup closes.
            Invoke("OnSnsPopupViewCloseButtonCallback", listView.SetSnsPopupView(false));
        }

        private void OnSnsPopupViewCloseButtonCallback()
        {
            popupPanel.SetActive(false);
        }

        public void OnTwitterButtonClick()
        {
            Invoke("OnSnsButtonClick", listView.PlayTwitterButtonAnimation());
        }

        public void OnInstaButtonClick()
        {
            Invoke("OnSnsButtonClick", listView.PlayInstaButtonAnimation());
        }

        public void OnLineButtonClick()
        {
            Invoke("OnSnsButtonClick", listView.PlayLineButtonAnimation());
        }

        /// <summary>
        /// Invoke targets GoToTwitter, GoToInsta and GoToLine by name after each popup button's
        /// animation, so renaming them requires changing these strings.
        /// </summary>
        public void OnPopupTwitterButtonClick() {
            Invoke("GoToTwitter", listView.PlayPopupTwitterButtonAnimation());
        }

        private void GoToTwitter() {
        }

        public void OnPopupInstaButtonClick()
        {
            Invoke("GoToInsta", listView.PlayPopupInstaButtonAnimation());
        }

        private void GoToInsta() {
        }

        public void OnPopupLineButtonClick()
        {
            Invoke("GoToLine", listView.PlayPopupLineButtonAnimation());
        }

        public void GoToLine() {
        }
    }
}
