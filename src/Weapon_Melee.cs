/*
 * Runs a handbag swing that takes over the player's active weapon slot for its duration. Update
 * starts a swing when the fire button reports a message and at least one collider in the
 * MeleeRange sphere lies within MeleeAngle of the player's forward. StartMelee stores the
 * displaced weapon and makes this one active. UpdateMelee drives the swing's two timers and deals
 * damage on each tick. When the swing ends, or aim mode begins, Update hands the slot back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Weapon_Melee : MonoBehaviour, IWeapon
{
	public PlayerManager playerManager;
	public WeaponAnimator weaponAnimator;
	
	public int MeleeDamage = 5;
	public float MeleeForce = 1f;
	public float MeleeAngle = 110f;
	public float MeleeDamageDelay = 0.5f;
	
	public AudioClip[] MeleeClips;
	
	public string NormalAnimation;
	public string FireAnimation;
	
	public LayerMask EnemyLayers;
	
	private IWeapon LastActiveWeapon;
	private Collider[] hitColliders;
	
	private bool isShooting;
	
	private float actualFireRate;
	private float nextShotTimer;
	private float meleeDamageTimer;
	/// <summary>
	/// Exposed as FireRate. Start doubles it into the swing length, so 0.3 gives 0.6 seconds, and
	/// changes made after Start have no effect.
	/// </summary>
	private float animationFireRate = 0.3f;
	
	private Queue<IEnemy> _damagedEnemies;
	
	private Transform _myTransform;
	
	public float FireRate
	{
		set
		{
			animationFireRate = value;
		}
		get
		{
			return animationFireRate;
		}
	}
	
	public bool IsShooting
	{
		set{isShooting = value;}
		get{return isShooting;}
	}
	
	public float AimAngle
	{
		set;get;
	}
	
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
		if(!playerManager)
		{
			playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();
		}
		if(!weaponAnimator)
		{
			weaponAnimator = GetComponent<WeaponAnimator>();
		}
		
		_damagedEnemies = new Queue<IEnemy>();
		
		_myTransform = transform;
	}
	
	// Use this for initialization
	void Start ()
	{
		actualFireRate = animationFireRate * 2f;
		
		nextShotTimer = actualFireRate;
		
		// Rank scales both damage and push: at rank 2 the multiplier is 3, so a MeleeDamage of 5
		// deals 15 per hit.
		DamageModifier = 1 + playerManager.rank;
		MeleeForce *= 1 + playerManager.rank;
		
		AmmoPackPickup.onAmmoPickup += OnAmmoPickup;
	}
	
	void OnDestroy()
	{
		AmmoPackPickup.onAmmoPickup -= OnAmmoPickup;
	}
	
	void OnEnable()
	{
		weaponAnimator.Weapon = this;
		weaponAnimator.AimFireAnimation = FireAnimation;
		weaponAnimator.NormalFireAnimation = NormalAnimation;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Aim mode cancels the swing at once and returns the slot, and no swing can start while
		// aiming.
		if(playerManager.Controller.AimMode)
		{
			if(playerManager.ActiveWeapon==this)
			{
				playerManager.ActiveWeapon=LastActiveWeapon;
				LastActiveWeapon = null;
				isShooting = false;
				return;
			}
			else
			{
				return;
			}
		}
		
		if(isShooting)
		{
			UpdateMelee();
		}
		else
		{
			if(playerManager.ActiveWeapon==this)
			{
				playerManager.ActiveWeapon = LastActiveWeapon;
				LastActiveWeapon = null;
			}
			
			if(FireButton.Instance.MessageActive)
			{
				StartMelee();
			}
		}
	}
	
	public void StartMelee()
	{
		if(isShooting)
		{
			return;
		}
		
		if(CheckMeleeEnemies()>0)
		{
			if(playerManager.ActiveWeapon!=this)
			{
				// The displaced weapon stops firing and its animator returns to idle before this
				// weapon takes the slot.
				LastActiveWeapon = playerManager.ActiveWeapon;
				LastActiveWeapon.IsShooting = false;
				LastActiveWeapon.GetAnimator().FireToIdle();
				playerManager.ActiveWeapon = this;
			}
			
			// The integer Random.Range excludes its upper bound and returns 0 or 1, so each
			// animation is chosen half the time.
			if(Random.Range(0,2)<1)
			{
				weaponAnimator.CurrentFireAnimation = NormalAnimation;
			}
			else
			{
				weaponAnimator.CurrentFireAnimation = FireAnimation;
			}
			
			nextShotTimer = actualFireRate;
			meleeDamageTimer = MeleeDamageDelay;
			
			isShooting = true;
		}
		else
		{
			isShooting = false;
		}
	}
	
	private void UpdateMelee()
	{
		// The first damage tick comes after MeleeDamageDelay, and later ticks come every
		// actualFireRate seconds. Of the colliders found at the start of the swing, only the ones
		// inside the cone are hit.
		if(meleeDamageTimer <= 0)
		{
			// With the defaults, a 0.6 s swing and a 0.5 s delay, the tick after 0.5 s is the only
			// one, because the next would fall at 1.1 s, after the swing has ended.
			meleeDamageTimer = actualFireRate;
			
			foreach(Collider hit in hitColliders)
			{
				if(Vector3.Angle(_myTransform.root.forward, hit.transform.position - _myTransform.root.position) < MeleeAngle)
					MeleeAttack(hit);
				
				// The sound check runs for every stored collider, including those outside the
				// cone, and starts a random clip only when none is playing.
				if(!audio.isPlaying)
				{
					audio.clip = MeleeClips[Random.Range(0, MeleeClips.Length)];
					audio.Play();
				}
			}
			
			
		}
		
		if(nextShotTimer <= 0)
		{
			isShooting = false;
		}

		nextShotTimer -= Time.deltaTime;
		meleeDamageTimer -= Time.deltaTime;
	}
	
	private void MeleeAttack(Collider hit)
	{
		foreach(IEnemy enemy in EnemyManager.Instance.EnemyList)
		{
			// An enemy is matched by the collider on its GameObject, and Contains keeps it from
			// being queued twice.
			if(hit.collider == enemy.GameObj.collider && !_damagedEnemies.Contains(enemy))
			{
				_damagedEnemies.Enqueue(enemy);
			}
		}
		while(_damagedEnemies.Count > 0)
		{
			IEnemy enemy = _damagedEnemies.Dequeue();
			int damage = (int)(MeleeDamage*DamageModifier);
			enemy.HealthScript.AdjustCurrentHealth(-damage);
			// This counts a kill when the hit killed the enemy: a kill deactivates it (and already
			// restores its health for the next spawn).
			if(!enemy.GameObj.activeSelf)
			{
				LevelStats.EnemiesKilledWithHandbag++;
			}
			enemy.ControllerScript.MeleeHit = true;
			// The push direction points from the handbag to the hit enemy, normalized.
			enemy.HealthScript.ApplyHitForce((hit.transform.position - _myTransform.position).normalized * MeleeForce);
			enemy.HealthScript.SetHitPoint(hit.transform.position);
			enemy.HealthScript.Headshot = false;
		}
		_damagedEnemies.Clear();
	}
	
	private int CheckMeleeEnemies()
	{
		int enemyCount = 0;
	
		// The result is stored for UpdateMelee, which checks the cone again on each tick against
		// the colliders' positions at that moment.
		hitColliders = Physics.OverlapSphere(_myTransform.position, playerManager.MeleeRange, EnemyLayers);
		
		if(hitColliders.Length > 0)
		{
			foreach(Collider collider in hitColliders)
			{
				// MeleeAngle is measured from the player root's forward on either side, so 110
				// degrees admits a 220-degree arc. Callers only test whether the count is above
				// zero.
				if(Vector3.Angle(_myTransform.root.forward, collider.transform.position - _myTransform.root.position) < MeleeAngle)
				{
					enemyCount ++;
				}
			}
		}
		
		return enemyCount;
	}	
	
	public void OnAmmoPickup(float count)
	{
		// LastActiveWeapon is non-null only while a swing holds the slot, so pickups are passed on
		// only then.
		if(LastActiveWeapon!=null)
		{
			LastActiveWeapon.OnAmmoPickup(count);
		}
	}
	
	public void OnSwitchWeapon()
	{
	}
	
	public void SetSlot(WeaponSlot targetSlot)
	{
	}
	
	public WeaponAnimator GetAnimator()
	{
		return weaponAnimator;
	}

    public void Fire()
    {
    }
}
