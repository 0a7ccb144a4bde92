/*
 * Shows each picker item's string in a Text on the item. The first call adds the Text: black,
 * centred and sized to fit. Later calls only replace its text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picker
{
    [System.Serializable]
    public class StringList : ItemList<string> { }

    [AddComponentMenu("UI/Picker/StringPicker", 1030)]    // Add to the Component menu
    public class StringPicker : Picker<PickerItem, string, StringList> {
        [SerializeField]
        Font m_Font = null;
        
        protected override void SetParameter(PickerItem item, string param) {
            Text text = item.GetComponent<Text>();
            if (text == null) {
                text = item.gameObject.AddComponent<Text>();
                text.resizeTextForBestFit = true;
                text.color = Color.black;
                text.alignment = TextAnchor.MiddleCenter;

                // With m_Font unset, the new Text keeps whatever font AddComponent gave it.
                if( m_Font != null ){
                    text.font = m_Font;
                }
            }
            text.text = param;
        }
    }
}
