// Stand-in for AdstirInterstitial of the adstir ad SDK's C# side (not shipped with the scripts): an
// interstitial ad service without network (see AdstirService). Load(spot) loads it and OnLoad comes
// on a later frame; CanShow is true while loaded; Show plays it: OnStart, then OnClose on a later
// frame, and the spot must be loaded again. The listeners are read when they fire.
using System;
using UnityEngine;

public static class AdstirInterstitial
{
    public static Action<int> OnLoad;
    public static Action<int> OnFailToLoad;
    public static Action<int> OnStart;
    public static Action<int> OnFailToStart;
    public static Action<int> OnClose;

    static readonly AdstirService s_Service = new AdstirService("AdstirInterstitial");

    public static bool CanShow(int spot)
    {
        return s_Service.CanShow(spot);
    }

    public static void Load(int spot)
    {
        s_Service.Load(spot, () => OnLoad);
    }

    public static void Show(int spot)
    {
        s_Service.Show(spot, () => OnFailToStart,
            new[] { "OnStart", "OnClose" },
            new Func<Action<int>>[] { () => OnStart, () => OnClose });
    }

    public static void AndroidPause()
    {
        Debug.Log("AdstirInterstitial.AndroidPause()");
    }

    public static void AndroidResume()
    {
        Debug.Log("AdstirInterstitial.AndroidResume()");
    }
}
