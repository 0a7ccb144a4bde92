/*
 * Sets the attached Text to "Item" followed by the index.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTextFromIndex : MonoBehaviour
{
  protected Text m_Text;

  private void Awake()
  {
    m_Text = GetComponent<Text>();
  }

  public void SetItemText(int i)
  {
    m_Text.text = "Item" + i;
  }
}
