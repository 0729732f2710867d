using UnityEngine;

/// <summary>
/// Secondary enemy_ melee_ one hand - melee weapon for enemies
/// </summary>
public class Enemy_Melee_OneHand : MonoBehaviour, IEnemyWeapon
{
	/// <summary>
	/// The fire animation clip.
	/// </summary>
	public string FireAnimationName;
	
	/// <summary>
	/// The damage.
	/// </summary>
	public int Damage = 3;
	
	/// <summary>
	/// The rate of fire.
	/// </summary>
	public float RateOfFire = 1.0f;
	
	/// <summary>
	/// The damage time.
	/// </summary>
	public float DamageTime = 0.3f;
	
	/// <summary>
	/// The range.
	/// </summary>
	public float Range = 2f;
	
	/// <summary>
	/// The layers checked.
	/// </summary>
	public LayerMask LayersChecked;
	
	// Fire rate of the gun
	public float FireRate
	{
		get
		{
			return RateOfFire;
		}
		set
		{
			RateOfFire = value;
		}
	}
	
	// Range of weapon for range chechks - vision and hearing
	public float AttackRange
	{
		get
		{
			return Range;
		}
		set
		{
			Range = value;
		}
	}
	
	// Name of shooting animation to KNOW WHICH ANIMATION TO CHECK! 
	public string ShootAnimationName
	{
		get
		{
			return FireAnimationName;
		}
		set
		{
			FireAnimationName = value;
		}
	}
	
	// Reload state of the weapon
	public bool IsReloading {get; set;}
	
	private EnemyController controllerScript;
	public EnemyController ControllerScript
	{
		get
		{
			return controllerScript;
		}
		set
		{
			controllerScript = value;
		}
	}
	
	// Timers
	float fireRateTimer;
	float damageTimer;
	
	private Enemy_Animator animatorScript;
	private PlayerHealth playerHealth;
	private IEnemyWeapon LastActiveWeapon;
	private Transform myTransform;
	private Transform player;
	
	public AudioClip[] MeleeClips;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		myTransform = transform;
		player = GameObject.FindWithTag("Player").transform;
		// This object must be a child of the enemy that holds Enemy_Animator and EnemyController.
		animatorScript = transform.parent.GetComponent<Enemy_Animator>();
		controllerScript = transform.parent.GetComponent<EnemyController>();
		playerHealth = player.GetComponent<PlayerHealth>();
		fireRateTimer = 0f;
		damageTimer = DamageTime;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Check range
		if(Vector3.Distance(player.position, myTransform.position) <= Range)
		{
			// While the player is in range this weapon takes over both scripts. The previous
			// weapon is remembered so it can be restored when the player leaves.
			if(controllerScript.ActiveWeapon != this)
			{
				LastActiveWeapon = controllerScript.ActiveWeapon;
				
				controllerScript.ActiveWeapon = this;
				animatorScript.ActiveWeapon = this;
			}
			
		}
		// If player is out of range
		else
		{
			// The cooldown is cleared out of range. Because the check below needs a value under 0,
			// the first swing after re-entry starts one call later.
			fireRateTimer = 0f;
			if(controllerScript.ActiveWeapon == this)
			{
				controllerScript.ActiveWeapon = LastActiveWeapon;
				animatorScript.ActiveWeapon = LastActiveWeapon;
			}
		}
	}
	
	/// <summary>
	/// Fires the weapon.
	/// </summary>
	public void FireWeapon()
	{
		// Expected once per frame. Example: DamageTime 0.3 and RateOfFire 1 land a hit 0.3 s into
		// the swing, followed by a 1 s cooldown.
		if(fireRateTimer < 0f)
		{
			animatorScript.IsShooting = true;
			
			// Control damage timer
			damageTimer -= Time.deltaTime;
			if(damageTimer < 0f)
			{
				FireSingleShot();
				damageTimer = DamageTime;
				fireRateTimer = RateOfFire;
			}
		}
		else
		{
			animatorScript.IsShooting = false;
		}
		
		fireRateTimer -= Time.deltaTime;
	}
	
	/// <summary>
	/// Fires the single shot.
	/// </summary>
	void FireSingleShot()
	{
		// Check if anything is in front of us
		Collider[] attackable = Physics.OverlapSphere(myTransform.position, Range, LayersChecked);
		// Only the first collider found is tested, against a 90 degree cone in front of the root.
		if(attackable.Length > 0 && Vector3.Angle(myTransform.root.forward, attackable[0].transform.position - myTransform.root.position) < 45f)
		{
			playerHealth.AttackerWeapon = this;
			playerHealth.AdjustCurrentHealth(-Damage);
			playerHealth.HitPosition = player.position;
			playerHealth.HitDirection = (playerHealth.transform.position - myTransform.position).normalized;
			playerHealth.KillerPosition = myTransform.position;
			
			// A new clip starts only after the previous one finishes, so quick hits do not cut
			// sounds short. MeleeClips must not be empty.
			if(!audio.isPlaying)
			{
				// Create some random melee hits
				audio.clip = MeleeClips[Random.Range(0, MeleeClips.Length)];
				audio.Play();
			}
		}
	}
	
	/// <summary>
	/// Resets the spread - interface implementation
	/// </summary>
	public void ResetSpread()
	{
	}
	
	/// <summary>
	/// Selects the weapon.
	/// </summary>
	public void SelectWeapon()
	{
	}
}
