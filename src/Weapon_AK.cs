/*
 * Drives a hitscan automatic rifle. Each Fire call counts nextShotTimer down by the frame time and
 * lets a shot through once it reaches zero. Each shot casts one ray jittered by spread. The first
 * hit places matching impact particles and, depending on the collider tag, deals distance-scaled
 * damage and push to an enemy's body or head, or to a barrel or bullseye. FireSingleShot records
 * the frame number that LateUpdate reads to show the muzzle flash and keep the sound looping.
 * OnSwitchWeapon sets the delay between shots, and ammo pickups arrive through an event subscribed
 * in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_AK : MonoBehaviour, IWeapon
{	
	public PlayerManager playerManager;
	
	public GameObject ModelMesh;
	
	public Transform MuzzleTransform;
	public Transform MuzzleFlash;
	
	public ParticleEmitter TracerParticles;
	public WeaponAnimator weaponAnimator;
	
	public WeaponSelection weaponSelection;
	public WeaponSlot slot;
	public WeaponHUDInfo hudInfo;
	public Targeting targetingScript;
	
	public float TracerSpeed = 40.0f;
	
	public int MaxDamage = 10;
	public int MinDamage = 3;
	public int MaxHeadshotDamage = 20;
	public int MinHeadshotDamage = 6;
	
	public float MaxHitForce = 10.0f;
	public float MinHitForce = 3.0f;
	
	public float MaxDistance = 15.0f;
	public float MinDistance = 5.0f;
	
	public float AutoAimAngle = 40.0f;
	public float ReloadTime = 2.0f;
	
	public int RateOfFire;
	public string NormalAnimation;
	public string FireAnimation;
	public string ReloadAnimation;
	
	public HitParticles[] LevelHitParticles;
	
	public ParticleEmitter ShellParticles;
	public Vector2 NormalSpread;
	public Vector2 AimSpread;
	
	/// <summary>
	/// Fire sets this to AimSpread or NormalSpread before each shot, and FireSingleShot draws each
	/// axis uniformly between minus and plus this value.
	/// </summary>
	public Vector2 Spread;
	
	public LayerMask LayersChecked;
	
	public int MaxAmmo = 500;
	
	private int actualDamage;
	private int actualHeadshotDamage;
	
	private float actualHitForce;
	private float actualDistance;
	private Vector2 actualSpread;
	
	/// <summary>
	/// Seconds between shots, computed in OnSwitchWeapon. It is zero until then, and every Fire
	/// call shoots.
	/// </summary>
	private float actualFireRate;
	private float nextShotTimer;
	
	private int currentRound;

    /// <summary>
    /// Frame number of the latest shot. The starting value -1 never equals a frame count.
    /// </summary>
    private float lastFrameShot = -1;
	
	private bool isShooting;
	
	/// <summary>
	/// Scratch queue that each hit fills and drains to empty within the same shot.
	/// </summary>
	private Queue<IEnemy> _damagedEnemies;
	
    void LateUpdate()
    {
        // True only in a frame in which FireSingleShot ran. The flash gets a random roll about its
        // z axis so that successive flashes look different.
        if (lastFrameShot == Time.frameCount)
        {
			MuzzleFlash.eulerAngles = new Vector3(MuzzleFlash.eulerAngles.x, MuzzleFlash.eulerAngles.y, UnityEngine.Random.Range(0.0f, 359f));
			MuzzleFlash.renderer.enabled = true;
            // Each frame with a shot restarts the clip and sets it to loop. On other frames
            // looping is switched off, so the current clip plays to its end and stops.
            if (audio)
            {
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
	
	public float FireRate
	{
		set
		{
			actualFireRate = value;
		}
		get
		{
			return actualFireRate;
		}
	}
	
	public bool IsShooting
	{
		set
		{
			isShooting = value;
		}
		get
		{
			return isShooting;
		}
	}
	
	public float ReloadWeaponTime
	{
		set
		{
			ReloadTime = value;
		}
		get
		{
			return ReloadTime;
		}
	}
	
	public float AimAngle
	{
		set
		{
			AutoAimAngle = value;
		}
		get
		{
			return AutoAimAngle;
		}
	}
	
	/// <summary>
	/// Set to MaxAmmo in Start. It drops by one per shot and rises with pickups, clamped to
	/// MaxAmmo.
	/// </summary>
	public int CurrentAmmo
	{
		get;set;
	}
	
	public float DamageModifier
	{
		get;set;
	}
	
	void Awake()
	{
		// Each reference left unassigned in the inspector is looked up here. The player references
		// come from the object tagged Player, which must exist and carry those components.
		if(!playerManager)
		{
			playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();
		}
		if(!weaponAnimator)
		{
			weaponAnimator = GetComponent<WeaponAnimator>();
		}
		if(!weaponSelection)
		{
			weaponSelection = GameObject.FindWithTag("Player").GetComponent<WeaponSelection>();
		}
		if(!targetingScript)
		{
			targetingScript = GameObject.FindWithTag("Player").GetComponent<Targeting>();
		}
		if(!hudInfo)
		{
			hudInfo = GetComponent<WeaponHUDInfo>();
		}
		
		_damagedEnemies = new Queue<IEnemy>();
	}
	
    public void OnSwitchWeapon()
	{
		playerManager.ActiveWeapon = this;
		
		hudInfo.ShowIcon();
		
		targetingScript.WeaponTransform = MuzzleTransform;
		// Converts rounds per minute into seconds per shot: a RateOfFire of 600 gives 60/600 = 0.1
		// seconds.
		actualFireRate = 60.0f/RateOfFire;
		
		if(HUD_AmmoDisplay.Instance!=null)
		{
			HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
		}
		
		ModelMesh.SetActive(true);
	}
	
	// Use this for initialization
	void Start ()
	{
		nextShotTimer = 0.0f;
		currentRound = 0;
		
		CurrentAmmo = MaxAmmo;
		// slot must already be assigned when Start runs, either in the inspector or through
		// SetSlot.
		slot.Weapon = this;
		slot.Animator = weaponAnimator;
		
		weaponAnimator.Weapon = this;
		weaponAnimator.AimFireAnimation = FireAnimation;
		weaponAnimator.NormalFireAnimation = NormalAnimation;
		
		DamageModifier = 1;
		
		//Sets all the hit particles to the correct values and ensures they are not child of the player
		foreach(HitParticles hp in LevelHitParticles)
		{
			hp.Particles.transform.parent = null;
		}
		
		// Subscribed here and removed in OnDestroy, so the handler also runs while this weapon is
		// not active. It updates the HUD only when this weapon is active.
		AmmoPackPickup.onAmmoPickup += OnAmmoPickup;
	}
	
	void OnDisable()
	{
		// The model is hidden when this component is disabled and shown again by OnSwitchWeapon.
		if(ModelMesh)
		{
			ModelMesh.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		AmmoPackPickup.onAmmoPickup -= OnAmmoPickup;
	}

    public void Fire()
    {
        // Switching weapons or running out of ammo stops firing, and the early return also freezes
        // the countdown.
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
        // The countdown moves only during Fire calls, so a pause between bursts does not store up
        // shots. For example, with a 0.1 s delay at 60 fps (deltaTime about 0.0167), a shot passes
        // roughly every sixth call.
        if (nextShotTimer <= 0)
        {
            isShooting = true;
            if (playerManager.Controller.AimMode)
            {
                weaponAnimator.CurrentFireAnimation = FireAnimation;
                Spread = AimSpread;
            }
            else
            {
                weaponAnimator.CurrentFireAnimation = NormalAnimation;
                Spread = NormalSpread;
            }
            FireSingleShot();
            nextShotTimer = actualFireRate;
        }

        nextShotTimer -= Time.deltaTime;
    }

    private void FireSingleShot()
    {
        // Spread is in muzzle-local x and y. It is turned into world space and added to a unit
        // forward vector, so a spread of 0.1 tilts the ray by at most about 5.7 degrees per axis.
        actualSpread = new Vector3(UnityEngine.Random.Range(-Spread.x, Spread.x), UnityEngine.Random.Range(-Spread.y, Spread.y), 0);
        Ray weaponShootRay;
        // While aiming, the ray starts at the camera and follows its view, so hits land at screen
        // centre. Otherwise the ray leaves the muzzle. Tracers start at the muzzle in both cases.
        if (playerManager.Controller.AimMode)
        {
            weaponShootRay = new Ray(Camera.main.transform.position, Camera.main.transform.forward + MuzzleTransform.TransformDirection(actualSpread));
        }
        else
        {
            weaponShootRay = new Ray(MuzzleTransform.position, MuzzleTransform.forward + MuzzleTransform.TransformDirection(actualSpread));
        }
        TracerParticles.Emit(MuzzleTransform.position, weaponShootRay.direction * TracerSpeed, TracerParticles.minSize, TracerParticles.maxEnergy, Color.white);

        ShellParticles.Emit(1);

        RaycastHit shootRayHit;

        // Only the first collider within 100 units on LayersChecked counts, and a missed shot
        // still uses a round.
        if (Physics.Raycast(weaponShootRay, out shootRayHit, 100, LayersChecked))
        {
            // Turns the particles' forward axis onto the surface normal so that the impact faces
            // out of the surface.
            Quaternion particleRotation = Quaternion.FromToRotation((Vector3.forward), shootRayHit.normal);

            // Each entry whose HitMaterial equals the hit collider's physics material plays.
            // Existing particle systems are moved into place, not spawned.
            foreach (HitParticles hp in LevelHitParticles)
            {
                if (shootRayHit.collider.sharedMaterial == hp.HitMaterial)
                {
                    hp.Particles.transform.position = shootRayHit.point;
                    hp.Particles.transform.rotation = particleRotation;
                    hp.Particles.Play();
                }
            }
            if (shootRayHit.collider.CompareTag("Enemy"))
            {
                // Damage is full inside MinDistance and minimum beyond MaxDistance. Between the
                // two it scales by MinDistance/distance and is truncated: with the defaults, 10
                // units gives 10*5/10 = 5, 7 units gives 7, and 15 units gives 3, which matches
                // MinDamage at the far edge.
                actualDistance = shootRayHit.distance;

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
                    // Hit force is truncated to a whole number as well: 10 units gives 5.0 and 7
                    // units gives 7.0.
                    actualHitForce = (int)(MaxHitForce * (MinDistance / actualDistance));
                    actualDamage = (int)(MaxDamage * (MinDistance / actualDistance));
                }

                // A body hit counts only for an enemy whose GameObj is the GameObject that owns
                // the hit collider.
                foreach (IEnemy curEnemy in EnemyManager.Instance.EnemyList)
                {
                    if (shootRayHit.collider.gameObject == curEnemy.GameObj)
                    {
                        _damagedEnemies.Enqueue(curEnemy);
                    }
                }

                while (_damagedEnemies.Count > 0)
                {
                    IEnemy enemy = _damagedEnemies.Dequeue();
                    // Damage is negated and multiplied by DamageModifier before the int cast. The
                    // hit point and Headshot flag are set after the health change.
                    enemy.HealthScript.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                    enemy.HealthScript.ApplyHitForce(weaponShootRay.direction * actualHitForce);
                    enemy.HealthScript.SetHitPoint(shootRayHit.point);
                    enemy.HealthScript.Headshot = false;
                }
            }

            // The head uses its own values: at 10 units 20*5/10 = 10, and at 15 units 6, which
            // equals MinHeadshotDamage. A head is matched by the enemy's HeadCollider rather than
            // by its GameObject.
            if (shootRayHit.collider.CompareTag("EnemyHead"))
            {
                actualDistance = shootRayHit.distance;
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
                foreach (IEnemy curEnemy in EnemyManager.Instance.EnemyList)
                {
                    if (shootRayHit.collider == curEnemy.HealthScript.HeadCollider)
                    {
                        _damagedEnemies.Enqueue(curEnemy);
                    }
                }
                while (_damagedEnemies.Count > 0)
                {
                    IEnemy enemy = _damagedEnemies.Dequeue();
                    enemy.HealthScript.AdjustCurrentHealth((int)(-actualHeadshotDamage * DamageModifier));
                    enemy.HealthScript.ApplyHitForce(weaponShootRay.direction * actualHitForce);
                    enemy.HealthScript.SetHitPoint(shootRayHit.point);
                    enemy.HealthScript.Headshot = true;
                }
            }
            // A Barrel-tagged collider is checked against both the barrels and the bullseye
            // targets, using the body damage values.
            if (shootRayHit.collider.CompareTag("Barrel"))
            {
                actualDistance = shootRayHit.distance;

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
                    if (barrel.collider == shootRayHit.collider)
                    {
                        barrel.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                    }
                }

                foreach (Bullseye bullseye in BullseyeManager.Instance.Targets)
                {
                    if (bullseye.collider == shootRayHit.collider)
                    {
                        bullseye.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
                    }
                }
            }
        }

        // The guard keeps ammo from going below zero.
        if (CurrentAmmo > 0)
        {
            CurrentAmmo--;

            HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
        }

        // LateUpdate compares this value with the current frame count, so the flash and sound
        // follow this frame only.
        lastFrameShot = Time.frameCount;
        currentRound++;

        LevelStats.RoundsShot++;
    }
	
	public void OnAmmoPickup(float count)
	{
		// AmmoDepleted is set only when a pickup arrives while the weapon is empty, and refill
		// progress is tracked only after that.
		if(CurrentAmmo <= 0)
		{
			LevelStats.AmmoDepleted = true;
		}
		
		// count is a percentage of MaxAmmo: 25 gives 500*25/100=125 rounds and 30 gives 150;
		// fractions of a round are dropped.
		CurrentAmmo += (int)(MaxAmmo * count / 100f);
		
		// Refill progress is measured before clamping, so it is capped at 1 here.
		if(LevelStats.AmmoDepleted)
		{
			LevelStats.AmmoRefillProgress = (float)Mathf.Min(CurrentAmmo, MaxAmmo) / (float)MaxAmmo;
		}
		
		if(CurrentAmmo > MaxAmmo)
		{
			CurrentAmmo = MaxAmmo;
		}
		
		if(playerManager.ActiveWeapon == this)
		{
			HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
		}
	}
	
	public void SetSlot(WeaponSlot targetSlot)
	{
		slot = targetSlot;
	}
	
	public WeaponAnimator GetAnimator()
	{
		return weaponAnimator;
	}
}
