// Stands in for the packages' own frame loops: later-frame callbacks and per-frame ticks, on a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class StandInRunner : MonoBehaviour
{
    static StandInRunner current;
    readonly List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
    readonly List<Func<bool>> ticks = new List<Func<bool>>();

    static StandInRunner Get()
    {
        if (!current)
        {
            GameObject go = new GameObject("StandInRunner");
            DontDestroyOnLoad(go);
            current = go.AddComponent<StandInRunner>();
        }
        return current;
    }

    // Runs the action on a later frame (stamped in unscaled time, so a paused game still gets it).
    public static void Later(Action action) { Get().later.Add(new KeyValuePair<float, Action>(Time.unscaledTime, action)); }

    // Calls step every frame until it returns false.
    public static void Tick(Func<bool> step) { Get().ticks.Add(step); }

    void Update()
    {
        float now = Time.unscaledTime;
        List<KeyValuePair<float, Action>> due = later.FindAll(p => p.Key < now);
        later.RemoveAll(p => p.Key < now);
        foreach (KeyValuePair<float, Action> p in due) p.Value();
        foreach (Func<bool> step in ticks.ToArray()) if (!step()) ticks.Remove(step);
    }
}
