// Stand-in for Picker.Picker<TItem, TParam, TList> of the UI picker package (not shipped with the
// scripts): the base of list-driven pickers such as StringPicker. On Start it makes one item per
// list entry under its PickerScrollRect's content and lets the subclass fill it (SetParameter).
using UnityEngine;

namespace Picker
{
    public abstract class Picker<TItem, TParam, TList> : MonoBehaviour
        where TItem : Component
        where TList : ItemList<TParam>, new()
    {
        /// <summary>The entries, one item each.</summary>
        [SerializeField]
        protected TList m_ItemList = new TList();

        /// <summary>The scroll rect whose content gets the items; this object's own when not set.</summary>
        [SerializeField]
        protected PickerScrollRect m_ScrollRect;

        /// <summary>Template cloned for each item; when not set each item is a new object with a TItem.</summary>
        [SerializeField]
        protected GameObject m_ItemSource;

        protected virtual void Start()
        {
            if (m_ScrollRect == null)
            {
                m_ScrollRect = GetComponent<PickerScrollRect>();
            }
            if (m_ScrollRect == null || m_ScrollRect.content == null || m_ItemList == null)
            {
                return;
            }

            for (int i = 0; i < m_ItemList.items.Count; i++)
            {
                GameObject itemObject;
                if (m_ItemSource != null)
                {
                    itemObject = Util.Instantiate(m_ItemSource, m_ScrollRect.content);
                }
                else
                {
                    itemObject = new GameObject("Item" + i);
                    itemObject.transform.SetParent(m_ScrollRect.content, false);
                }

                TItem item = itemObject.GetComponent<TItem>();
                if (item == null)
                {
                    item = itemObject.AddComponent<TItem>();
                }
                SetParameter(item, m_ItemList.items[i]);
            }
        }

        protected abstract void SetParameter(TItem item, TParam param);
    }
}
