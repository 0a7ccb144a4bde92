// Stand-in for AdstirVideoAds of the adstir ad SDK's C# side (not shipped with the scripts): the
// SDK set-up calls, recorded in the log.
using UnityEngine;

public static class AdstirVideoAds
{
    public static void SetMediaUserID(string userId)
    {
        Debug.Log("AdstirVideoAds.SetMediaUserID(" + userId + ")");
    }

    public static void Init(string media, int[] spots)
    {
        Debug.Log("AdstirVideoAds.Init(" + media + ", [" + string.Join(", ", spots) + "])");
    }
}
