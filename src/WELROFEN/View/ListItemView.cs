/*
 * Fills one list row from a ResultData: two sex icons, name, date, score percentage and a locked
 * or unlocked appearance. Button clicks and a tap on the SwipeSurfaceManager report the row's id
 * through callbacks passed to SetUI. A left swipe slides out a delete group, and any mouse press
 * while it is out slides it back, with the open flag clearing 0.5 s later. DestroyAnimation
 * enables an animator and removes the row one second later.
 */
namespace WELROFEN.View
{
    using Alice.Manager.Common;
    using Data;
    using WELROFEN.Util;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class ListItemView : MonoBehaviour
    {
        #region SerializeField

        [SerializeField]
        private Image ownMaleImage;
        [SerializeField]
        private Image ownFemaleImage;
        [SerializeField]
        private Image otherMaleImage;
        [SerializeField]
        private Image otherFemaleImage;
        [SerializeField]
        private Image otherMaleImage2;
        [SerializeField]
        private Image otherFemaleImage2;

        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text dateText;
        [SerializeField]
        private Text scoreText;

        [SerializeField]
        private Button viewButton;
        [SerializeField]
        private Button deleteButton;

        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Image backgroundLockImage;
        [SerializeField]
        private Image lockImage;
        [SerializeField]
        private Image unLockImage;
        [SerializeField]
        private Button lockButton;
        [SerializeField]
        private Button unlockButton;

        [SerializeField]
        private SwipeSurfaceManager swipeSurfaceManager;
        [SerializeField]
        private Animation deleteGroupAnimation;
        [SerializeField]
        private Animator deleteAnimator;

        private bool deleteGroupIsOn = false;

        #endregion

        #region Property

        public ResultData ResultData { get; private set; }

        public bool DeleteGroupShow
        {
            get { return deleteGroupIsOn; }
        }

        #endregion

        public void SetUI(ResultData resultData, Action<int> onViewAction, Action<int> onDeleteAction, Action<int> onLockAction, Action<int> onUnlockAction)
        {
            // Any self sex other than Male, None included, takes the female branch; the partner
            // icon is picked the same way, using the second image variant when both share a sex.
            if (resultData.selfInputData.SexType == DataDefine.SexType.Male)
            {
                this.ownMaleImage.gameObject.SetActive(true);

                if (resultData.partnerInputData.SexType == DataDefine.SexType.Male)
                {
                    this.otherMaleImage2.gameObject.SetActive(true);
                }
                else
                {
                    this.otherFemaleImage.gameObject.SetActive(true);
                }
            }
            else
            {
                this.ownFemaleImage.gameObject.SetActive(true);

                if (resultData.partnerInputData.SexType == DataDefine.SexType.Male)
                {
                    this.otherMaleImage.gameObject.SetActive(true);
                }
                else
                {
                    this.otherFemaleImage2.gameObject.SetActive(true);
                }
            }

            this.nameText.text = resultData.nameData;
            this.dateText.text = resultData.dateString;
            // A loveRate of 85 shows as 85%.
            this.scoreText.text = string.Format("{0}%", resultData.loveRate);

            // Locked rows hide the swipe surface and the delete group, so they cannot be swiped
            // open.
            this.lockImage.gameObject.SetActive(resultData.isLock);
            this.lockButton.gameObject.SetActive(resultData.isLock);
            this.unLockImage.gameObject.SetActive(!resultData.isLock);
            this.unlockButton.gameObject.SetActive(!resultData.isLock);
            this.backgroundImage.gameObject.SetActive(!resultData.isLock);
            this.backgroundLockImage.gameObject.SetActive(resultData.isLock);
            this.swipeSurfaceManager.gameObject.SetActive(!resultData.isLock);
            this.deleteGroupAnimation.gameObject.SetActive(!resultData.isLock);

            this.viewButton.onClick.AddListener(() => { onViewAction(resultData.id); });
            this.deleteButton.onClick.AddListener(() => { onDeleteAction(resultData.id); });
            // The button shown while locked requests unlock, and the one shown while unlocked
            // requests lock.
            this.lockButton.onClick.AddListener(() => { onUnlockAction(resultData.id); });
            this.unlockButton.onClick.AddListener(() => { onLockAction(resultData.id); });

            this.ResultData = resultData;

            // A tap on the swipe surface that is not a drag opens the result, just like the view
            // button.
            swipeSurfaceManager.InitValues(25f, 150f, OnSwipe, () => { onViewAction(resultData.id); });
        }

        /// <summary>
        /// Applies the same lock-dependent visibility as SetUI without touching text, icons or
        /// listeners.
        /// </summary>
        public void SetLockUI(bool toLock)
        {
            this.lockImage.gameObject.SetActive(toLock);
            this.lockButton.gameObject.SetActive(toLock);
            this.unLockImage.gameObject.SetActive(!toLock);
            this.unlockButton.gameObject.SetActive(!toLock);
            this.backgroundImage.gameObject.SetActive(!toLock);
            this.backgroundLockImage.gameObject.SetActive(toLock);
            this.swipeSurfaceManager.gameObject.SetActive(!toLock);
            this.deleteGroupAnimation.gameObject.SetActive(!toLock);
        }

        public void OnSwipe()
        {
            // Ignored while the group is out or still closing, since the flag clears only 0.5 s
            // after a close starts.
            if (!deleteGroupIsOn)
            {
                deleteGroupAnimation.Play("DeleteButtonOnAnimation");
                deleteGroupIsOn = true;
                SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_14, false, false);
            }
        }

        void Update()
        {
            // Any left mouse press anywhere closes the group, not only a press on this row.
            if (Input.GetMouseButtonDown(0) && deleteGroupIsOn)
            {
                deleteGroupAnimation.Play("DeleteButtonOffAnimation");
                StartCoroutine(DeleteButtonOffAnimationCallback());
            }
        }

        IEnumerator DeleteButtonOffAnimationCallback()
        {
            // Half a second passes before a swipe may open the group again.
            yield return new WaitForSeconds(0.5f);
            deleteGroupIsOn = false;
            yield break;
        }

        public void DestroyAnimation()
        {
            // The object is destroyed after a fixed 1 s, whatever the lengths of the animator's
            // states.
            this.deleteAnimator.enabled = true;

            Invoke(nameof(this.DestroyAnimationCallback), 1.0f);
        }

        private void DestroyAnimationCallback()
        {
            Destroy(gameObject);
        }
    }
}
