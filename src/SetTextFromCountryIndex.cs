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
    // i must be within CountryNames, or the lookup throws.
    string str = ExampleCountryNameItem.CountryNames[i];
    m_Text.text = str;
  }
}
