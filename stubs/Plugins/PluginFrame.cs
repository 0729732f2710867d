// Stand-in for the native side of the mobile plugins (billing, ads): a hidden object whose Update delivers their answers in a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginFrame : MonoBehaviour
{
    static PluginFrame host;
    static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

    static PluginFrame() { EngineLoop.Resetting += () => { pending.Clear(); host = null; }; }

    // Runs the answer in the Update of a frame after this one.
    internal static void Later(Action answer)
    {
        if (host == null)
        {
            host = new GameObject("PluginFrame (hidden)").AddComponent<PluginFrame>();
            DontDestroyOnLoad(host.gameObject);
        }
        pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
    }

    void Update()
    {
        for (int i = 0; i < pending.Count; i++)
        {
            if (pending[i].Key >= Time.frameCount) continue;
            Action answer = pending[i].Value;
            pending.RemoveAt(i--);
            answer();
        }
    }
}
