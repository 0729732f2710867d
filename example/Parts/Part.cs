// The host's scene building: scenes are not written, so each level's objects are made in code from parts.
// A part builds its objects under an inactive root, sets the scripts' fields, then activates the root, as a
// loaded scene would: every Awake sees the fields set.
using System;
using UnityEngine;

public static class Part
{
    /// <summary>A new object, inactive until Activate when it has no parent.</summary>
    public static GameObject New(string name, GameObject parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent.transform, false);
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>Adds a script and sets its fields before it wakes.</summary>
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    /// <summary>Wakes a built object and its children.</summary>
    public static GameObject Activate(GameObject go)
    {
        go.SetActive(true);
        return go;
    }

    /// <summary>A prefab: kept under an inactive holder, so it never runs itself; Instantiate makes live copies.</summary>
    public static GameObject Prefab(string name)
    {
        if (!holder) { holder = new GameObject("Prefabs"); holder.SetActive(false); }
        var go = new GameObject(name);
        go.transform.SetParent(holder.transform, false);
        return go;
    }
    static GameObject holder;

    /// <summary>A tap on an NGUI control, as NGUI's camera sends it; a disabled button takes none.</summary>
    public static void Tap(GameObject control)
    {
        var button = control.GetComponent<UIButton>();
        if (!control.activeInHierarchy || (button != null && !button.isEnabled)) return;
        control.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        control.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        control.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Missing art: a blank clip of the given name and length.</summary>
    public static AnimationClip Clip(string name, float length = 1f)
    {
        return new AnimationClip { name = name, length = length };
    }
}
