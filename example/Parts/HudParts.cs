// Scene parts: the in-game HUD (touch controls, health and armour bars, ammo text, weapon icons, hit
// indicator, hitmarker, crosshair). Its controls find the player by tag when they wake, so the HUD wakes
// after the player: PlayerParts.Player activates it.
using UnityEngine;

public static class HudParts
{
    static GameObject hud;

    /// <summary>The level's HUD, built once per world; awake at once if the player is already there.</summary>
    public static GameObject Hud()
    {
        if (hud) return hud;
        hud = Part.New("HUD");
        Part.Add<Joystick>(Part.New("Joystick", hud), j => { j.radius = 100f; });
        Part.Add<FireButton>(Button("FireButton"));
        Part.Add<GUI_Controlls_AimButton>(Button("AimButton"));
        Part.Add<GUI_Controlls_WeaponSelection>(Button("WeaponButton"));
        Part.Add<HUD_AmmoDisplay>(Part.Add<UILabel>(Part.New("AmmoDisplay", hud)).gameObject);
        Part.Add<UISlider>(Part.New("HealthBar", hud));
        Part.Add<UISlider>(Part.New("ArmorBar", hud));
        Part.Add<UISprite>(Part.New("YouDied", hud));
        Part.Add<UISprite>(Part.New("Crosshair", hud));

        var icons = Part.New("WeaponIcons", hud);
        for (int g = 0; g < 2; g++) Part.Add<TweenPosition>(icons, t => { t.tweenGroup = g; t.duration = 0.25f; t.enabled = false; });
        foreach (var s in WeaponParts.IconSprites()) Part.Add<UISprite>(Part.New(s, icons), u => { u.spriteName = s; u.enabled = false; });
        Part.Add<HUD_WeaponIcon>(Part.New("WeaponIcon", hud), w => { w.iconParent = icons; });

        var hit = Part.New("HitIndicator", hud);
        Part.Add<HUD_HitIndicator>(hit, h => { h.Left = Fader("Left", hit); h.Right = Fader("Right", hit); h.Bottom = Fader("Bottom", hit); });
        var marker = WorldParts.GuiTexture("Hitmarker", new Rect(464, 304, 32, 32), false, false, hud);
        marker.guiTexture.enabled = false;
        Part.Add<HUD_Hitmarker>(marker);

        if (GameObject.FindWithTag("Player")) Part.Activate(hud);
        return hud;
    }

    /// <summary>A widget of the HUD by its object's name.</summary>
    public static T Get<T>(string name) where T : Component
    {
        return Hud().transform.Find(name).GetComponent<T>();
    }

    /// <summary>An NGUI button of the HUD (or under another parent).</summary>
    public static GameObject Button(string name, GameObject parent = null)
    {
        var go = Part.New(name, parent ?? hud);
        Part.Add<UIButton>(go);
        return go;
    }

    /// <summary>A HUD_IngameButton (menus of the level: game over, revive, tutorial end).</summary>
    public static HUD_IngameButton IngameButton(string name, GameObject parent)
    {
        return Part.Add<HUD_IngameButton>(Button(name, parent));
    }

    static UISprite Fader(string name, GameObject parent)
    {
        var go = Part.New(name, parent);
        var s = Part.Add<UISprite>(go, u => { u.color = new Color(1f, 0f, 0f, 0f); });
        Part.Add<TweenAlpha>(go, t => { t.from = 1f; t.to = 0f; t.duration = 1f; t.enabled = false; });
        return s;
    }
}
