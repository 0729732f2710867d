// Scene parts: the player's weapon and armour prefabs (the guns with their upgrades, the rocket and its
// explosion, the handbag) that WeaponSlot, ArmorSlot and WeaponUpgradeController instantiate.
using System;
using UnityEngine;

public static class WeaponParts
{
    /// <summary>The gun prefabs' names and their upgrade names (as weaponName in the HUD icons "HUD_name_level").</summary>
    public static readonly string[] Guns = { "Weapon_Pistol", "Weapon_AK", "Weapon_Minigun", "Weapon_Shotgun", "Weapon_RPG" };
    public static readonly string[] Armors = { "Armor_Vest", "Armor_Heavy" };
    static readonly string[] IconNames = { "Pistol", "AK", "Minigun", "AA12", "RPG" };
    static readonly Type[][] UpgradeTypes =
    {
        new[] { typeof(Upgrade_Pistol_ExtendedMags), typeof(Upgrade_Pistol_Laser), typeof(Upgrade_Pistol_Sight), typeof(Upgrade_Pistol_HeavyBarrel) },
        new[] { typeof(Upgrade_AK_ExtendedMags), typeof(Upgrade_AK_Foregrip), typeof(Upgrade_AK_Sight), typeof(Upgrade_AK_HeavyBarrel) },
        new[] { typeof(Upgrade_Minigun_ExtendedMags), typeof(Upgrade_Minigun_Foregrip), typeof(Upgrade_Minigun_Sight), typeof(Upgrade_Minigun_HeavyBarrel) },
        new[] { typeof(Upgrade_AA12_Buckshot), typeof(Upgrade_AA12_ExtendedMags), typeof(Upgrade_AA12_Foregrip), typeof(Upgrade_AA12_Sight), typeof(Upgrade_AA12_Trigger) },
        new[] { typeof(Upgrade_RPG_Damage), typeof(Upgrade_RPG_ExtendedMags), typeof(Upgrade_RPG_Stabilizer), typeof(Upgrade_RPG_Trigger) },
    };
    static GameObject[] guns, armors;

    /// <summary>The body clips each weapon names (normal fire, aimed fire, reload).</summary>
    public static string[] WeaponClips()
    {
        var names = new System.Collections.Generic.List<string>();
        foreach (var g in Guns) names.AddRange(new[] { g + "_fire", g + "_aimFire", g + "_reload" });
        names.AddRange(new[] { "Weapon_Melee_fire", "Weapon_Melee_aimFire" });
        return names.ToArray();
    }

    /// <summary>The HUD weapon icon sprite names: one per upgrade level of each gun.</summary>
    public static string[] IconSprites()
    {
        var names = new System.Collections.Generic.List<string>();
        for (int g = 0; g < Guns.Length; g++)
            for (int i = 0; i <= UpgradeTypes[g].Length; i++) names.Add("HUD_" + IconNames[g] + "_" + i);
        return names.ToArray();
    }

    /// <summary>The gun prefabs of this world (made once, kept in the prefab holder).</summary>
    public static GameObject[] GunPrefabs()
    {
        if (guns != null && guns[0]) return guns;
        guns = new GameObject[Guns.Length];
        guns[0] = Gun<Weapon_Pistol>(0, (w, p) => { w.RateOfFire = 300; w.MaxAmmo = 60; });
        guns[1] = Gun<Weapon_AK>(1, (w, p) => { w.RateOfFire = 600; w.MaxAmmo = 120; });
        guns[2] = Gun<Weapon_Minigun>(2, (w, p) => { w.RateOfFire = 1200; w.MaxAmmo = 300; });
        guns[3] = Gun<Weapon_Shotgun>(3, (w, p) => { w.NormalSpread = new Vector2(0.12f, 0.06f); w.AimSpread = new Vector2(0.08f, 0.04f); w.RateOfFire = 90; w.MaxAmmo = 40; });
        var explosion = Explosion("ExplosionSimple", 100f);
        guns[4] = Gun<Weapon_RPG>(4, (w, p) =>
        {
            w.RateOfFire = 60; w.MaxAmmo = 10;
            w.rocket = new Weapon_RPG_Rocket[3];
            for (int i = 0; i < w.rocket.Length; i++) w.rocket[i] = Rocket(p.Root, explosion);
        });
        return guns;
    }

    public static GameObject[] ArmorPrefabs()
    {
        if (armors != null && armors[0]) return armors;
        armors = new GameObject[Armors.Length];
        for (int i = 0; i < Armors.Length; i++)
        {
            armors[i] = Part.Prefab(Armors[i]);
            int max = 50 * (i + 1);
            Part.Add<AudioSource>(armors[i]);
            Part.Add<PlayerArmor>(armors[i], a => { a.MaxArmor = max; a.ArmorDepletedSound = new AudioClip { name = "armorDepleted" }; });
        }
        return armors;
    }

    public static GameObject GunPrefab(string name) { return Array.Find(GunPrefabs(), g => g.name == name); }

    /// <summary>What every gun prefab holds besides its weapon script.</summary>
    public class Parts
    {
        public GameObject Root, Model;
        public Transform Muzzle, Flash;
        public ParticleEmitter Tracers, Shells;
        public LayerMask Mask;
    }

    /// <summary>Sets the inspector fields the gun scripts share by name (each class declares its own).</summary>
    static void Fill(object w, Parts p)
    {
        string n = p.Root.name;
        var values = new (string, object)[]
        {
            ("ModelMesh", p.Model), ("MuzzleTransform", p.Muzzle), ("MuzzleFlash", p.Flash), ("TracerParticles", p.Tracers),
            ("ShellParticles", p.Shells), ("LevelHitParticles", new HitParticles[0]), ("LayersChecked", p.Mask),
            ("NormalAnimation", n + "_fire"), ("FireAnimation", n + "_aimFire"), ("ReloadAnimation", n + "_reload"),
            ("NormalSpread", new Vector2(0.1f, 0.05f)), ("AimSpread", new Vector2(0.05f, 0.02f)),
        };
        foreach (var (name, value) in values)
        {
            var f = w.GetType().GetField(name);
            if (f != null) f.SetValue(w, value);
        }
    }

    static GameObject Gun<T>(int index, Action<T, Parts> set) where T : MonoBehaviour
    {
        var p = new Parts { Root = Part.Prefab(Guns[index]), Mask = ~(1 << PlayerParts.PlayerLayer | 1 << 2) }; // all but the player and Ignore Raycast (kill zones)
        p.Model = Part.New("Model", p.Root);
        p.Muzzle = Part.New("Muzzle", p.Root).transform;
        var flash = Part.New("MuzzleFlash", p.Muzzle.gameObject);
        Part.Add<MeshRenderer>(flash);
        p.Flash = flash.transform;
        p.Tracers = Part.Add<ParticleEmitter>(Part.New("Tracers", p.Root));
        p.Shells = Part.Add<ParticleEmitter>(Part.New("Shells", p.Root));
        Part.Add<AudioSource>(p.Root);
        Part.Add<WeaponAnimator>(p.Root, a => { a.NormalFireAnimation = p.Root.name + "_fire"; a.AimFireAnimation = p.Root.name + "_aimFire"; });
        Part.Add<WeaponHUDInfo>(p.Root);
        var types = UpgradeTypes[index];
        var upgrades = new WeaponUpgrade[types.Length];
        for (int i = 0; i < types.Length; i++)
            upgrades[i] = new WeaponUpgrade { UpgradeObject = Upgrade(types[i]), AttachmentObject = Part.New("Attachment_" + types[i].Name, p.Model) };
        Part.Add<WeaponUpgradeController>(p.Root, u => { u.weaponName = IconNames[index]; u.Upgrades = upgrades; });
        Part.Add<T>(p.Root, w => { Fill(w, p); set(w, p); });
        return p.Root;
    }

    static GameObject Upgrade(Type type)
    {
        var go = Part.Prefab(type.Name);
        var c = go.AddComponent(type);
        if (c is Upgrade_RPG_Damage) ((Upgrade_RPG_Damage)c).Explosion = Explosion("ExplosionBig", 200f);
        if (c is Upgrade_RPG_ExtendedMags) ((Upgrade_RPG_ExtendedMags)c).AmmoBonus = 5;
        return go;
    }

    /// <summary>A rocket of the launcher: kept under the weapon, which unparents and hides it on waking.</summary>
    static Weapon_RPG_Rocket Rocket(GameObject weapon, GameObject explosion)
    {
        var go = Part.New("Rocket", weapon);
        Part.Add<SphereCollider>(go, c => c.radius = 0.5f);
        Part.Add<Rigidbody>(go, r => r.useGravity = false);
        return Part.Add<Weapon_RPG_Rocket>(go, r => { r.Explosion = explosion; r.Speed = 30f; r.SineAmount = 0f; });
    }

    /// <summary>The explosion a rocket leaves: area damage to what is in its radius, then gone.</summary>
    public static GameObject Explosion(string name, float damage)
    {
        var go = Part.Prefab(name);
        Part.Add<ExplosionSimple>(go, e => { e.explosionDamage = damage; e.ExplosionLayers = -1; e.RagdollLayers = 0; });
        return go;
    }

    /// <summary>The handbag: held by the player apart from the slots; swings by itself at enemies in reach.</summary>
    public static GameObject Melee(GameObject player)
    {
        var go = Part.New("Weapon_Melee", player);
        Part.Add<AudioSource>(go);
        Part.Add<WeaponAnimator>(go, a => { a.NormalFireAnimation = "Weapon_Melee_fire"; a.AimFireAnimation = "Weapon_Melee_aimFire"; });
        Part.Add<Weapon_Melee>(go, m =>
        {
            m.MeleeClips = new[] { new AudioClip() };
            m.NormalAnimation = "Weapon_Melee_fire"; m.FireAnimation = "Weapon_Melee_aimFire";
            m.EnemyLayers = 1 << PlayerParts.EnemyLayer;
        });
        return go;
    }
}
