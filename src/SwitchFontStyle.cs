/*
 * Marks the current picker item by its font style. The newly selected item becomes bold italic and
 * the previous one goes back to italic.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchFontStyle : MonoBehaviour
{
  GameObject selected;

  public void OnSelected(GameObject item)
  {
    // Selecting the same item again changes nothing.
    if (selected == item)
    {
      return;
    }

    if (selected != null)
    {
      Text text = selected.GetComponentInChildren<Text>();

      if (text != null)
      {
	      text.fontStyle = FontStyle.Italic;
	    }
    }

    if (item != null)
    {
      Text text = item.GetComponentInChildren<Text>();

      if (text != null)
      {
        text.fontStyle = FontStyle.BoldAndItalic;
      }
    }

    // A null item clears the selection.
    selected = item;
  }
}
