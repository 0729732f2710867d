/*
 * Hitscan automatic weapon that fires one ray per allowed call of the public Fire. Fire checks
 * weapon switching, ammo and a countdown timer, then FireSingleShot casts a randomly spread ray,
 * emits tracer, shell and impact particles, and applies distance-scaled damage to whichever enemy
 * body, enemy head, barrel or bullseye the ray hit. FireSingleShot records the frame it fired on
 * in lastFrameShot, and LateUpdate reads that to show the muzzle flash and keep the looping sound
 * going. Awake resolves references, Start fills ammo and registers with the slot and animator, and
 * OnSwitchWeapon sets the shot interval, which is zero until it runs. Ammo packs reach every
 * weapon instance through a static delegate subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_Minigun : MonoBehaviour, IWeapon
{
    #region --- FIELDS ---
	public      PlayerManager playerManager;
    public      GameObject              ModelMesh;
    public      Transform               MuzzleTransform;
    public      Transform               MuzzleFlash;
    public      ParticleEmitter         TracerParticles;
    public      WeaponAnimator          weaponAnimator;
    public      WeaponSelection         weaponSelection;
    public      WeaponSlot              slot; 
    public      WeaponHUDInfo           hudInfo; 
    public      Targeting               targetingScript;
    
    /// <summary>
    /// Rounds per minute. OnSwitchWeapon turns it into seconds per shot as 60 / RateOfFire, so 600
    /// gives 0.1 s; a value of 0 gives positive infinity in float division, after which the timer
    /// never runs out.
    /// </summary>
    public      int                     RateOfFire;
    public      string                  NormalAnimation;
    public      string                  FireAnimation;
    public      string                  ReloadAnimation;
    
    /// <summary>
    /// Impact effects keyed by physics material. Every entry whose HitMaterial equals the hit
    /// collider's sharedMaterial plays, so zero, one or several can play for one hit.
    /// </summary>
    public      HitParticles[]          LevelHitParticles;
    
    public 		ParticleEmitter 		ShellParticles; 

    /// <summary>
    /// Spread is overwritten on each shot with AimSpread or NormalSpread according to aim mode. Its
    /// x and y bound a random offset added to the forward direction in muzzle space, so they are
    /// direction offsets, not angles: 0.1 tilts the shot by at most about 5.7 degrees on that axis.
    /// </summary>
    public      Vector2                 NormalSpread;
    public      Vector2                 AimSpread;
    public      Vector2                 Spread;

    /// <summary>
    /// Only colliders on these layers can stop the 100-unit shot ray.
    /// </summary>
    public      LayerMask               LayersChecked; 

    private     int                     actualDamage;
    private     int                     actualHeadshotDamage;
    private     float                   actualHitForce;
    private     float                   actualDistance;
    private     Vector2                 actualSpread;
    private     float                   actualFireRate;

    /// <summary>
    /// Seconds until the next shot may fire. It only counts down inside Fire, so while Fire is not
    /// being called the remaining wait is kept.
    /// </summary>
    private     float                   nextShotTimer;
    private     int                     currentRound;
    private     bool                    isShooting;
    
    /// <summary>
    /// Scratch queue shared by every shot; each hit branch fills it and drains it completely, so it
    /// is empty between shots.
    /// </summary>
    private     Queue<IEnemy>           _damagedEnemies;
    #endregion

    #region --- PROPERTIES ---
    public float TracerSpeed = 40f;
    public int MaxDamage = 10;
    public int MinDamage = 3;
    public int MaxHeadshotDamage = 20;
    public int MinHeadshotDamage = 6;
    public float MaxHitForce = 10f;
    public float MinHitForce = 3f;
    public float MaxDistance = 15f;
    public float MinDistance = 5f;
    public float AutoAimAngle = 40.0f;
    public float ReloadTime = 2f;

    public int MaxAmmo = 500;
    public float FireRate
    {
        get { return actualFireRate; }
        set { actualFireRate = value; }
    }

    /// <summary>
    /// Frame number of the last shot; starting at -1 means it matches no frame before the first
    /// shot.
    /// </summary>
    private float lastFrameShot = -1f;
        
    public bool IsShooting
	{
		get{return isShooting;}
		set{ isShooting = value;}
	}
    
    public float ReloadWeaponTime
    {
        get { return ReloadTime; }
        set { ReloadTime = value; }
    }

    public float AimAngle
    {
        get { return AutoAimAngle; }
        set { AutoAimAngle = value; }
    }

    public int CurrentAmmo { get; set; }
    public float DamageModifier { get; set; }
    #endregion
    
    #region --- METHODS ---
    /// <summary>
    /// Fills any reference left unset in the Inspector: player-level components come from the
    /// object tagged Player, which must exist when Awake runs, and weapon-level ones from this
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (!playerManager) playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();
        if (!weaponAnimator) weaponAnimator = GetComponent<WeaponAnimator>();
        if (!weaponSelection) weaponSelection = GameObject.FindWithTag("Player").GetComponent<WeaponSelection>();
        if (!targetingScript) targetingScript = GameObject.FindWithTag("Player").GetComponent<Targeting>();
        if (!hudInfo) hudInfo = GetComponent<WeaponHUDInfo>();
        _damagedEnemies = new Queue<IEnemy>();

    }

    /// <summary>
    /// Makes this the player's active weapon, points targeting at this muzzle and refreshes the
    /// ammo display, skipping the HUD when no display instance exists yet.
    /// </summary>
    public void OnSwitchWeapon()
    {
        playerManager.ActiveWeapon = this;

        hudInfo.ShowIcon();
        targetingScript.WeaponTransform = MuzzleTransform;
        // Until this line runs actualFireRate is 0, so Fire applies no wait between shots before
        // the first switch to this weapon.
        actualFireRate = 60f / RateOfFire;

        if (HUD_AmmoDisplay.Instance != null)
        { 
            HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
        }


        ModelMesh.SetActive(true);
    }
    
    #region --- IEVENT METHODS ---
    /// <summary>
    /// Runs after Awake; slot must already be set, through the Inspector or SetSlot, because it is
    /// written to here. Ammo starts full and damage unscaled.
    /// </summary>
    void Start()
    {
        nextShotTimer       = 0;
        currentRound = 0;

        CurrentAmmo = MaxAmmo;

        slot.Weapon = this;
        slot.Animator = weaponAnimator;

        weaponAnimator.Weapon = this;
        weaponAnimator.AimFireAnimation = FireAnimation;
        weaponAnimator.NormalFireAnimation = NormalAnimation;

        DamageModifier = 1.0f;    

        // Detaching the impact particles lets them stay at the world hit point while they play
        // instead of moving with the gun.
        foreach (HitParticles p in LevelHitParticles)
            p.Particles.transform.parent = null;  

        // Each weapon instance subscribes, so a single pickup refills all of them, not only the
        // active one.
        AmmoPackPickup.onAmmoPickup += OnAmmoPickup;
    }

    void OnDisable()
    {
        if (ModelMesh)
            ModelMesh.SetActive(false);
    }

    void OnDestroy()
    {
        AmmoPackPickup.onAmmoPickup -= OnAmmoPickup;
    }

    void LateUpdate()
    {
        // Flash and looping sound are shown only on the frame a shot was fired. While firing stays
        // continuous the loop keeps playing without restarting, and a frame without a shot lets
        // its current pass end.
        if (lastFrameShot == Time.frameCount)
        {
            // A random roll about z on each shot frame makes consecutive flashes look different.
            MuzzleFlash.eulerAngles = new Vector3(MuzzleFlash.eulerAngles.x, MuzzleFlash.eulerAngles.y, Random.Range(0.0f, 359.0f));

            MuzzleFlash.renderer.enabled = true;

            if (audio)
            {
                if (!audio.isPlaying)
                    audio.Play();
                audio.loop = true;
            }
        }
        else
        {
            MuzzleFlash.renderer.enabled = false;
            if (audio)
            {
                audio.loop = false;
            }
        }
    }
    #endregion

    #region --- FIRE RELATED ---
    /// <summary>
    /// Fires at most one shot per call. While switching weapons or with no ammo it clears
    /// isShooting and returns without touching the timer.
    /// </summary>
    public void Fire()
    {
        if (weaponSelection.IsSwitching)
        {
            isShooting = false;
            return;
        }
        if(CurrentAmmo <= 0)
        {
            isShooting = false;
            return;
        }
        // Example with actualFireRate 0.1 and calls every 0.02 s: the shot sets the timer to 0.1
        // and this call subtracts 0.02, leaving 0.08; the next four calls bring it to about 0 and
        // the sixth call fires, one shot per 0.1 s. Intervals shorter than a frame still give one
        // shot per call.
        if(nextShotTimer <= 0)
        { 
            isShooting			= true;
            // Aim mode picks both the aimed fire animation and AimSpread; the other branch uses
            // the normal pair.
            if(playerManager.Controller.AimMode)
            { 
                weaponAnimator.CurrentFireAnimation = FireAnimation;
                Spread              = AimSpread;
            }   
            else
            {
                weaponAnimator.CurrentFireAnimation = NormalAnimation;
                Spread              = NormalSpread;
            }

            FireSingleShot(); 
            nextShotTimer   = actualFireRate;
        }

        nextShotTimer    -= Time.deltaTime;
    }

    void FireSingleShot()
    {  
        // Each axis is drawn uniformly from -Spread to Spread; z stays 0, so the jitter is only
        // sideways and vertical in muzzle space.
        actualSpread = new Vector3(Random.Range(-Spread.x, Spread.x), Random.Range(-Spread.y, Spread.y), 0.0f);
        Ray ray;

        //	If the player is aimming down the sights, spawn the aimming raycast.
        if(playerManager.Controller.AimMode)
            ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward + MuzzleTransform.TransformDirection(actualSpread));
        else
            ray = new Ray(MuzzleTransform.position, MuzzleTransform.forward + MuzzleTransform.TransformDirection(actualSpread)); 

        // The tracer starts at the muzzle but follows the ray's direction, which in aim mode comes
        // from the camera. ray.direction is normalized, so the tracer moves at TracerSpeed
        // whatever the spread.
        TracerParticles.Emit(MuzzleTransform.position, ray.direction * TracerSpeed, TracerParticles.minSize, TracerParticles.maxEnergy, Color.white); 
        ShellParticles.Emit(1);
        
        RaycastHit hit;
        // Misses still spend ammo and count as shots; only a hit within 100 units on LayersChecked
        // produces effects and damage.
        if(Physics.Raycast(ray, out hit, 100f, LayersChecked))
        {
            // Turns the effect's forward axis onto the surface normal so impacts face out of the
            // surface.
            Quaternion impactRotation = Quaternion.FromToRotation(Vector3.forward, hit.normal); 

            foreach (HitParticles p in LevelHitParticles)
            {
                if (hit.collider.sharedMaterial == p.HitMaterial)
                {
                    p.Particles.transform.position = hit.point;
                    p.Particles.transform.rotation = impactRotation; 
                    p.Particles.Play();
                }
            }

            // A GameObject has exactly one tag, so at most one of the three tag branches below
            // runs per hit.
            if(hit.collider.CompareTag("Enemy"))
            {
                actualDistance = hit.distance;

                // Damage and force scale by MinDistance / distance between the two limits. With 5,
                // 15 and MaxDamage 10: 7 units gives 10*5/7=7.14, kept as 7; 10 units gives 5; 15
                // units gives 3.33, kept as 3. Past 15 MinDamage applies, under 5 MaxDamage.
                if(actualDistance < MinDistance)
                {
                    actualHitForce = MaxHitForce;
                    actualDamage = MaxDamage; 
                }
                else if(actualDistance > MaxDistance)
                {
                    actualHitForce = MinHitForce;
                    actualDamage = MinDamage;
                }
                else
                {
                    // The int cast truncates the force to a whole number although the field is a
                    // float, so 10*5/7 gives 7, not 7.14.
                    actualHitForce = (int)(MaxHitForce * (MinDistance / actualDistance));
                    actualDamage = (int)(MaxDamage * (MinDistance / actualDistance));
                }

                // Only an enemy whose GameObj is the collider's own GameObject is queued.
                foreach (IEnemy enemy in EnemyManager.Instance.EnemyList)
                {
                    if (hit.collider.gameObject == enemy.GameObj)
                        _damagedEnemies.Enqueue(enemy);
                }

                while (_damagedEnemies.Count > 0)
                {
                    IEnemy enemy = _damagedEnemies.Dequeue();

                    // The negated damage is scaled and then truncated toward zero: damage 7 with
                    // DamageModifier 1.5 gives -10.5, applied as -10.
                    enemy.HealthScript.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                    enemy.HealthScript.ApplyHitForce(ray.direction * actualHitForce);
                    enemy.HealthScript.SetHitPoint(hit.point);
                    enemy.HealthScript.Headshot = false;
                }
            }
            // Head hits match each enemy's HeadCollider rather than its GameObject and use the
            // headshot pair: at 10 units 20*5/10 gives 10.
            if (hit.collider.CompareTag("EnemyHead"))
            {
                actualDistance = hit.distance;

                if (actualDistance < MinDistance)
                {
                    actualHitForce = MaxHitForce;
                    actualHeadshotDamage = MaxHeadshotDamage;
                }
                else if (actualDistance > MaxDistance)
                {
                    actualHitForce = MinHitForce;
                    actualHeadshotDamage = MinHeadshotDamage;
                }
                else
                {
                    actualHitForce = (int)(MaxHitForce * (MinDistance / actualDistance));
                    actualHeadshotDamage = (int)(MaxHeadshotDamage * (MinDistance / actualDistance));
                }

                foreach (IEnemy enemy in EnemyManager.Instance.EnemyList)
                {
                    if (hit.collider == enemy.HealthScript.HeadCollider)
                        _damagedEnemies.Enqueue(enemy);
                }

                while (_damagedEnemies.Count > 0)
                {
                    IEnemy enemy = _damagedEnemies.Dequeue();

                    enemy.HealthScript.AdjustCurrentHealth((int)(-actualHeadshotDamage * DamageModifier));
                    enemy.HealthScript.ApplyHitForce(ray.direction * actualHitForce);
                    enemy.HealthScript.SetHitPoint(hit.point);
                    enemy.HealthScript.Headshot = true;
                }
            }

            // Barrels and bullseye targets share this tag and the body-damage falloff. Both lists
            // are searched, each entry whose collider is the hit collider loses health, and no hit
            // force is applied.
            if(hit.collider.CompareTag("Barrel"))
            {
                actualDistance = hit.distance;

                if(actualDistance < MinDistance)
                { 
                    actualHitForce = MaxHitForce;
                    actualDamage = MaxDamage;
                }
                else if(actualDistance > MaxDistance)
                {
                    actualHitForce = MinHitForce;
                    actualDamage = MinDamage;
                }
                else
                {
                    actualHitForce = (int)(MaxHitForce * (MinDistance / actualDistance));
                    actualDamage = (int)(MaxDamage * (MinDistance / actualDistance));
                }

                foreach (Barrel barrel in BarrelManager.Instance.Barrels)
                {
                    if(barrel.collider == hit.collider)
                        barrel.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                }

                foreach(Bullseye target in BullseyeManager.Instance.Targets)
                {
                    if(target.collider == hit.collider)
                        target.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                }
            }
        }

        // One round per shot, hit or miss. This HUD call has no null check, so an ammo display
        // instance must exist by the first shot.
        if(CurrentAmmo > 0)
        {
            CurrentAmmo--;
            HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
        }

        // LateUpdate compares this with the frame count of the same frame to decide whether to
        // show the flash.
        lastFrameShot = Time.frameCount;
        currentRound++;
        LevelStats.RoundsShot++;
    }
    #endregion

    public void OnAmmoPickup(float count)
    {
        // A pickup arriving while this weapon is empty marks the level as ammo-depleted, which
        // enables the refill-progress update below.
        if(CurrentAmmo <= 0)
            LevelStats.AmmoDepleted = true;
        
        // count is a percentage of MaxAmmo: 25 adds 500*25/100=125 rounds and 30 adds 150;
        // fractions of a round are dropped.
        CurrentAmmo += (int)(MaxAmmo * count / 100f);
        
        // The refill ratio is taken before the clamp below, so it is capped at 1 here.
        if(LevelStats.AmmoDepleted)
            LevelStats.AmmoRefillProgress = (float)Mathf.Min(CurrentAmmo, MaxAmmo) / (float)MaxAmmo;

        if(CurrentAmmo > MaxAmmo)
            CurrentAmmo = MaxAmmo;


        // Every weapon takes the ammo, but only the active one redraws the ammo display.
        if (playerManager.ActiveWeapon == this)
            HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
    }

    public void SetSlot(WeaponSlot targetSlot)
    {
        slot = targetSlot;
    }
    public WeaponAnimator GetAnimator()
    {
        return weaponAnimator;
    }
    #endregion
}
