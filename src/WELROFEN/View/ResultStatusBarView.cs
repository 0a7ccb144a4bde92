/*
 * Shows two numbers on a 0 to 100 scale as text, a slider for the first, and two images scaled
 * from 1 to 1.5 by their numbers. SetUI applies everything at once; SetUX sets the text, then
 * animates the slider from 0 and the images from scale 1 in separate coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WELROFEN.View
{
    /// <summary>
    /// 鑑定結果での結果数値表示部分ビュー
    /// </summary>
    public class ResultStatusBarView : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private TimeBarView timeBarView;
        [SerializeField]
        private Text myNumberText;
        [SerializeField]
        private Text partnerNumberText;
        [SerializeField]
        private GameObject myNumberImage;
        [SerializeField]
        private GameObject partnerNumberImage;

        /// <summary>
        /// UI設定
        /// </summary>
        /// <param name="myNumber"></param>
        /// <param name="partnerNumber"></param>
        public void SetUI(int myNumber, int partnerNumber)
        {
            myNumberText.text = myNumber.ToString();
            partnerNumberText.text = partnerNumber.ToString();
            // Mathf.Lerp clamps its t, so 60 gives scale 1.3 and anything above 100 gives 1.5; the
            // slider clamps the value to its own range.
            slider.value = myNumber / 100.0f;

            var myScale = Mathf.Lerp(1.0f, 1.5f, myNumber / 100.0f);
            myNumberImage.transform.localScale = new Vector3(myScale, myScale, 1.0f);

            var partnerScale = Mathf.Lerp(1.0f, 1.5f, partnerNumber / 100.0f);
            partnerNumberImage.transform.localScale = new Vector3(partnerScale, partnerScale, 1.0f);
        }

        /// <summary>
        /// Starts three coroutines on this component and ends at once, so a caller yielding on it
        /// does not wait for barTime or scaleTime; the labels jump to their final numbers
        /// immediately.
        /// </summary>
        public IEnumerator SetUX(int myNumber, int partnerNumber, float barTime, float scaleTime)
        {
            myNumberText.text = myNumber.ToString();
            partnerNumberText.text = partnerNumber.ToString();
            StartCoroutine(ProgressOverTime(myNumber / 100.0f, barTime));

            var myScale = Mathf.Lerp(1.0f, 1.5f, myNumber / 100.0f);
            StartCoroutine(ScaleOverTime(myNumberImage, new Vector3(myScale, myScale, 1.0f), scaleTime));


            var partnerScale = Mathf.Lerp(1.0f, 1.5f, partnerNumber / 100.0f);
            StartCoroutine(ScaleOverTime(partnerNumberImage, new Vector3(partnerScale, partnerScale, 1.0f), scaleTime));
            yield break;
        }

        IEnumerator ScaleOverTime(GameObject obj, Vector3 maxScale, float scaleTime)
        {
            // Always starts from scale 1, whatever the object's current scale.
            var minScale = Vector3.one;
            float currentTime = 0f;
            // The do-while runs once even when the time is zero, but the first step divides 0 by
            // 0, giving NaN in Lerp. The target is written once the time is up, as the last frame
            // can stop short of it, e.g. at 0.98 of the way.
            do
            {
                obj.transform.localScale = Vector3.Lerp(minScale, maxScale, currentTime / scaleTime);
                currentTime += Time.deltaTime;
                yield return null;
            } while (currentTime <= scaleTime);
            obj.transform.localScale = maxScale;
        }

        IEnumerator ProgressOverTime(float to, float progressTime)
        {
            // The slider always starts from 0, not from its current value; the loop and final
            // assignment work as in ScaleOverTime.
            float from = 0f;
            float currentTime = 0f;
            do
            {
                slider.value = Mathf.Lerp(from, to, currentTime / progressTime);
                currentTime += Time.deltaTime;
                yield return null;
            } while (currentTime <= progressTime);
            slider.value = to;
        }

    }
}
