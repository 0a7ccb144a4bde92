/*
 * Picker layout group that adds only a zoomItemParent transform, assignable from the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picker
{
    [AddComponentMenu("UI/Picker/ZoomPickerLayoutGroup", 1010)]    // Add to the Component menu
    [DisallowMultipleComponent]
    public class ZoomPickerLayoutGroup : PickerLayoutGroup
    {
        public Transform zoomItemParent;
    }
}
