// Stand-in for Unity's API: the UnityEngine.Assertions namespace, which one script imports without calling it.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
