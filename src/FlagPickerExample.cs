/*
 * Fills the picker's content with one copy of the item template per flag sprite. Each copy is
 * named after its sprite, and every Image and Text under it shows that sprite and its name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using Picker;

public class FlagPickerExample : MonoBehaviour
{
  [SerializeField]
  private GameObject itemObject;

  [SerializeField]
  private Sprite[] flagIcons;

  [SerializeField]
  private PickerScrollRect pickerScroll;

  void Start()
  {
    RectTransform content = pickerScroll.content;

    foreach (var iconSprite in flagIcons)
    {
      // A sprite named like the template is skipped, so no copy is made for it.
      if (iconSprite.name == itemObject.name)
      {
        continue;
      }

      GameObject itemInstance = Picker.Util.Instantiate(itemObject, content);
      itemInstance.name = iconSprite.name;

      foreach (Image iconImage in itemInstance.GetComponentsInChildren<Image>())
      {
        iconImage.sprite = iconSprite;
      }

      foreach (Text countryText in itemInstance.GetComponentsInChildren<Text>())
      {
        countryText.text = iconSprite.name;
      }
    }
  }
}
