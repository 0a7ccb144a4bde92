// Stand-in for Picker.MassivePickerScrollRect of the UI picker package (not shipped with the
// scripts): a picker column over itemCount virtual items (0..itemCount-1) of which only a few, made
// from a template, exist at a time around the selection. Each shown item gets its index: its Text
// gets GetText(columnIndex, index) from the ExampleMassiveStringPicker above the column, then every
// script on it that has SetItemText(int) gets the index. No drag or inertia: ScrollAt moves at once;
// the items are refreshed and the change reported (onSelectItem, then callback) in the frame's
// LateUpdate, so a hidden column reports once it is shown.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Picker
{
    public class MassivePickerScrollRect : MonoBehaviour
    {
        [Serializable]
        public class SelectIndexEvent : UnityEvent<int> { }

        /// <summary>Parent of the shown items; this object when not set.</summary>
        public RectTransform content;

        public PickerLayout layout = PickerLayout.Vertical;

        /// <summary>Number of items the column scrolls over.</summary>
        public int itemCount;

        /// <summary>Template of the shown items (keep it inactive or outside content).</summary>
        public GameObject itemSource;

        /// <summary>Column passed to ExampleMassiveStringPicker.GetText.</summary>
        public int columnIndex;

        /// <summary>How many items exist at a time, centred on the selection.</summary>
        public int visibleItemCount = 5;

        /// <summary>Sent with the new index when the selection changes.</summary>
        public SelectIndexEvent onSelectItem = new SelectIndexEvent();

        /// <summary>Run after onSelectItem on each change.</summary>
        public Action callback;

        int m_Selected;
        int m_Reported = -1;
        bool m_Dirty = true;
        readonly List<GameObject> m_Items = new List<GameObject>();

        public int GetSelectedItemIndex()
        {
            return m_Selected;
        }

        /// <summary>The shown item at the centre (null before the column has been shown).</summary>
        public GameObject selectedItem
        {
            get
            {
                int slot = visibleItemCount / 2;
                return slot < m_Items.Count ? m_Items[slot] : null;
            }
        }

        /// <summary>
        /// Selects index. With checkRange it is clamped to 0..itemCount-1 first; without, the scroll
        /// runs to it and stops at the end of the items, so an index past either end ends there too.
        /// </summary>
        public void ScrollAt(int index, bool checkRange = true)
        {
            m_Selected = Mathf.Clamp(index, 0, Mathf.Max(itemCount - 1, 0));
            m_Dirty = true;
        }

        protected virtual void LateUpdate()
        {
            if (m_Dirty)
            {
                m_Dirty = false;
                Refresh();
            }
            if (m_Reported != m_Selected)
            {
                m_Reported = m_Selected;
                onSelectItem.Invoke(m_Selected);
                if (callback != null)
                {
                    callback();
                }
            }
        }

        void Refresh()
        {
            if (itemSource == null)
            {
                return;
            }
            RectTransform parent = content != null ? content : (RectTransform)transform;
            while (m_Items.Count < visibleItemCount)
            {
                m_Items.Add(Util.Instantiate(itemSource, parent));
            }

            ExampleMassiveStringPicker strings = GetComponentInParent<ExampleMassiveStringPicker>();
            int axis = (int)layout;
            float size = PickerLayoutGroup.ItemSize((RectTransform)itemSource.transform, axis);
            int half = visibleItemCount / 2;
            for (int slot = 0; slot < m_Items.Count; slot++)
            {
                GameObject item = m_Items[slot];
                int index = m_Selected - half + slot;
                if (item == null)
                {
                    continue;
                }
                bool shown = index >= 0 && index < itemCount;
                item.SetActive(shown);
                if (!shown)
                {
                    continue;
                }

                // The selection sits at the centre; later items follow to the right or below.
                Vector3 position = item.transform.localPosition;
                if (axis == 0)
                {
                    position.x = (slot - half) * size;
                }
                else
                {
                    position.y = -(slot - half) * size;
                }
                item.transform.localPosition = position;

                if (strings != null)
                {
                    Text text = item.GetComponentInChildren<Text>();
                    if (text != null)
                    {
                        text.text = strings.GetText(columnIndex, index);
                    }
                }
                SendItemText(item, index);
            }
        }

        static void SendItemText(GameObject item, int index)
        {
            foreach (MonoBehaviour script in item.GetComponentsInChildren<MonoBehaviour>())
            {
                MethodInfo method = script.GetType().GetMethod("SetItemText",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(int) }, null);
                if (method != null)
                {
                    method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, new object[] { index }, null);
                }
            }
        }
    }
}
