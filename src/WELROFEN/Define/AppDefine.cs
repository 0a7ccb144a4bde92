/*
 * Lists the app's scenes as ints, starting at 0 with CommonScene and counting up by one for each
 * scene after it.
 */
namespace WELROFEN.Define
{
    public static class AppDefine
    {
        public enum SceneEnum : int
        {
            CommonScene = 0,
            TitleScene,
            InputScene,
            AnimationScene,
            ResultScene,
            MariageScene,
            RegisterScene,
            ListScene,
            MainScene,
        }
    }

}
