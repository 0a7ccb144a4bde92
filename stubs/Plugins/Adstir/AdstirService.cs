// Part of the stand-in for the adstir ad SDK's C# side (not shipped with the scripts; the real one
// talks to native ad code). The plain ad service shared by AdstirVideoReward and AdstirInterstitial:
// spot states and the frame runner that delivers every callback on a later frame, never inside the
// call that caused it. No network: every load succeeds.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class AdstirService
{
    readonly string m_Name;
    readonly HashSet<int> m_Loading = new HashSet<int>();
    readonly HashSet<int> m_Loaded = new HashSet<int>();

    public AdstirService(string name)
    {
        m_Name = name;
    }

    public bool CanShow(int spot)
    {
        return m_Loaded.Contains(spot);
    }

    /// <summary>The spot becomes loaded and onLoad() is told on a later frame.</summary>
    public void Load(int spot, Func<Action<int>> onLoad)
    {
        Debug.Log(m_Name + ".Load(" + spot + ")");
        if (!m_Loading.Add(spot))
        {
            return;
        }
        AdstirRunner.Later(() =>
        {
            m_Loading.Remove(spot);
            m_Loaded.Add(spot);
            Fire("OnLoad", onLoad(), spot);
        });
    }

    /// <summary>
    /// A loaded spot is used up and plays: each listener in turn, one per later frame. A spot that
    /// is not loaded gets onFailToStart instead.
    /// </summary>
    public void Show(int spot, Func<Action<int>> onFailToStart, string[] names, Func<Action<int>>[] steps)
    {
        Debug.Log(m_Name + ".Show(" + spot + ")");
        if (!m_Loaded.Remove(spot))
        {
            AdstirRunner.Later(() => Fire("OnFailToStart", onFailToStart(), spot));
            return;
        }
        Play(spot, names, steps, 0);
    }

    void Play(int spot, string[] names, Func<Action<int>>[] steps, int step)
    {
        AdstirRunner.Later(() =>
        {
            Fire(names[step], steps[step](), spot);
            if (step + 1 < steps.Length)
            {
                Play(spot, names, steps, step + 1);
            }
        });
    }

    void Fire(string name, Action<int> listener, int spot)
    {
        Debug.Log(m_Name + "." + name + "(" + spot + ")");
        if (listener == null)
        {
            return;
        }
        // A listener on a destroyed object is skipped, as its scene has gone.
        UnityEngine.Object owner = listener.Target as UnityEngine.Object;
        if (!ReferenceEquals(owner, null) && owner == null)
        {
            return;
        }
        listener(spot);
    }
}

/// <summary>
/// Runs queued steps on a later frame: what is queued during a frame is taken at the runner's
/// LateUpdate and run at the next frame's Update. Its object is kept across scene loads.
/// </summary>
internal class AdstirRunner : MonoBehaviour
{
    static AdstirRunner s_Runner;
    static List<Action> s_Queued = new List<Action>();
    static List<Action> s_Due = new List<Action>();

    public static void Later(Action step)
    {
        s_Queued.Add(step);
        if (s_Runner == null)
        {
            GameObject runner = new GameObject("AdstirRunner");
            DontDestroyOnLoad(runner);
            s_Runner = runner.AddComponent<AdstirRunner>();
        }
    }

    void Update()
    {
        List<Action> due = s_Due;
        s_Due = new List<Action>();
        foreach (Action step in due)
        {
            step();
        }
    }

    void LateUpdate()
    {
        s_Due.AddRange(s_Queued);
        s_Queued.Clear();
    }
}
