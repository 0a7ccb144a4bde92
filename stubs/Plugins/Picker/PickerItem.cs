// Stand-in for Picker.PickerItem of the UI picker package (not shipped with the scripts): the marker
// component of one picker entry; StringPicker gives it a Text.
using UnityEngine;

namespace Picker
{
    public class PickerItem : MonoBehaviour
    {
    }
}
