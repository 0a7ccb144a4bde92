/*
 * Lets a UI handle drag its parent around, with at most one up-side drag and one down-side drag at
 * a time across all instances. OnBeginDrag claims that side's static flag and plays a sound.
 * OnDrag moves the parent by three quarters of the pointer motion and clamps it to its half of the
 * area. OnEndDrag, OnDisable and OnDestroy clear the flag again. isUp must be set before any drag,
 * since it picks both the flag and the vertical range.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using WELROFEN.Util;

public class UIElementDragger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool isUp { get; set; }

    /// <summary>
    /// Shared by every dragger on the same side; 1 means a drag on that side is under way, so any
    /// later drag on that side is refused until it clears.
    /// </summary>
    private static int draggingUpCnt = 0;
    private static int draggingDownCnt = 0;
    private bool dragging = false;
    private bool canDrag = false;
    private RectTransform m_rectTransform;

    private void Awake()
    {
        m_rectTransform = transform.parent.GetComponent<RectTransform>();
    }

    public void OnBeginDrag(PointerEventData pointerEventData)
    {
        if (isUp)
        {
            if (draggingUpCnt == 0)
            {
                // The += raises the counter from 0 to 1, and the clamp keeps it at 1.
                draggingUpCnt = Mathf.Clamp(draggingUpCnt += 1, 0, 1);
                canDrag = true;
            }
            else
            {
                return;
            }
        }
        else
        {
            if (draggingDownCnt == 0)
            {
                draggingDownCnt = Mathf.Clamp(draggingDownCnt += 1, 0, 1);
                canDrag = true;
            }
            else
            {
                return;
            }
        }

        SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_2, false, false);
    }

    public void OnDrag(PointerEventData pointerEventData)
    {
        if (!canDrag)
        {
            return;
        }

        // For example, a pointer delta of (10, -4) moves the parent by (7.5, -3).
        m_rectTransform.localPosition +=
        new Vector3(pointerEventData.delta.x * 0.75f,
                    pointerEventData.delta.y * 0.75f,
                    0);

        // Up handles stay between y 0 and 630, and down handles between -630 and 0, with x kept
        // within 330 either way and z reset to 0. An up-side parent pushed to y -2 lands back on
        // 0.
        transform.parent.localPosition = new Vector3(
            Mathf.Clamp(transform.parent.localPosition.x, -330f, 330f),
            isUp ? Mathf.Clamp(transform.parent.localPosition.y, 0f, 630f) : Mathf.Clamp(transform.parent.localPosition.y, -630f, 0f),
            0
        );

    }

    public void OnEndDrag(PointerEventData pointerEventData)
    {
        // Only the drag that holds the flag clears it; a rejected drag's end leaves it set.
        if (!canDrag)
        {
            return;
        }

        if (isUp)
        {
            // Negating 1 and clamping to 0..1 always gives 0, which clears the flag.
            draggingUpCnt = Mathf.Clamp(-draggingUpCnt, 0, 1);
        }
        else
        {
            draggingDownCnt = Mathf.Clamp(-draggingDownCnt, 0, 1);
        }

        canDrag = false;
    }

    private void OnDisable()
    {
        if (isUp)
        {
            draggingUpCnt = Mathf.Clamp(-draggingUpCnt, 0, 1);
        }
        else
        {
            draggingDownCnt = Mathf.Clamp(-draggingDownCnt, 0, 1);
        }

        canDrag = false;

    }

    private void OnDestroy()
    {
        if (isUp)
        {
            draggingUpCnt = Mathf.Clamp(-draggingUpCnt, 0, 1);
        }
        else
        {
            draggingDownCnt = Mathf.Clamp(-draggingDownCnt, 0, 1);
        }

        canDrag = false;
    }

}
