// Stand-in for Picker.PickerScrollRect of the UI picker package (not shipped with the scripts): a
// scroll view whose items are the active children of its content, one of them selected and centred.
// There is no drag or inertia here: selecting an item moves the content at once, and the selection
// is reported (onSelectItem) in the LateUpdate of the frame, as a scroll rect reports the item that
// has come to rest in the middle.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Picker
{
    /// <summary>Scroll direction; the int value is the axis index (0 x, 1 y).</summary>
    public enum PickerLayout
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class PickerScrollRect : MonoBehaviour
    {
        [Serializable]
        public class SelectItemEvent : UnityEvent<GameObject> { }

        /// <summary>Holds the items; it moves so that the selected item sits at the centre.</summary>
        public RectTransform content;

        public PickerLayout layout = PickerLayout.Vertical;

        /// <summary>Item selected once items first appear.</summary>
        public InitialPosition initialPosition = InitialPosition.FirstItem;

        /// <summary>Index used by InitialPosition.SelectItemIndex.</summary>
        public int initialPositionItemIndex;

        /// <summary>Sent with the selected item's GameObject (null when the items are gone).</summary>
        public SelectItemEvent onSelectItem = new SelectItemEvent();

        GameObject m_Selected;
        GameObject m_Reported;
        int m_SelectedIndex = -1;

        public GameObject selectedItem
        {
            get { return m_Selected; }
        }

        /// <summary>Position of the selected item among the active items, -1 when none.</summary>
        public int selectedItemIndex
        {
            get { return m_SelectedIndex; }
        }

        /// <summary>The active items in order, laid out along the axis.</summary>
        public List<GameObject> GetItems()
        {
            List<GameObject> items = new List<GameObject>();
            foreach (RectTransform item in Arrange())
            {
                items.Add(item.gameObject);
            }
            return items;
        }

        /// <summary>Selects the item at index among the active items (clamped to them).</summary>
        public void SelectItemAt(int index)
        {
            List<RectTransform> items = Arrange();
            if (items.Count > 0)
            {
                Select(items, Mathf.Clamp(index, 0, items.Count - 1));
            }
        }

        /// <summary>Selects item when it is one of the active items; otherwise nothing changes.</summary>
        public void ScrollToItem(GameObject item)
        {
            List<RectTransform> items = Arrange();
            int index = items.FindIndex(t => t.gameObject == item);
            if (index >= 0)
            {
                Select(items, index);
            }
        }

        protected virtual void LateUpdate()
        {
            List<RectTransform> items = Arrange();
            int index = m_Selected == null ? -1 : items.FindIndex(t => t.gameObject == m_Selected);
            if (index < 0 && items.Count > 0)
            {
                // First items: the initial position; a removed selection: the item now at its place.
                index = m_SelectedIndex < 0 ? InitialIndex(items) : Mathf.Min(m_SelectedIndex, items.Count - 1);
            }
            Select(items, index);

            if (m_Selected != m_Reported)
            {
                m_Reported = m_Selected;
                onSelectItem.Invoke(m_Selected);
            }
        }

        List<RectTransform> Arrange()
        {
            if (content == null)
            {
                return new List<RectTransform>();
            }
            PickerLayoutGroup group = content.GetComponent<PickerLayoutGroup>();
            return group != null ? group.Arrange((int)layout) : PickerLayoutGroup.Arrange(content, (int)layout, 0f);
        }

        void Select(List<RectTransform> items, int index)
        {
            m_SelectedIndex = index;
            if (index < 0)
            {
                m_Selected = null;
                return;
            }
            RectTransform item = items[index];
            m_Selected = item.gameObject;
            Vector2 position = content.anchoredPosition;
            if (layout == PickerLayout.Horizontal)
            {
                position.x = -item.localPosition.x;
            }
            else
            {
                position.y = -item.localPosition.y;
            }
            content.anchoredPosition = position;
        }

        int InitialIndex(List<RectTransform> items)
        {
            switch (initialPosition)
            {
                case InitialPosition.MiddleItem:
                    return items.Count / 2;
                case InitialPosition.LastItem:
                    return items.Count - 1;
                case InitialPosition.SelectItemIndex:
                    return Mathf.Clamp(initialPositionItemIndex, 0, items.Count - 1);
                case InitialPosition.NearItem:
                    // The item nearest to the centre at the content's present position.
                    int nearest = 0;
                    float best = float.MaxValue;
                    for (int i = 0; i < items.Count; i++)
                    {
                        float distance = layout == PickerLayout.Horizontal
                            ? Mathf.Abs(items[i].localPosition.x + content.anchoredPosition.x)
                            : Mathf.Abs(items[i].localPosition.y + content.anchoredPosition.y);
                        if (distance < best)
                        {
                            best = distance;
                            nearest = i;
                        }
                    }
                    return nearest;
                default:
                    return 0;
            }
        }
    }
}
