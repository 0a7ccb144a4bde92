/*
 * Drives the title screen in one of two modes, where isAfter picks which start button and button
 * group are active. Init must run first. When the button appear animation is on, the input mask
 * stays until InitCallback hides it two seconds later; otherwise it is hidden at once. Pressed
 * start and marriage buttons are replaced by animated copies, the link texts turn blue with an
 * image while held, and the button methods return clip lengths that callers can wait on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WELROFEN.View
{
    public class TitleView : MonoBehaviour
    {
        [SerializeField]
        private GameObject infoPopupView;
        [SerializeField]
        private Text snsText;
        [SerializeField]
        private Image snsTextImage;
        [SerializeField]
        private Text link1Text;
        [SerializeField]
        private Image link1TextImage;
        [SerializeField]
        private Text link2Text;
        [SerializeField]
        private Image link2TextImage;
        [SerializeField]
        private GameObject beforeStartButton;
        [SerializeField]
        private GameObject beforeStartButtonAnim;
        [SerializeField]
        private GameObject afterStartButton;
        [SerializeField]
        private GameObject afterStartButtonAnim;
        [SerializeField]
        private GameObject marriageButton;
        [SerializeField]
        private GameObject marriageButtonAnim;
        [SerializeField]
        private GameObject beforeButtonGroup;
        [SerializeField]
        private GameObject afterButtonGroup;
        [SerializeField]
        private Animation beforeInfoButtonAnimation;
        [SerializeField]
        private Animation afterInfoButtonAnimation;
        [SerializeField]
        private Animation listButtonAnimation;
        [SerializeField]
        private Animation twitterButtonAnimation;
        [SerializeField]
        private Animation instaButtonAnimation;
        [SerializeField]
        private Animation lineButtonAnimation;
        [SerializeField]
        private Animation popupAnimation;
        [SerializeField]
        private Animator buttonAppearAnimation;
        /// <summary>
        /// Read-only access to the constant strings declared at the end of the class.
        /// </summary>
        public string SnsUrl { get { return snsStr; } }
        public string Link1Url { get { return link1Str; } }
        public string Link2Url { get { return link2Str; } }

        /// <summary>
        /// In after mode the marriage button is shown too; in before mode the mask is always hidden
        /// straight away.
        /// </summary>
        public void Init(bool isAfter,bool showButtonAppearAnimation)
        {
            if (isAfter)
            {
                afterStartButton.SetActive(true);
                afterStartButtonAnim.SetActive(false);
                marriageButton.SetActive(true);
                marriageButtonAnim.SetActive(false);
                // The Animator runs only while the appear animation is wanted, and InitCallback
                // turns it off again.
                buttonAppearAnimation.enabled = showButtonAppearAnimation;
                if (showButtonAppearAnimation)
                {
                    // Invoke finds the method by its name, so renaming InitCallback breaks this
                    // without a compile error. The two seconds are fixed and are not read from the
                    // animation.
                    Invoke("InitCallback", 2.0f);
                }
                else
                {
                    SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
                }
            }
            else
            {
                beforeStartButton.SetActive(true);
                beforeStartButtonAnim.SetActive(false);
                SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
            }

            beforeButtonGroup.SetActive(!isAfter);
            afterButtonGroup.SetActive(isAfter);

            // The SNS text shows the same string that SnsUrl returns.
            snsText.text = snsStr;
        }

        /// <summary>
        /// Ends the delayed start from Init: it hides the mask and turns the Animator off.
        /// </summary>
        private void InitCallback()
        {
            SingletonMonoBehaviour<UIMaskManager>.Instance.HideMask();
            buttonAppearAnimation.enabled = false;
        }

        /// <summary>
        /// Swaps the static start button for its animated copy. No method in this class swaps it
        /// back except Init.
        /// </summary>
        public void PlayButtonStartAnimation(bool isAfter)
        {
            if (isAfter)
            {
                afterStartButton.SetActive(false);
                afterStartButtonAnim.SetActive(true);
            }
            else
            {
                beforeStartButton.SetActive(false);
                beforeStartButtonAnim.SetActive(true);
            }

        }

        public void PlayMarriageButtonAnimation()
        {
            marriageButton.SetActive(false);
            marriageButtonAnim.SetActive(true);
        }

        /// <summary>
        /// Plays the long popup's show or hide clip. In both cases the returned wait is the default
        /// clip length of afterInfoButtonAnimation.
        /// </summary>
        public float SetInfoPopupView(bool enable)
        {
            if (enable)
            {
                popupAnimation.Play("ShowLongPopup");
                return afterInfoButtonAnimation.clip.length;
            }
            else
            {
                popupAnimation.Play("HideLongPopup");
                return afterInfoButtonAnimation.clip.length;
            }
        }

        /// <summary>
        /// When pressed, the text is blue and its image is shown; when released, the text is white
        /// and the image is hidden. Both Link methods work the same way.
        /// </summary>
        public void SetSnsText(bool isDown)
        {
            snsText.color = isDown ? Color.blue : Color.white;
            snsTextImage.gameObject.SetActive(isDown);
        }

        public void SetLink1Text(bool isDown)
        {
            link1Text.color = isDown ? Color.blue : Color.white;
            link1TextImage.gameObject.SetActive(isDown);
        }

        public void SetLink2Text(bool isDown)
        {
            link2Text.color = isDown ? Color.blue : Color.white;
            link2TextImage.gameObject.SetActive(isDown);
        }

        /// <summary>
        /// isAfter picks the info button of the active group, matching the group chosen in Init.
        /// </summary>
        public float PlayInfoButtonAnimation(bool isAfter)
        {
            if (!isAfter)
            {
                beforeInfoButtonAnimation.Play("NormalButtonAnimation");
                return beforeInfoButtonAnimation.clip.length;
            }
            else
            {
                afterInfoButtonAnimation.Play("NormalButtonAnimation");
                return afterInfoButtonAnimation.clip.length;
            }
        }

        public float PlayListButtonAnimation()
        {
            listButtonAnimation.Play("NormalButtonAnimation");
            return listButtonAnimation.clip.length;
        }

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

        /// <summary>
        /// Constant strings read through the Url properties.
        /// </summary>
        const string snsStr = "https://wiki.dengekionline.com/cross-summoner/";
        const string link1Str = "http://www.studio.example/";
        const string link2Str = "http://placeholder.co.jp/";

    }
}
