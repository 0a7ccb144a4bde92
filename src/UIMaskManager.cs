/*
 * Turns one serialized mask object on and off; the views call HideMask once their opening steps
 * end.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMaskManager : SingletonMonoBehaviour<UIMaskManager>
{
    [SerializeField]
    private GameObject uiMask;

    public void ShowMask()
    {
        uiMask.SetActive(true);
    }

    public void HideMask()
    {
        uiMask.SetActive(false);
    }

}
