/*
 * Reports a tall screen when height divided by width is at least 1.93.
 */
namespace WELROFEN.Util
{
    using UnityEngine;

    public class ViewUtil
    {
        public static bool IsIphoneX()
        {
            return (float)Screen.height / Screen.width >= longSizeAspectRatio;
        }

        static float longSizeAspectRatio = 1.93f;
    }
}
