// Stand-in for the iTween Visual Editor's iTweenEvent: a named tween on an object; the tween itself only draws, so Play records that it played.
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public string tweenName = "";
    public int playCount;
    public bool played { get { return playCount > 0; } }

    public static iTweenEvent GetEvent(GameObject obj, string name)
    {
        foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
            if (e.tweenName == name) return e;
        throw new System.ArgumentException("No iTweenEvent named " + name + " on " + obj.name);
    }

    public void Play() { playCount++; }
}
