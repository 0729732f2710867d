/*
 * Hitscan weapon that fires one ray per allowed call of the public Fire and defaults to
 * semi-automatic fire. Fire checks weapon switching, ammo and a countdown timer; Update also
 * changes that timer each frame according to SemiAuto and FireButton.Instance.MessageActive.
 * FireSingleShot casts a randomly spread ray, emits tracer, shell and impact particles, applies
 * distance-scaled damage to an enemy body, enemy head, barrel or bullseye, and records the shot
 * frame that LateUpdate reads for the flash and sound. Awake resolves references, Start fills ammo
 * and registers with slot and animator, and OnSwitchWeapon sets the shot interval and detaches the
 * impact particles. Ammo pickups arrive through a static delegate subscribed in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_Pistol : MonoBehaviour, IWeapon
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
    /// Rounds per minute, turned into seconds per shot in OnSwitchWeapon: 120 gives 60 / 120 = 0.5
    /// s. 0 gives positive infinity, after which Fire's own countdown never runs out.
    /// </summary>
    public      int                     RateOfFire;
    public      string                  NormalAnimation;
    public      string                  FireAnimation;
    public      string                  ReloadAnimation;
    
    /// <summary>
    /// Every entry whose HitMaterial equals the hit collider's sharedMaterial plays on a hit, so
    /// several or none may play.
    /// </summary>
    public      HitParticles[]          LevelHitParticles;
    
    public 		ParticleEmitter 		ShellParticles; 

    /// <summary>
    /// On each shot Spread is replaced by AimSpread or NormalSpread. The x and y values bound an
    /// offset added to the muzzle-space forward direction, so 0.05 tilts the shot by at most about
    /// 2.9 degrees on that axis.
    /// </summary>
    public      Vector2                 NormalSpread;
    public      Vector2                 AimSpread;
    public      Vector2                 Spread;

    /// <summary>
    /// Only colliders on these layers stop the 100-unit shot ray.
    /// </summary>
    public      LayerMask               LayersChecked; 

    private     int                     actualDamage;
    private     int                     actualHeadshotDamage;
    private     float                   actualHitForce;
    private     float                   actualDistance;
    private     Vector2                 actualSpread;
    private     float                   actualFireRate;

    /// <summary>
    /// Seconds until the next shot may fire. Fire sets and decrements it, and Update may zero it or
    /// count it down.
    /// </summary>
    private     float                   nextShotTimer;
    private     int                     currentRound;
    private     bool                    isShooting;
    
    /// <summary>
    /// Scratch queue filled and fully drained inside one hit branch, so it is empty between shots.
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
    public float AutoAimAngle = 70.0f;
    public float ReloadTime = 2f;

    public int MaxAmmo = 500;
    /// <summary>
    /// When true, Update zeroes the wait on every frame where FireButton.Instance.MessageActive is
    /// false.
    /// </summary>
    public bool SemiAuto = true;
    public float FireRate
    {
        get { return actualFireRate; }
        set { actualFireRate = value; }
    }

    /// <summary>
    /// Frame number of the last shot; -1 matches no frame until the first shot.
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
    /// Resolves any reference not set in the Inspector: player components from the object tagged
    /// Player, which must exist at Awake, and weapon components from this GameObject.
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
    /// Activates this weapon for the player, aims targeting from its muzzle, refreshes the ammo
    /// text when a display exists, and shows the model.
    /// </summary>
    public void OnSwitchWeapon()
    {
        playerManager.ActiveWeapon = this;

        hudInfo.ShowIcon();
        targetingScript.WeaponTransform = MuzzleTransform;
        // Before this runs actualFireRate is 0, so Fire applies no wait between shots.
        actualFireRate = 60f / RateOfFire;

        if (HUD_AmmoDisplay.Instance != null)
        { 
            HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
        }

        // Impact particles are detached on each switch so they stay at world hit points; after the
        // first time they already have no parent.
        foreach (HitParticles p in LevelHitParticles)
            p.Particles.transform.parent = null;  

        ModelMesh.SetActive(true);
    }
    
    #region --- IEVENT METHODS ---
    /// <summary>
    /// Runs after Awake; slot must already be set, through the Inspector or SetSlot, because Start
    /// writes to it.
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

        // Each weapon instance subscribes, so a pickup refills all of them; OnDestroy removes the
        // handler.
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
    /// <summary>
    /// With SemiAuto, each frame where MessageActive is false clears the wait, so the next Fire
    /// call shoots at once. Without SemiAuto the wait counts down on those frames instead, and on
    /// frames where MessageActive is true Update leaves it alone.
    /// </summary>
    void Update()
    {
        if (SemiAuto == true)
        {
            if (FireButton.Instance.MessageActive == false)
                nextShotTimer = 0.0f;
        }
        else if (FireButton.Instance.MessageActive == false)
        {
            // Counting only while positive stops idle frames from pushing the timer further below
            // zero.
            if (nextShotTimer > 0.0f)
                nextShotTimer -= Time.deltaTime;
        }
    }

    void LateUpdate()
    {
        if (lastFrameShot == Time.frameCount)
        {
            // A random roll about z on each shot frame varies the flash's look.
            MuzzleFlash.eulerAngles = new Vector3(MuzzleFlash.eulerAngles.x, MuzzleFlash.eulerAngles.y, Random.Range(0.0f, 359.0f));

            MuzzleFlash.renderer.enabled = true;

            if (audio)
            {
                // There is no isPlaying check here, so the clip restarts from its beginning on
                // every shot frame.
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
    /// At most one shot per call. Switching weapons or an empty magazine clears isShooting and
    /// returns before the timer is touched.
    /// </summary>
    public void Fire()
    {
        if (weaponSelection.IsSwitching)
        {
            isShooting = false;
            return;
        }
        if (CurrentAmmo <= 0)
        {
            isShooting = false;
            return;
        }
        // Example with actualFireRate 0.5 and no reset from Update: the shot sets 0.5 and this
        // call subtracts one frame, and the next shot waits until calls have used up the remaining
        // time.
        if(nextShotTimer <= 0)
        { 
            isShooting			= true;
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
        // Each axis is drawn uniformly from -Spread to Spread with z fixed at 0, giving sideways
        // and vertical jitter in muzzle space.
        actualSpread = new Vector3(Random.Range(-Spread.x, Spread.x), Random.Range(-Spread.y, Spread.y), 0.0f);
        Ray ray;

        //	If the player is aimming down the sights, spawn the aimming raycast.
        if(playerManager.Controller.AimMode)
            ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward + MuzzleTransform.TransformDirection(actualSpread));
        else
            ray = new Ray(MuzzleTransform.position, MuzzleTransform.forward + MuzzleTransform.TransformDirection(actualSpread)); 

        // The tracer leaves the muzzle along the ray's normalized direction, so its speed is
        // TracerSpeed even when the ray starts at the camera in aim mode.
        TracerParticles.Emit(MuzzleTransform.position, ray.direction * TracerSpeed, TracerParticles.minSize, TracerParticles.maxEnergy, Color.white); 
        ShellParticles.Emit(1);
        
        RaycastHit hit;
        // A miss still spends ammo and counts as a shot; effects and damage need a hit within 100
        // units on LayersChecked.
        if(Physics.Raycast(ray, out hit, 100f, LayersChecked))
        {
            // Aligns the effect's forward axis with the surface normal so impacts face away from
            // the surface.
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

            // This branch compares the tag string with ==, while the other two use CompareTag;
            // since a GameObject has one tag, at most one branch runs per hit.
            if(hit.collider.tag == "Enemy")
            {
                actualDistance = hit.distance;

                // Falloff is MinDistance / distance between the limits. With 5, 15 and MaxDamage
                // 10: 8 units gives 10*5/8=6.25, kept as 6; 12 units gives 4.17, kept as 4; past
                // 15 MinDamage, under 5 MaxDamage.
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
                    // The int cast truncates force to a whole number even though the field is a
                    // float.
                    actualHitForce = (int)(MaxHitForce * (MinDistance / actualDistance));
                    actualDamage = (int)(MaxDamage * (MinDistance / actualDistance));
                }

                // Only an enemy whose GameObj is the hit collider's own GameObject is queued.
                foreach (IEnemy enemy in EnemyManager.Instance.EnemyList)
                {
                    if (hit.collider.gameObject == enemy.GameObj)
                        _damagedEnemies.Enqueue(enemy);
                }

                while (_damagedEnemies.Count > 0)
                {
                    IEnemy enemy = _damagedEnemies.Dequeue();

                    // Damage is negated, scaled and truncated toward zero: 6 with DamageModifier
                    // 1.25 gives -7.5, applied as -7.
                    enemy.HealthScript.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                    enemy.HealthScript.ApplyHitForce(ray.direction * actualHitForce);
                    enemy.HealthScript.SetHitPoint(hit.point);
                    enemy.HealthScript.Headshot = false;
                }
            }

            // Head hits match on each enemy's HeadCollider and use headshot damage: at 8 units
            // 20*5/8=12.5 becomes 12.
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
            
            // Barrels and bullseyes share this tag and the body falloff; every entry in either
            // list whose collider is the hit collider loses health, with no hit force.
            if (hit.collider.CompareTag("Barrel"))
            {
                actualDistance = hit.distance;

                if (actualDistance < MinDistance)
                {
                    actualHitForce = MaxHitForce;
                    actualDamage = MaxDamage;
                }
                else if (actualDistance > MaxDistance)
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
                    if (barrel.collider == hit.collider)
                        barrel.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                }

                foreach (Bullseye target in BullseyeManager.Instance.Targets)
                {
                    if (target.collider == hit.collider)
                        target.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                }
            }
        }

        // One round per shot, hit or miss. The HUD is called without a null check, so a display
        // instance must exist by the first shot.
        if (CurrentAmmo > 0)
        {
            CurrentAmmo--;
            HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo); 
        }

        // Read by LateUpdate in the same frame to show the flash and start the sound.
        lastFrameShot = Time.frameCount;
        currentRound++;
        LevelStats.RoundsShot++;
    }
    #endregion

    public void OnAmmoPickup(float count)
    {
        // An empty weapon at pickup time marks the level as ammo-depleted, which enables the
        // refill-progress update below.
        if(CurrentAmmo <= 0)
            LevelStats.AmmoDepleted = true;
        
        // count is a percentage of MaxAmmo: 50 gives 500*50/100=250 rounds and 60 gives 300;
        // fractions of a round are dropped.
        CurrentAmmo += (int)(MaxAmmo * count / 100f);
        
        // The ratio is computed before clamping, so it is capped at 1 here.
        if(LevelStats.AmmoDepleted)
            LevelStats.AmmoRefillProgress = (float)Mathf.Min(CurrentAmmo, MaxAmmo) / (float)MaxAmmo;

        if(CurrentAmmo > MaxAmmo)
            CurrentAmmo = MaxAmmo;


        // All weapons take the ammo, but only the active one redraws the display.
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
