/*
 * Sets the attached Text to the country name at the given index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTextFromCountryIndex : MonoBehaviour {
  protected Text m_Text;

  private void Awake()
  {
    m_Text = GetComponent<Text>();
  }

  public void SetItemText(int i)
  {
    m_Text.text = ExampleCountryNameItem.CountryNames[i];
  }
}
