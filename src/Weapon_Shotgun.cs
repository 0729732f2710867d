/*
 * Shotgun weapon. Each Fire call that finds the shot timer expired starts a volley in
 * GameState.Play: a coroutine casts BucksPerShot rays with random spread, shows tracer and surface
 * particles, and applies distance-scaled damage and force to enemy bodies, enemy heads, barrels
 * and bullseyes. A whole volley uses one round of CurrentAmmo. Start links the weapon to its slot
 * and animator and subscribes to ammo pickups; OnSwitchWeapon must run when it becomes active so
 * the fire rate and targeting are set. LateUpdate shows the muzzle flash and loops the sound only
 * on the frame a volley finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_Shotgun : MonoBehaviour, IWeapon {
	// Weapon stats
	public int RateOfFire;

	public int BucksPerShot = 8;
	public float TracerSpeed = 40f;
	
	public int MaxDamage = 10;
	public int MinDamage = 3;

	public int MaxHeadshotDamage = 20;
	public int MinHeadshotDamage = 6;

	public float MaxHitForce = 10f;
	public float MinHitForce = 3f;

	public float MaxDistance = 15f;
	public float MinDistance = 5f;

	public float AutoAimAngle = 70f;

	public float ReloadTime = 2f;
	public int MaxAmmo = 500;
	public bool SemiAuto = true;

	// Weapon refs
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

	// Animation names
	public string NormalAnimation;
	public string FireAnimation;
	public string ReloadAnimation;

	// Particles
	public HitParticles[] LevelHitParticles;
	public ParticleEmitter ShellParticles;

	// Spread
	public Vector2 NormalSpread;
	public Vector2 AimSpread;
	public Vector2 Spread;

	// Layers to shot
	public LayerMask LayersChecked;

	private int actualDamage = 0;
	private int actualHeadshotDamage = 0;
	private float actualHitForce = 0f;
	private float actualDistance = 0f;

	private Vector2 actualSpread;
	private float actualFireRate;
	private float nextShotTimer = 0f;

	private	float lastFrameShot = -1f;
	private int currentRound = 0;
	private 	bool isShooting = false;

	/// <summary>
	/// Scratch queue that collects the enemies matching one hit before they are damaged; it is
	/// drained empty after each hit.
	/// </summary>
	private Queue<IEnemy> _damagedEnemies;

	#region IWeapon functions
	public float FireRate {
		get { return actualFireRate; }
		set { actualFireRate = value; }
	}

	public bool IsShooting {
		get { return isShooting; }
		set { isShooting = value; }
	}

	public float ReloadWeaponTime {
		get { return ReloadTime; }
		set { ReloadTime = value; }
	}

	public float AimAngle {
		get { return AutoAimAngle; }
		set { AutoAimAngle = value; }
	}

	/// <summary>
	/// Counts volleys, not pellets.
	/// </summary>
	public int CurrentAmmo {
		get;
		set;
	}

	/// <summary>
	/// Scales every damage value before it is truncated to int; Start sets it to 1.
	/// </summary>
	public float DamageModifier { get; set; }
	#endregion

	/// <summary>
	/// Missing references fall back to components on this object or on the object tagged Player.
	/// </summary>
	void Awake() {
		if (!playerManager) { playerManager = GameObject.FindWithTag ("Player").GetComponent<PlayerManager>(); }
		if (!weaponAnimator) { weaponAnimator = GetComponent<WeaponAnimator>(); }
		if (!weaponSelection) { weaponSelection = GameObject.FindWithTag ("Player").GetComponent<WeaponSelection>(); }
		if (!targetingScript) { targetingScript = GameObject.FindWithTag ("Player").GetComponent<Targeting>(); }
		if (!hudInfo) { hudInfo = GetComponent<WeaponHUDInfo>(); }

		_damagedEnemies = new Queue<IEnemy>();
	}

	/// <summary>
	/// RateOfFire is in shots per minute, so 120 gives 60 / 120 = 0.5 s between volleys. Before
	/// this runs, actualFireRate is 0, which means no delay.
	/// </summary>
	public void OnSwitchWeapon() {
		// Set active weapon in player manager
		playerManager.ActiveWeapon = this;

		hudInfo.ShowIcon();

		// Set targeting weapon transform
		targetingScript.WeaponTransform = MuzzleTransform;

		// Calc fire rate
		actualFireRate = 60f / RateOfFire;

		// Set ammo count
		if (HUD_AmmoDisplay.Instance != null) {
			HUD_AmmoDisplay.Instance.SetAmmoText (CurrentAmmo);
		}

		// free particle objects

		foreach (HitParticles hitPar in LevelHitParticles) {
			// Detaching leaves the hit particle systems in world space, so placing them at hit
			// points is not affected by the gun's later movement.
			hitPar.Particles.transform.parent = null;
		}

		// show gun model
		ModelMesh.SetActive(true);
	}

	/// <summary>
	/// Ammo starts full. The pickup subscription made here is removed in OnDestroy, so later
	/// pickups never reach a destroyed shotgun.
	/// </summary>
	void Start () {
		// Set other variables
		nextShotTimer = 0f;
		currentRound = 0;
		
		CurrentAmmo = MaxAmmo;
		
		slot.Weapon = this;
		slot.Animator = weaponAnimator;
		weaponAnimator.Weapon = this;	
			
		// Set anim names
		weaponAnimator.AimFireAnimation = FireAnimation;
		weaponAnimator.NormalFireAnimation = NormalAnimation;

		DamageModifier = 1f;

		AmmoPackPickup.onAmmoPickup += OnAmmoPickup;
	}

	void OnDisable() {
		// Hide gun model
		if (ModelMesh) {
			ModelMesh.SetActive(false);
		}
	}

	void OnDestroy() {
		AmmoPackPickup.onAmmoPickup -= OnAmmoPickup;
	}

	/// <summary>
	/// In semi-auto mode the timer is cleared whenever FireButton.Instance.MessageActive is false,
	/// so the next Fire shoots at once. In automatic mode the timer only counts down here while
	/// that flag is false, because Fire does its own countdown.
	/// </summary>
	void Update () {
		
		if (SemiAuto) {
			if (!FireButton.Instance.MessageActive) {
				nextShotTimer = 0f;
			}
		} else {
			if (!FireButton.Instance.MessageActive && nextShotTimer > 0f) {
				nextShotTimer -= Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// lastFrameShot is stamped when a volley's coroutine finishes, so the flash, with a random
	/// roll, appears only on that frame. The sound restarts there, and looping is turned off on
	/// other frames so the clip can end.
	/// </summary>
	void LateUpdate () {

		// Flash and sound
		if (lastFrameShot == Time.frameCount) {
			// Show flash
			MuzzleFlash.eulerAngles = new Vector3(MuzzleFlash.eulerAngles.x, MuzzleFlash.eulerAngles.y, Random.Range(0f, 359f));
			MuzzleFlash.renderer.enabled = true;

			// Start gun sound
			if (audio) {
				audio.Play();
				audio.loop = true;
			}
		} else {
			// hide flash
			MuzzleFlash.renderer.enabled = false;

			// Stop gun sound
			if (audio) {
				audio.loop = false;
			}
		}
	}

	/// <summary>
	/// When nextShotTimer has run out, this picks aim or hip spread, starts a volley and reloads
	/// the timer with actualFireRate. The timer is also reduced on every call, including the one
	/// that fires: with a 0.5 s rate and one call per frame at 60 fps, the next volley comes after
	/// about 30 calls. The timer reloads even when the state is not Play.
	/// </summary>
	public void Fire() {
		// No shooting while switching weapons
		if (weaponSelection.IsSwitching) {
			isShooting = false;
			return;
		}

		// No shooting without ammo
		if (CurrentAmmo <= 0) {
			isShooting = false;
			return;
		}

		if (nextShotTimer <= 0f) {
			isShooting = true;

			// Pick animation and spread for the current mode
			if (playerManager.Controller.AimMode) {
				weaponAnimator.CurrentFireAnimation = FireAnimation;
				Spread = AimSpread;
			} else {
				weaponAnimator.CurrentFireAnimation = NormalAnimation;
				Spread = NormalSpread;
			}

			if (PlayerManager.State == GameState.Play) {
				StartCoroutine(FireSingleShot(BucksPerShot));
			}

			nextShotTimer = actualFireRate;
		}

		nextShotTimer -= Time.deltaTime;
	}

	/// <summary>
	/// Casts one 100-unit ray per buck against LayersChecked, from the main camera when aiming and
	/// from the muzzle otherwise. Spread is added to the forward direction, so larger values bend
	/// pellets more. Leaving Play mid-volley stops the coroutine before ammo is spent or the shot
	/// is recorded.
	/// </summary>
	IEnumerator FireSingleShot(int count) {
		while (count > 0) {
			if (PlayerManager.State != GameState.Play) {
				yield break;
			}

			// Random spread for this buck
			actualSpread = new Vector2(Random.Range(-Spread.x, Spread.x), Random.Range(-Spread.y, Spread.y));

			Ray ray;
			if (playerManager.Controller.AimMode) {
				ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward + MuzzleTransform.TransformDirection(actualSpread));
			} else {
				ray = new Ray(MuzzleTransform.position, MuzzleTransform.forward + MuzzleTransform.TransformDirection(actualSpread));
			}

			// Tracer
			TracerParticles.Emit(MuzzleTransform.position, ray.direction * TracerSpeed, TracerParticles.minSize, TracerParticles.maxEnergy, Color.white);

			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 100f, LayersChecked)) {
				Quaternion hitRotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);

				// Hit particles by material
				foreach (HitParticles hitPar in LevelHitParticles) {
					if (hit.collider.sharedMaterial == hitPar.HitMaterial) {
						hitPar.Particles.transform.position = hit.point;
						hitPar.Particles.transform.rotation = hitRotation;
						hitPar.Particles.Play();
					}
				}

				// Enemy body
				if (hit.collider.tag == "Enemy") {
					actualDistance = hit.distance;

					// Inside MinDistance the full values apply, and beyond MaxDistance the
					// minimums. Between them the maximum is scaled by MinDistance / distance and
					// truncated. With the defaults at 10 units, force is (int)(10 * 0.5) = 5 and
					// damage is 5; at 15 units both are (int)(3.33) = 3.
					if (actualDistance < MinDistance) {
						actualHitForce = MaxHitForce;
						actualDamage = MaxDamage;
					} else if (actualDistance > MaxDistance) {
						actualHitForce = MinHitForce;
						actualDamage = MinDamage;
					} else {
						actualHitForce = (int)(MaxHitForce * (MinDistance / actualDistance));
						actualDamage = (int)(MaxDamage * (MinDistance / actualDistance));
					}

					// Every listed enemy whose GameObj is the hit object is queued and then
					// damaged as a body hit.
					foreach (IEnemy enemy in EnemyManager.Instance.EnemyList) {
						if (hit.collider.gameObject == enemy.GameObj) {
							_damagedEnemies.Enqueue(enemy);
						}
					}

					while (_damagedEnemies.Count > 0) {
						IEnemy enemy = _damagedEnemies.Dequeue();
						// Damage is negated, scaled and truncated toward zero: 5 with a modifier
						// of 1.5 gives (int)(-7.5) = -7.
						enemy.HealthScript.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
						enemy.HealthScript.ApplyHitForce(ray.direction * actualHitForce);
						enemy.HealthScript.SetHitPoint(hit.point);
						enemy.HealthScript.Headshot = false;
					}
				}

				// Enemy head
				if (hit.collider.CompareTag("EnemyHead")) {
					actualDistance = hit.distance;

					// Same falloff with the headshot range; at 10 units, damage is (int)(20 * 0.5)
					// = 10.
					if (actualDistance < MinDistance) {
						actualHitForce = MaxHitForce;
						actualHeadshotDamage = MaxHeadshotDamage;
					} else if (actualDistance > MaxDistance) {
						actualHitForce = MinHitForce;
						actualHeadshotDamage = MinHeadshotDamage;
					} else {
						actualHitForce = (int)(MaxHitForce * (MinDistance / actualDistance));
						actualHeadshotDamage = (int)(MaxHeadshotDamage * (MinDistance / actualDistance));
					}

					foreach (IEnemy enemy in EnemyManager.Instance.EnemyList) {
						// Heads are matched by each enemy's HeadCollider rather than by its
						// object.
						if (hit.collider == enemy.HealthScript.HeadCollider) {
							_damagedEnemies.Enqueue(enemy);
						}
					}

					while (_damagedEnemies.Count > 0) {
						IEnemy enemy = _damagedEnemies.Dequeue();
						enemy.HealthScript.AdjustCurrentHealth((int)(-actualHeadshotDamage * DamageModifier));
						enemy.HealthScript.ApplyHitForce(ray.direction * actualHitForce);
						enemy.HealthScript.SetHitPoint(hit.point);
						enemy.HealthScript.Headshot = true;
					}
				}

				// Barrels and bullseyes
				if (hit.collider.CompareTag("Barrel")) {
					// Uses body damage values. Both barrels and bullseyes are searched, so a
					// bullseye is hit here only if its collider carries the Barrel tag.
					actualDistance = hit.distance;

					if (actualDistance < MinDistance) {
						actualHitForce = MaxHitForce;
						actualDamage = MaxDamage;
					} else if (actualDistance > MaxDistance) {
						actualHitForce = MinHitForce;
						actualDamage = MinDamage;
					} else {
						actualHitForce = (int)(MaxHitForce * (MinDistance / actualDistance));
						actualDamage = (int)(MaxDamage * (MinDistance / actualDistance));
					}

					foreach (Barrel barrel in BarrelManager.Instance.Barrels) {
						if (barrel.collider == hit.collider) {
							barrel.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
						}
					}

					foreach (Bullseye target in BullseyeManager.Instance.Targets) {
						if (target.collider == hit.collider) {
							target.AdjustCurrentHealth((int)(-actualDamage * DamageModifier));
						}
					}
				}
			}

			// Spread bucks over frames
			if (count % 4 == 0) {
				// With 8 bucks this yields after counts 8 and 4, so the pellets land over three
				// frames: 1, then 4, then 3.
				yield return null;
			}

			count--;
		}

		// Shell, ammo, frame stamp and stats are updated once per volley, after every buck has
		// been cast.
		ShellParticles.Emit(1);

		if (CurrentAmmo > 0) {
			CurrentAmmo--;
			HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
		}

		lastFrameShot = Time.frameCount;
		currentRound++;

		LevelStats.RoundsShot++;
	}

	/// <summary>
	/// Runs for each subscribed shotgun, active or not. A pickup that arrives while ammo is at zero
	/// marks AmmoDepleted, and only the active weapon refreshes the HUD.
	/// </summary>
	public void OnAmmoPickup(float count) {
		if (CurrentAmmo <= 0) {
			LevelStats.AmmoDepleted = true;
		}

		// count is a percent of MaxAmmo: 5 percent of 500 gives 500 * 5 / 100 = 25. Fractions of a
		// round are dropped.
		CurrentAmmo += (int)(MaxAmmo * count / 100f);

		if (LevelStats.AmmoDepleted) {
			// Refill progress is only tracked once ammo has run out at least once, and it is read
			// before the clamp to MaxAmmo, so it is capped at 1 here.
			LevelStats.AmmoRefillProgress = (Mathf.Min(CurrentAmmo, MaxAmmo) / (float)MaxAmmo);
		}

		if (CurrentAmmo > MaxAmmo) {
			CurrentAmmo = MaxAmmo;	
		}

		//Now update ammo on HUD if we picked it up
		if (playerManager.ActiveWeapon == this) {
			HUD_AmmoDisplay.Instance.SetAmmoText(CurrentAmmo);
		}
	}

	// Weapon slot
	public void SetSlot(WeaponSlot targetSlot) {
		slot = targetSlot;
	}

	// Get the weapon animator
	public WeaponAnimator GetAnimator() {
		return weaponAnimator;
	}
}
