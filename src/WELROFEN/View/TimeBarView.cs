/*
 * Drains or fills an Image's fillAmount linearly over a given time with a coroutine, optionally
 * running a callback when it ends.
 */
namespace WELROFEN.View
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using System;

    public class TimeBarView : MonoBehaviour
    {
        public Image TimeBarImage;

        private IEnumerator _timeBarCoroutine;
        private Action _callback;

        public void TimeBarStart(float time, Action callback = null)
        {
            this._timeBarCoroutine = this.timeBarNotification(time);
            // Only this overload keeps a callback; the other clears it so an earlier one is not
            // run.
            this._callback = callback;

            this.TimeBarImage.color = Color.white;
            this.TimeBarImage.fillAmount = 1f;

            this.StartCoroutine(this._timeBarCoroutine);
        }

        public void TimeBarStart(float time, float from, float to)
        {
            this._timeBarCoroutine = this.timeBarNotification(time, from, to);
            this._callback = null;

            this.TimeBarImage.color = Color.white;
            this.TimeBarImage.fillAmount = from;

            this.StartCoroutine(this._timeBarCoroutine);
        }

        private IEnumerator timeBarNotification(float time, float from = 1f, float to = 0f)
        {
            float progress = 0f;

            while (progress < 1f)
            {
                // Each frame adds smoothDeltaTime / time, so time 2 at about 60 frames per second
                // ends after roughly 120 frames; clamping keeps the last, overshooting step at
                // exactly to.
                progress += Time.smoothDeltaTime / time;
                TimeBarImage.fillAmount = Mathf.Lerp(from, to, Mathf.Clamp01(progress));
                yield return null;
            }

            if (_callback != null)
                _callback();
        }

        public void TimeBarStop()
        {
            if (_timeBarCoroutine != null)
            {
                // Stops only the coroutine from the latest start, and the callback does not run.
                this.StopCoroutine(_timeBarCoroutine);
                _timeBarCoroutine = null;
            }
        }
    }

}
