// Stand-in for Picker.PickerLayoutGroup of the UI picker package (not shipped with the scripts): the
// layout component on a picker's content. It lines the active children up along the scroll axis;
// PickerScrollRect calls it (ZoomPickerLayoutGroup derives from it and only adds a field).
using System.Collections.Generic;
using UnityEngine;

namespace Picker
{
    public class PickerLayoutGroup : MonoBehaviour
    {
        /// <summary>Size along the axis of an item whose sizeDelta there is 0.</summary>
        public const float DefaultItemSize = 100f;

        /// <summary>Gap between two items.</summary>
        public float spacing;

        /// <summary>
        /// Places this object's active children one after another along axis (0: x, rightwards;
        /// 1: y, downwards), each centred in its slot, and returns them in order.
        /// </summary>
        public virtual List<RectTransform> Arrange(int axis)
        {
            return Arrange((RectTransform)transform, axis, spacing);
        }

        public static List<RectTransform> Arrange(RectTransform content, int axis, float spacing)
        {
            List<RectTransform> items = new List<RectTransform>();
            float offset = 0f;
            for (int i = 0; i < content.childCount; i++)
            {
                RectTransform item = (RectTransform)content.GetChild(i);
                if (!item.gameObject.activeSelf)
                {
                    continue;
                }
                float size = ItemSize(item, axis);
                float centre = offset + size / 2f;
                Vector3 position = item.localPosition;
                if (axis == 0)
                {
                    position.x = centre;
                }
                else
                {
                    position.y = -centre;
                }
                item.localPosition = position;
                offset += size + spacing;
                items.Add(item);
            }
            return items;
        }

        public static float ItemSize(RectTransform item, int axis)
        {
            float size = axis == 0 ? item.sizeDelta.x : item.sizeDelta.y;
            return size > 0f ? size : DefaultItemSize;
        }
    }
}
