/*
 * Recognises a quick leftward drag as a swipe and a press released without any drag as a click,
 * and reports each through a callback set in InitValues. OnBeginDrag records the start point and
 * time, each OnDrag measures distance and speed from that start, and a recognised swipe starts a
 * cooldown during which canSwipe stays false. A delayed SetCanSwipe lifts the cooldown; ResetSwipe
 * schedules it on enable and after each swipe, and OnDisable cancels it.
 */
namespace Alice.Manager.Common
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class SwipeSurfaceManager : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler // スワイプ
    {
        public enum SwipeDirection // スワイプ方向
        {
            None = -1,
            Up = 0,
            Left = 1,
            Down = 2,
            Right = 3
        }

        [Range(0, 250)]
        public float minSwipeDistance = 25f;

        [Range(0, 250)]
        public float minSwipeSpeed = 150f;

        private Vector2 swipeStartPosition;

        private Vector2 swipeEndPosition;

        private float swipeStartTime;

        private float swipeEndTime;

        /// <summary>
        /// Cooldown in seconds before swipes are accepted again; it is 0 until InitValues sets it
        /// to 0.75.
        /// </summary>
        private float inactiveTimeBetweenSwipe;

        private bool canSwipe;

        private Action swipeCallback;

        private Action clickCallback;

        private bool isDrag;

        public void InitValues(float minSwipeDistance, float minSwipeSpeed, Action swipeCallback, Action onViewAction)
        {
            this.minSwipeDistance = minSwipeDistance;
            this.minSwipeSpeed = minSwipeSpeed;
            this.inactiveTimeBetweenSwipe = 0.75f;
            this.swipeCallback = swipeCallback;
            this.clickCallback = onViewAction;
        }

        public void OnEnable()
        {
            ResetSwipe();
        }

        public void OnDisable()
        {
            canSwipe = false;
            // A drag cut off by the disable never gets its end, so the next tap is a click again.
            isDrag = false;
            CancelInvoke(nameof(SetCanSwipe));
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            swipeStartPosition = eventData.position;
            swipeStartTime = Time.time;

            isDrag = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Drags during the cooldown are ignored entirely, so they can neither fire a callback
            // nor restart the cooldown.
            if (!canSwipe)
            {
                return;
            }

            swipeEndPosition = eventData.position;
            swipeEndTime = Time.time;

            // Distance is still measured from the drag start: start (300,100) at 1.0 s and now
            // (250,105) at 1.2 s gives a length of about 50.2 (at least 25) and a speed of about
            // 251 per second (at least 150), and ComputeSwipeDirection calls it Left.
            if (IsSwipe())
            {
                // The cooldown starts for a swipe in any direction, though only Left invokes the
                // callback.
                ResetSwipe();

                if (GetSwipeDirection() == SwipeDirection.Left)
                {
                    swipeCallback();
                }
            }
        }

        private void SetCanSwipe()
        {
            canSwipe = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDrag = false;
        }

        public void ResetSwipe()
        {
            canSwipe = false;
            CancelInvoke(nameof(SetCanSwipe));

            Invoke(nameof(SetCanSwipe), inactiveTimeBetweenSwipe);
        }

        private bool IsSwipe()
        {
            Vector3 swipeDistance = (swipeEndPosition - swipeStartPosition);

            float swipeSpeed = this.GetSwipeSpeed(swipeDistance);

            if (swipeDistance.magnitude < minSwipeDistance)
            {
                return false;
            }

            if (swipeSpeed < minSwipeSpeed)
            {
                return false;
            }

            return true;
        }

        private float GetSwipeSpeed(Vector3 swipeDistance)
        {
            float swipeTime = swipeEndTime - swipeStartTime;

            // Zero elapsed time yields speed 0, so IsSwipe rejects the sample instead of dividing
            // by zero.
            if (swipeTime == 0)
            {
                return 0f;
            }

            return swipeDistance.magnitude / swipeTime;
        }

        private SwipeDirection GetSwipeDirection()
        {
            Vector3 swipeDistance = (swipeEndPosition - swipeStartPosition);

            return ComputeSwipeDirection(swipeDistance.x, swipeDistance.y);
        }

        private SwipeDirection ComputeSwipeDirection(float x, float y)
        {
            // Up and Down are tested first with inclusive bounds, so exact diagonals such as
            // (10,10) or (-10,-10) count as Up or Down, never Left or Right.
            if (y == 0 && x == 0)
                return SwipeDirection.None;

            if (y >= Mathf.Abs(x))
                return SwipeDirection.Up;

            if (y <= -Mathf.Abs(x))
                return SwipeDirection.Down;

            if (x < -Mathf.Abs(y))
                return SwipeDirection.Left;

            if (x > Mathf.Abs(y))
                return SwipeDirection.Right;

            return SwipeDirection.None;
        }

        /// <summary>
        /// Left empty, but Unity's event system only sends pointer-up to objects that also handle
        /// pointer-down.
        /// </summary>
        public void OnPointerDown(PointerEventData pointerEventData)
        {

        }

        public void OnPointerUp(PointerEventData pointerEventData)
        {
            // On release the event system sends pointer-up before end-drag, so isDrag is still set
            // after a drag and no click fires.
            if (!isDrag)
            {
                clickCallback();
            }
        }
    }

}
