/*
 * A demo menu kept across scene loads. The clicked button is shown bold and disabled, all other
 * buttons go back to normal, and the scene whose name matches the button's name is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PickerDemoController : MonoBehaviour
{
  private List<Button> m_DemoButtons;

  void Awake()
  {
    m_DemoButtons = GetComponentsInChildren<Button>().ToList();
    DontDestroyOnLoad(gameObject);
    // Opens the "CustomSkinDemo" scene first. First() throws if no button has that name.
    OnClickButton(m_DemoButtons.Where(button => button.name == "CustomSkinDemo").First());
  }

  private static void LoadScene(string name)
  {
    SceneManager.LoadScene(name);
  }

  public void OnClickButton(Button button)
  {
	  foreach (var b in m_DemoButtons)
	  {
      Text label = b.GetComponentInChildren<Text>();
 
	    if (b == button)
	    {
	      label.fontStyle = FontStyle.Bold;
	      b.interactable = false;
	    }
	    else
	    {
	      label.fontStyle = FontStyle.Normal;
          b.interactable = true;
	    }
	  }

    LoadScene(button.name);
  }
}
