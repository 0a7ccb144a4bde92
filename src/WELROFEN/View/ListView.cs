/*
 * Builds and updates a scrolling list of stored results. SetUI instantiates one ListItemView per
 * ResultData under scrollViewContent, sorted by date or love rate or filtered to locked results,
 * and keeps the views in listItemViews. Resort reorders those same views without recreating them,
 * using tmpParent as a holding place. Delete, Lock, Unlock and the lookups find a view by
 * ResultData.id and refresh the count labels. The remaining methods play popup and SNS button
 * animations and return a clip length for callers to wait on.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using WELROFEN.Data;
using WELROFEN.Util;
using System;
using System.Linq;

namespace WELROFEN.View
{
    /// <summary>
    /// リストビュー
    /// </summary>
    public class ListView : MonoBehaviour
    {
        [SerializeField]
        private GameObject snsPopupView;
        [SerializeField]
        private ListItemView listItemViewPrefab;
        [SerializeField]
        private RectTransform scrollViewContent;
        [SerializeField]
        private Image registrationImage;
        [SerializeField]
        private Image rateImage;
        [SerializeField]
        private Image lockImage;
        /// <summary>
        /// Holding parent used by Resort.
        /// </summary>
        [SerializeField]
        private RectTransform tmpParent;
        [SerializeField]
        private Text lockText;
        [SerializeField]
        private Text lockMaxText;
        [SerializeField]
        private Text numText;
        [SerializeField]
        private Text numMaxText;
        [SerializeField]
        private Image noListTextImage;
        [SerializeField]
        private Animation popupAnimation;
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
        /// <summary>
        /// Views created by SetUI, in creation order; all lookups search it, and only Delete
        /// removes from it.
        /// </summary>
        private List<ListItemView> listItemViews = new List<ListItemView>();

        /// <summary>
        /// Returns the number of locked results among the created views. In Registration or Match
        /// order every result gets a view; in any other order only locked ones do, so the total
        /// label then equals the lock count. OrderByDescending is stable, so ties keep their input
        /// order.
        /// </summary>
        public int SetUI(ResultData[] resultDatas, WELROFEN.Controller.ListController.ListOrder listOrder, Action<int> onViewAction, Action<int> onDeleteAction, Action<int> onLockAction, Action<int> onUnlockAction)
        {
            List<ResultData> activeDatas;
            if (listOrder == WELROFEN.Controller.ListController.ListOrder.Registration)
            {
                activeDatas = resultDatas.OrderByDescending(x => x.date).ToList();
            }
            else if (listOrder == WELROFEN.Controller.ListController.ListOrder.Match)
            {
                activeDatas = resultDatas.OrderByDescending(x => x.loveRate).ToList();
            }
            else
            {
                activeDatas = resultDatas.Where(x=> x.isLock).ToList();
            }

            foreach (ResultData resultData in activeDatas)
            {
                ListItemView v = Instantiate<ListItemView>(listItemViewPrefab);
                v.SetUI(resultData, onViewAction, onDeleteAction, onLockAction, onUnlockAction);
                // With worldPositionStays false the view takes its layout from the content, and
                // each new child is appended last, so views appear in sorted order.
                v.transform.SetParent(scrollViewContent, false);
                v.gameObject.SetActive(true);
                listItemViews.Add(v);
            }

            SetSortLabel(listOrder);
            // Counted over created views, not resultDatas: 5 results with 2 locked give 2 in every
            // order.
            int lockNum = listItemViews.Where(x => x.ResultData.isLock).Count();
            lockText.text = lockNum.ToString();
            // The limits are display text only; nothing in this class enforces them.
            lockMaxText.text = ResultDataManager.MAX_LOCK_COUNT.ToString();
            numText.text = listItemViews.Count.ToString();
            numMaxText.text = ResultDataManager.MAX_DATA_COUNT.ToString();

            noListTextImage.gameObject.SetActive(activeDatas.Count <= 0);

            return lockNum;
        }

        /// <summary>
        /// Shows exactly one label for Registration, Match or Lock; any other value hides all
        /// three.
        /// </summary>
        private void SetSortLabel(WELROFEN.Controller.ListController.ListOrder listOrder)
        {
            registrationImage.gameObject.SetActive(listOrder == WELROFEN.Controller.ListController.ListOrder.Registration);
            rateImage.gameObject.SetActive(listOrder == WELROFEN.Controller.ListController.ListOrder.Match);
            lockImage.gameObject.SetActive(listOrder == WELROFEN.Controller.ListController.ListOrder.Lock);
        }

        public void Resort(WELROFEN.Controller.ListController.ListOrder listOrder)
        {
            //全部一旦した
            foreach (var x in listItemViews)
            {
                // Parking every view first empties the content, so reattaching in sorted order
                // sets the sibling order; e.g. dates 3, 1, 2 come back as 3, 2, 1. Views left out
                // stay under tmpParent and off the list.
                x.transform.SetParent(tmpParent, false);
            }

            List<ListItemView> activeListItemViews;
            if (listOrder == WELROFEN.Controller.ListController.ListOrder.Registration)
            {
                activeListItemViews = listItemViews.OrderByDescending(x => x.ResultData.date).ToList();
            }
            else if (listOrder == WELROFEN.Controller.ListController.ListOrder.Match)
            {
                activeListItemViews = listItemViews.OrderByDescending(x => x.ResultData.loveRate).ToList();
            }
            else
            {
                // Only views already in listItemViews can reappear, so after a Lock-order SetUI
                // the other orders still show only locked results.
                activeListItemViews = listItemViews.Where(x => x.ResultData.isLock).ToList();
            }

            foreach (ListItemView listItemView in activeListItemViews)
            {
                listItemView.transform.SetParent(scrollViewContent, false);
            }

            SetSortLabel(listOrder);

            noListTextImage.gameObject.SetActive(activeListItemViews.Count <= 0);
        }

        /// <summary>
        /// Removes the first view with the id, starts its DestroyAnimation and deletes the stored
        /// result via ResultDataManager; an unknown id only refreshes the total label.
        /// </summary>
        public void Delete(int id)
        {
            ListItemView v = null;
            foreach (ListItemView x in listItemViews)
            {
                if (x.ResultData.id == id)
                {
                    v = x;
                    break;
                }
            }

            if (v != null)
            {
                listItemViews.Remove(v);

                v.DestroyAnimation();

                ResultDataManager.DeleteResultData(id);
                
            }
            numText.text = listItemViews.Count.ToString();
        }

        /// <summary>
        /// Updates the matching view's lock UI and returns the number of views whose
        /// ResultData.isLock is set; the label changes only when the id is found.
        /// </summary>
        public int Lock(int id)
        {
            ListItemView lockItemView = null;
            foreach (ListItemView x in listItemViews)
            {
                if (x.ResultData.id == id)
                {
                    lockItemView = x;
                    break;
                }
            }
            // Counted before SetLockUI runs, from isLock as it stands then.
            int lockedNum = listItemViews.Where(x => x.ResultData.isLock).Count();

            if (lockItemView != null)
            {
                lockItemView.SetLockUI(true);
                lockText.text = lockedNum.ToString();
            }

            return lockedNum;
        }

        /// <summary>
        /// Same as Lock with SetLockUI(false), and the count is read the same way, before the view
        /// changes.
        /// </summary>
        public int Unlock(int id)
        {
            ListItemView lockItemView = null;
            foreach (ListItemView x in listItemViews)
            {
                if (x.ResultData.id == id)
                {
                    lockItemView = x;
                    break;
                }
            }
            int lockedNum = listItemViews.Where(x => x.ResultData.isLock).Count();
            if (lockItemView != null)
            {
                lockItemView.SetLockUI(false);
                lockText.text = lockedNum.ToString();
            }

            return lockedNum;
        }

        /// <summary>
        /// False for an unknown id, otherwise the view's own DeleteGroupShow.
        /// </summary>
        public bool IsDeleteGroupShow(int id)
        {
            ListItemView deleteItemView = null;
            foreach (ListItemView x in listItemViews)
            {
                if (x.ResultData.id == id)
                {
                    deleteItemView = x;
                    break;
                }
            }

            if (deleteItemView == null)
            {
                return false;
            }
            else
            {
                return deleteItemView.DeleteGroupShow;
            }

        }

        /// <summary>
        /// Linear search over the created views; null if none has the id.
        /// </summary>
        public ResultData GetResultData(int id)
        {
            foreach (ListItemView x in listItemViews)
            {
                if (x.ResultData.id == id)
                {
                    return x.ResultData;
                }
            }
            return null;
        }

        public void OnItemViewClick()
        {

        }

        /// <summary>
        /// Showing activates the popup as its clip starts; hiding only plays the hide clip and
        /// leaves the object active. The return is the length of the default clip, Animation.clip,
        /// not of the clip named.
        /// </summary>
        public float SetSnsPopupView(bool enable)
        {
            if (enable == true)
            {
                popupAnimation.Play("ShowNormalPopup");
                snsPopupView.SetActive(enable);
                return popupAnimation.clip.length;
            }
            else
            {
                popupAnimation.Play("HideNormalPopup");
                return popupAnimation.clip.length;
            }
        }

        /// <summary>
        /// Each of the six button methods plays the SnsButtonAnimation clip on its own Animation
        /// and returns that component's default clip length.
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

    }
}
