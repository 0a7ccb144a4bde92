/*
 * Scrolls the given picker to a fixed index when clicked.
 */
using UnityEngine;
using Picker;

public class PickerGotoButton : MonoBehaviour
{
  [SerializeField]
  private int m_Index;

  [SerializeField]
  private MassivePickerScrollRect m_ScrollRect;

  public void OnClick()
  {
    m_ScrollRect.ScrollAt(m_Index, checkRange: false);
  }
}
