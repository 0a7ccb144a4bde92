// Stand-in for Picker.Util of the UI picker package (not shipped with the scripts): the one helper the
// scripts call, making a copy of an item template under a picker's content.
using UnityEngine;

namespace Picker
{
    public static class Util
    {
        /// <summary>
        /// Clones original (its whole tree), puts the copy under parent keeping its local position
        /// and size, and makes it active (a template may be kept hidden).
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject item = Object.Instantiate(original);
            item.transform.SetParent(parent, false);
            item.SetActive(true);
            return item;
        }
    }
}
