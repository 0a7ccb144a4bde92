// Stand-in for AdstirVideoReward of the adstir ad SDK's C# side (not shipped with the scripts): a
// rewarded video service without network (see AdstirService). Load(spot) loads it and OnLoad comes
// on a later frame; CanShow is true while loaded; Show plays it: OnStart, OnComplete, OnFinish,
// OnClose, one per later frame, and the spot must be loaded again. The listeners are read when
// they fire.
using System;
using UnityEngine;

public static class AdstirVideoReward
{
    public static Action<int> OnLoad;
    public static Action<int> OnFailToLoad;
    public static Action<int> OnStart;
    public static Action<int> OnFailToStart;
    public static Action<int> OnComplete;
    public static Action<int> OnCancel;
    public static Action<int> OnFinish;
    public static Action<int> OnClose;

    static readonly AdstirService s_Service = new AdstirService("AdstirVideoReward");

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
            new[] { "OnStart", "OnComplete", "OnFinish", "OnClose" },
            new Func<Action<int>>[] { () => OnStart, () => OnComplete, () => OnFinish, () => OnClose });
    }

    public static void AndroidPause()
    {
        Debug.Log("AdstirVideoReward.AndroidPause()");
    }

    public static void AndroidResume()
    {
        Debug.Log("AdstirVideoReward.AndroidResume()");
    }
}
