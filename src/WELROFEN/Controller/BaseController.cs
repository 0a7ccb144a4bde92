/*
 * Base for scene controllers that carries state across scenes in statics: result mode, extraPoint,
 * a title-button flag and the CommonController. Awake sets each listed CanvasScaler's width/height
 * match to iPhoneXScaleFactor when ViewUtil.IsIphoneX() is true. TakeCapture saves a screenshot to
 * imagePath and waits for the file to appear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Util;
using WELROFEN.Define;

namespace WELROFEN.Controller
{
    public class BaseController : MonoBehaviour
    {
        protected static ResultController.ResultMode resultMode;
        protected static int extraPoint;
        protected static bool showTitleSceneButtonAnimation;
        [SerializeField] protected GameObject popupPanel;
        [SerializeField] private CanvasScaler[] canvasScalers;

        [SerializeField] protected float iPhoneXScaleFactor = 0.3f;

        private static CommonController commonController;
        protected static CommonController CommonController
        {
            get { return commonController; }
            set { commonController = value; }
        }

        protected string imagePath { get { return Application.persistentDataPath + "/image.png"; } }

        protected void Awake()
        {
            if (ViewUtil.IsIphoneX())
            {
                foreach (var canvasScaler in canvasScalers)
                {
                    canvasScaler.matchWidthOrHeight = iPhoneXScaleFactor;
                }
            }
        }

        protected System.Collections.IEnumerator TakeCapture(System.Action callback)
        {
            // Deleting first means a file left from an earlier capture cannot end the wait before
            // the new one is written.
            System.IO.File.Delete(imagePath);
            ScreenCapture.CaptureScreenshot("image.png");

            while (true)
            {
                if (System.IO.File.Exists(imagePath))
                {
                    break;
                }
                // Polls once per frame; callback runs only once the file exists.
                yield return null;
            }
            callback();
        }
    }
}
