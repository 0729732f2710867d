// The start: a console host that does the Unity player's part for the game (loads its levels, runs the frame
// loop, turns typed lines into the phone's input) and no more. One status line follows each input line; the
// exit code is 1 when the game's scripts threw. Optional arguments: the phone's screen width and height (960 640).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
    const string Usage = "usage: tap|hold|release <ControlName> | touch <x> <y> | swipe <x1> <y1> <x2> <y2> | stick <dx> <dy> | stick off | wait <seconds> | apppause | show <ObjectName>";
    const int StickFinger = 0, TouchFinger = 1;
    static Touch? stick;

    public static int Main(string[] args)
    {
        EngineLoop.Reset();
        if (args.Length == 2 && int.TryParse(args[0], out int width) && int.TryParse(args[1], out int height))
            Screen.SetResolution(width, height, true);
        EngineLoop.LevelLoader = Levels.Load;
        Levels.Load(Levels.Boot);
        string line;
        while ((line = Console.ReadLine()) != null) Console.WriteLine(Line(line));
        Quit();
        if (EngineLoop.Errors.Count == 0) return 0;
        Console.Error.WriteLine(EngineLoop.Errors.Count + " script error(s); first: " + EngineLoop.Errors[0].Message);
        return 1;
    }

    /// <summary>Runs one input line, then the first frame of each level it loaded (the same level again too); returns
    /// the line to print.</summary>
    public static string Line(string line)
    {
        int loads = Levels.Loads;
        string answer = Command(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        while (Levels.Loads != loads) // the new level's first frame: its Start (a loading level loads on)
        {
            loads = Levels.Loads;
            EngineLoop.Frame();
        }
        return answer ?? Status();
    }

    /// <summary>As the Unity player does on quit: OnApplicationQuit to every object, then every object destroyed
    /// (OnDisable, OnDestroy), then PlayerPrefs saved.</summary>
    public static void Quit()
    {
        Send("OnApplicationQuit", null);
        foreach (GameObject go in EngineLoop.Objects.ToArray())
            if (go && go.transform.parent == null) UnityEngine.Object.DestroyImmediate(go);
        PlayerPrefs.Save();
    }

    /// <summary>As the phone's player does when the app goes to the background and comes back: OnApplicationPause(true),
    /// a frame, then OnApplicationPause(false), to every object.</summary>
    public static void AppPause()
    {
        Send("OnApplicationPause", true);
        EngineLoop.Frame();
        Send("OnApplicationPause", false);
        EngineLoop.Frame();
    }

    static void Send(string message, object value)
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            if (go) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Runs one input line; returns a line to print instead of the status, or null.</summary>
    static string Command(string[] w)
    {
        float[] n = new float[w.Length];
        for (int i = 1; i < w.Length; i++)
            if (!float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])) n[i] = float.NaN;
        string cmd = w.Length == 0 ? "" : w[0] + "/" + (w.Length - 1);
        switch (cmd)
        {
            case "": return null;
            case "tap/1": case "hold/1": case "release/1":
                var control = GameObject.Find(w[1]);
                if (control == null) return "no active object named " + w[1];
                if (w[0] == "tap") Part.Tap(control);
                else if (!control.GetComponent<UIButton>() || control.GetComponent<UIButton>().isEnabled)
                    control.SendMessage("OnPress", w[0] == "hold", SendMessageOptions.DontRequireReceiver);
                EngineLoop.Frame();
                return null;
            case "show/1":
                return Show(w[1]);
            case "apppause/0":
                AppPause();
                return null;
            case "wait/1":
                if (!(n[1] >= 0)) break;
                EngineLoop.Run(n[1]);
                return null;
            case "stick/1":
                if (w[1] != "off") break;
                if (stick == null) return null;
                Frame(Finger(StickFinger, stick.Value.position, TouchPhase.Ended));
                stick = null;
                Frame();
                return null;
            case "stick/2":
                if (float.IsNaN(n[1] + n[2])) break;
                var start = new Vector2(Screen.width / 4f, Screen.height / 4f);
                if (stick != null) Frame(Finger(StickFinger, stick.Value.position, TouchPhase.Ended));
                stick = null;
                Frame(Finger(StickFinger, start, TouchPhase.Began));
                stick = Finger(StickFinger, start + new Vector2(n[1], n[2]), TouchPhase.Moved);
                Frame();
                stick = Finger(StickFinger, stick.Value.position, TouchPhase.Stationary);
                Frame();
                return null;
            case "touch/2": case "swipe/4":
                if (float.IsNaN(n[1] + n[2] + (w.Length > 3 ? n[3] + n[4] : 0))) break;
                var from = new Vector2(n[1], n[2]);
                var to = w.Length > 3 ? new Vector2(n[3], n[4]) : from;
                Frame(Finger(TouchFinger, from, TouchPhase.Began));
                for (int i = 1; w.Length > 3 && i <= 5; i++) Frame(Finger(TouchFinger, Vector2.Lerp(from, to, i / 5f), TouchPhase.Moved, (to - from) / 5f));
                Frame(Finger(TouchFinger, to, TouchPhase.Ended));
                Frame();
                return null;
        }
        return Usage;
    }

    /// <summary>What the screen would show of an object (the active one of that name, else the last one): whether it is
    /// active, where it is, its game scripts, and its texts, sprites, legacy GUI rects, playing clips and health.</summary>
    static string Show(string name)
    {
        var go = GameObject.Find(name) ?? EngineLoop.Objects.LastOrDefault(g => g && g.name == name);
        if (go == null) return "no object named " + name;
        var s = new StringBuilder(name + (go.activeInHierarchy ? " active" : " inactive") + " at " + go.transform.position);
        foreach (var c in go.components)
        {
            if (c is MonoBehaviour && c.GetType().Assembly == typeof(PlayerManager).Assembly) s.Append(" | " + c.GetType().Name);
            if (c is UILabel) s.Append(" | label \"" + ((UILabel)c).text + "\"");
            if (c is UISprite) s.Append(" | sprite " + (((UISprite)c).enabled ? "shown" : "hidden"));
            if (c is GUITexture) s.Append(" | texture " + (((GUITexture)c).enabled ? "shown " : "hidden ") + ((GUITexture)c).pixelInset);
            if (c is GUIText) s.Append(" | text " + (((GUIText)c).enabled ? "shown " : "hidden ") + ((GUIText)c).pixelOffset);
            if (c is Animation) s.Append(" | playing " + string.Join(" ", ((Animation)c).states.Values.Where(a => a.enabled).Select(a => a.name)));
            if (c is EnemyHealth) s.Append(" | health " + ((EnemyHealth)c).CurHealth);
            if (c is TargetObjectiveHealth) s.Append(" | health " + ((TargetObjectiveHealth)c).CurHealth.ToString("0.0", CultureInfo.InvariantCulture));
            if (c is TargetHealth) s.Append(" | health " + ((TargetHealth)c).curHealth.ToString("0.0", CultureInfo.InvariantCulture));
        }
        return s.ToString();
    }

    static Touch Finger(int id, Vector2 position, TouchPhase phase, Vector2 delta = default(Vector2))
    {
        return new Touch { fingerId = id, position = position, phase = phase, deltaPosition = delta, deltaTime = 1 / 30f, tapCount = 1 };
    }

    /// <summary>One frame with the held stick (if any) and the given touch; a frame without a touch clears them.</summary>
    static void Frame(Touch? touch = null)
    {
        if (touch != null && stick != null && touch.Value.fingerId != StickFinger) Input.SetTouches(stick.Value, touch.Value);
        else if (touch != null) Input.SetTouches(touch.Value);
        else if (stick != null) Input.SetTouches(stick.Value);
        else Input.SetTouches();
        EngineLoop.Frame();
        if (stick != null) Input.SetTouches(stick.Value);
        else Input.SetTouches();
    }

    /// <summary>The loaded level, the game state, and the balance, score, health, armour and ammo its level has.</summary>
    static string Status()
    {
        string s = "level " + Application.loadedLevel + " | state " + PlayerManager.State;
        if (MainMenu_Manager.Instance) s += " | balance " + MainMenu_Manager.Instance.TotalScore;
        else if (PlayerPrefs.HasKey("total_score")) s += " | balance " + PlayerPrefs.GetInt("total_score");
        if (UnityEngine.Object.FindObjectOfType<PlayerManager>()) s += " | score " + LevelStats.Score;
        if (PlayerHealth.Instance) s += " | health " + PlayerHealth.Instance.curHealth;
        if (PlayerHealth.Instance && PlayerHealth.Instance.Armor) s += " armour " + PlayerHealth.Instance.Armor.CurArmor.ToString("0", CultureInfo.InvariantCulture);
        if (HUD_AmmoDisplay.Instance && HUD_AmmoDisplay.Instance.gui && HUD_AmmoDisplay.Instance.gui.text != "") s += " | ammo " + HUD_AmmoDisplay.Instance.gui.text;
        return s;
    }
}
