/*
 * Launcher that fires pooled rocket objects instead of casting rays. Awake detaches and
 * deactivates every pooled rocket; each allowed shot in Fire activates the first inactive one at
 * the muzzle's position and rotation, spends one round and plays the launch sound. Fire checks
 * weapon switching, ammo and a countdown timer that Update also resets or counts down according to
 * SemiAuto and FireButton.Instance.MessageActive. Start fills ammo, registers with slot and
 * animator and subscribes to ammo pickups, which add a percentage of MaxAmmo.
 */
using UnityEngine;

public class Weapon_RPG : MonoBehaviour, IWeapon
{
    #region --- FIELDS ---
	public      PlayerManager   playerManager;
    public      GameObject      ModelMesh;
    public      Transform       MuzzleTransform; 
    public      WeaponAnimator  weaponAnimator;
    public      WeaponSelection weaponSelection;
    public      WeaponSlot      slot; 
    public      WeaponHUDInfo   hudInfo; 
    public      Targeting       targetingScript;
    
    public      int             RateOfFire;
    public      string          NormalAnimation;
    public      string          FireAnimation;
    public      string          ReloadAnimation;
    
    /// <summary>
    /// Pool reused across shots; a rocket is free for launch only while its GameObject is inactive.
    /// </summary>
    public      Weapon_RPG_Rocket[] rocket;
    private     float actualFireRate;

    private     float nextShotTimer;
    private     int currentRound;
    private     bool isShooting;
    #endregion

    #region --- PROPERTIES ---
    public float AutoAimAngle = 70.0f;
    public int MaxAmmo = 20;
    public bool SemiAuto = true;
    public float FireRate
    {
        get { return actualFireRate; }
        set { actualFireRate = value; }
    }

    public bool IsShooting
	{
		get{return isShooting;}
		set{ isShooting = value;}
	}

    public float AimAngle
    {
        get { return AutoAimAngle; }
        set { AutoAimAngle = value; }
    }

    public int CurrentAmmo { get; set; }
    public float DamageModifier { get; set; }
    public Weapon_RPG_Rocket[] Rocket
    {
        get { return rocket; }
        set { rocket = value; }
    }
    #endregion
    #region --- METHODS ---
    void Awake()
    {
        if (!playerManager) playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();
        if (!weaponAnimator) weaponAnimator = GetComponent<WeaponAnimator>();
        if (!weaponSelection) weaponSelection = GameObject.FindWithTag("Player").GetComponent<WeaponSelection>();
        if (!targetingScript) targetingScript = GameObject.FindWithTag("Player").GetComponent<Targeting>();

        // Detaching keeps launched rockets from following the launcher, and starting them inactive
        // marks every rocket as free.
        for(int i = 0; i < rocket.Length; i++)
        {
            rocket[i].transform.parent = null;
            rocket[i].gameObject.SetActive(false);
        }

        if (!hudInfo) hudInfo = GetComponent<WeaponHUDInfo>();
    }

    public void OnSwitchWeapon()
    {
        playerManager.ActiveWeapon = this;

        hudInfo.ShowIcon();
        targetingScript.WeaponTransform = MuzzleTransform;
        // 30 rockets per minute gives a 2 s wait between rockets.
        actualFireRate = 60f / RateOfFire;

        if (HUD_AmmoDisplay.Instance != null)
        { 
            HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
        }

        ModelMesh.SetActive(true);
    }
    
    #region --- IEVENT METHODS ---
    void Start()
    {
        nextShotTimer = 0;
        currentRound = 0;

        CurrentAmmo = MaxAmmo;

        slot.Weapon = this;
        slot.Animator = weaponAnimator;

        weaponAnimator.Weapon = this;
        weaponAnimator.AimFireAnimation = FireAnimation;
        weaponAnimator.NormalFireAnimation = NormalAnimation;

        DamageModifier = 1.0f;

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
    /// With SemiAuto, any frame where MessageActive is false clears the wait; otherwise those
    /// frames count a positive wait down.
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
            if (nextShotTimer > 0.0f)
                nextShotTimer -= Time.deltaTime;
        }
    }

    #endregion

    #region --- FIRE RELATED ---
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
        if (nextShotTimer <= 0)
        {
            isShooting = true;
            // Aim mode only chooses the animation here; rockets have no spread.
            if (playerManager.Controller.AimMode)
            {
                weaponAnimator.CurrentFireAnimation = FireAnimation;
            }
            else
            {
                weaponAnimator.CurrentFireAnimation = NormalAnimation;
            }

            FireSingleShot();
            nextShotTimer = actualFireRate;
        }

        nextShotTimer -= Time.deltaTime;
    }

    void FireSingleShot()
    {
        // Takes the first free rocket in array order. If every rocket is active, none launches,
        // yet the round below is still spent and the sound still plays.
        for (int i = 0; i < rocket.Length; i++)
        {
            if (!rocket[i].gameObject.activeSelf)
            {
                rocket[i].transform.position = MuzzleTransform.position;
                rocket[i].transform.rotation = MuzzleTransform.rotation;
                rocket[i].gameObject.SetActive(true);
                break;
            }
        }
                
        if (CurrentAmmo > 0)
        {
            CurrentAmmo--;
            HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
        }

        // The sound plays directly once per shot; this class has no LateUpdate flash or loop
        // handling.
        if (audio)
        {
            audio.Play();
        }

        currentRound++;
        LevelStats.RoundsShot++;
    }
    #endregion
    public void OnAmmoPickup(float count)
    {
        if(CurrentAmmo <= 0)
            LevelStats.AmmoDepleted = true;
        
        // count is a percentage of MaxAmmo: 50 gives 20*50/100=10 rockets. Fractions of a rocket
        // are dropped, so 30 gives 6.
        CurrentAmmo += (int)(MaxAmmo * count / 100f);
        
        // Computed before the clamp, so the ratio is capped at 1 here.
        if(LevelStats.AmmoDepleted)
            LevelStats.AmmoRefillProgress = (float)Mathf.Min(CurrentAmmo, MaxAmmo) / (float)MaxAmmo;

        if(CurrentAmmo > MaxAmmo)
            CurrentAmmo = MaxAmmo;

        // Every weapon takes the ammo, but only the active one redraws the display.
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
