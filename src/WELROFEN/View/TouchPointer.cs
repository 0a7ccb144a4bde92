/*
 * Shows touch and drag effects at the pointer's world position, on an object kept across scene
 * loads. Awake creates hidden child instances of both prefabs. Each Update converts the mouse
 * position through the camera, restarts both effects on a single-touch press and moves the drag
 * effect while the press lasts. isPressed and showEffect are static, so every instance shares
 * them.
 */
namespace WELROFEN.View
{
    using UnityEngine;

    public class TouchPointer : MonoBehaviour
    {
        public GameObject TouchEffectPrefab;
        public GameObject DragEffectPrefab;
        public Camera cameraToSet;

        private static bool showEffect = true;
        private static bool isPressed = false;
        private GameObject _touch;
        private GameObject _drag;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);

            if (cameraToSet == null)
            {
                cameraToSet = FindObjectOfType(typeof(Camera)) as Camera;
            }

            if (TouchEffectPrefab != null)
            {
                _touch = Instantiate(TouchEffectPrefab);
                _touch.transform.parent = this.transform;
                _touch.transform.localPosition = Vector3.zero;
                _touch.transform.localRotation = Quaternion.identity;
                _touch.transform.localScale = Vector3.one;
                _touch.SetActive(false);
            }
            if (DragEffectPrefab != null)
            {
                _drag = Instantiate(DragEffectPrefab);
                _drag.transform.parent = this.transform;
                _drag.transform.localPosition = Vector3.zero;
                _drag.transform.localRotation = Quaternion.identity;
                _drag.transform.localScale = Vector3.one;
                _drag.SetActive(false);
            }
        }

        private void Update()
        {
            // The camera found in Awake may belong to a scene that has since been unloaded.
            if (cameraToSet == null)
            {
                cameraToSet = FindObjectOfType(typeof(Camera)) as Camera;
            }
            Vector3 mousePos = cameraToSet.ScreenToWorldPoint(Input.mousePosition);

            // Input.anyKey also covers held mouse buttons, so the drag effect follows the pointer
            // while the press is held.
            if (isPressed && Input.anyKey)
            {
                if (DragEffectPrefab != null)
                {
                    _drag.transform.position = mousePos;
                }
            }
            if (Input.GetButtonDown("Fire1") && Input.touchCount == 1)
            {
                _touch.transform.position = mousePos;
                // Switching off before on re-enables the effect at the new point even when it was
                // already active.
                _touch.SetActive(false);

                // No effect appears while time is paused or nearly so, with timeScale at or below
                // 0.01.
                if (showEffect && Time.timeScale > 0.01f)
                {
                    _touch.SetActive(true);
                }
                if (DragEffectPrefab != null)
                {
                    _drag.SetActive(false);
                    _drag.transform.position = mousePos;
                    if (showEffect && Time.timeScale > 0.01f)
                    {
                        _drag.SetActive(true);
                    }
                }

                isPressed = true;
            }
            // A press ends on button release or as soon as the touch count is not exactly one, for
            // example with a second finger down.
            if (Input.GetButtonUp("Fire1") || Input.touchCount != 1)
            {
                isPressed = false;
            }
        }
    }
}
