using UnityEngine;

/// <summary>
/// Enemy burst gun. It fires BurstLength raycast shots RateOfFire apart, then pauses for
/// TimeBetweenBursts. Spread narrows per shot and tracer lines are used in turn from a pool.
/// </summary>
public class Weapon_Enemy_SMG : MonoBehaviour, IEnemyWeapon {

#region Variables
	// assign the weapon handling transform to this
	public Transform WeaponTransform;
	
	// default hand transform to attach with to
	public Transform HandTransform;
	
	// transform where the bullets are fired from
	public Transform MuzzleTransform;
	
	// transform for the muzzle flash
	public Transform MuzzleFlash;
	
	// tracer line pool
	public WeaponTracers_Line[] Tracers;
	
	// damage the bullet does at impact
	public int Damage = 3;
	
	// time delayed between shots (best if larger than the weapons actual fire rate)
	public float RateOfFire = 0.5f;
	
	// number of shots in a burst
	public int BurstLength = 3;
	
	// time after a burst before the next burst can be fired
	public float TimeBetweenBursts = 2.0f;
	
	// range used to determine if the player if within shooting distance
	public float Range = 12.0f;
	
	// default spread start spread
	public Vector2 StartSpread;
	/// <summary>
	/// Tightest spread. Keep each axis at or below StartSpread so the clamp bounds stay ordered.
	/// </summary>
	public Vector2 EndSpread;
	/// <summary>
	/// Taken off both axes on every shot. Example: 0.1 start, 0.04 end, 0.02 step gives 0.08, 0.06,
	/// then 0.04.
	/// </summary>
	public float SpreadStep = 0.01f;
	
	// name of the shooting animation of this weapon
	public string FireAnimationName;
	
	// enemy and player layers checked by bullet trace
	public LayerMask LayersChecked;
	
#endregion Variables
	
#region Private Variables
	// fire rate timer store
	private float fireRateTimer;
	
	// last frame the weapon fired a bullet
	private int lastFrameShot = -1;
	
	// state scripts
	private EnemyController controllerScript;
	private Enemy_Animator animatorScript;
	private HeadLookController headLook;
	private PlayerHealth playerHealth;
	
	// spread random values
	private Vector3 actualSpread;
	private Vector3 spreadRandom;
	
	// the id of the tracer to activate
	private int activeTracer;
	
	// the current round in the burst
	private int currentBurstRound;

	// cache
	private Transform myTransform;
	private Transform player;
#endregion Private Variables
	
#region Properties
	public float FireRate{
		get{ return RateOfFire; }
		set{ RateOfFire = value; }
	}

	public float AttackRange{
		get{ return Range; }
		set{ Range = value; }
	}
	
	public string ShootAnimationName{
		get{ return FireAnimationName; }
		set{ FireAnimationName = value; }
	}

	public bool IsReloading{
		get;
		set;
	}
	
	public EnemyController ControllerScript{
		get{ return controllerScript; }
		set{ controllerScript = value; }
	}
#endregion Properties
	
#region Initialization functions
	/// <summary>
	/// Needs a "Player"-tagged object with PlayerHealth, Enemy_Animator and HeadLookController on
	/// the parent, and EnemyController on the root.
	/// </summary>
	void Awake(){	
		// cache
		myTransform = transform;
		player = GameObject.FindWithTag("Player").transform;
		
		animatorScript = transform.parent.GetComponent<Enemy_Animator>();
		controllerScript = myTransform.root.GetComponent<EnemyController>();
		
		headLook = transform.parent.GetComponent<HeadLookController>();
		
		playerHealth = player.GetComponent<PlayerHealth>();
		
		WeaponTransform.position = HandTransform.position;
		WeaponTransform.rotation = HandTransform.rotation;
		WeaponTransform.parent = HandTransform;
		
		// set the shooting timer to its default start state.
		fireRateTimer = 0;
	}
	
	/// <summary>
	/// After all Update calls, so a shot fired in Update this frame is seen by the frame check
	/// below.
	/// </summary>
	void LateUpdate(){
		// look at the current target, or at the player if there is none
		if(controllerScript.CurrentTarget){
			headLook.target = controllerScript.CurrentTarget.position;
		}else{
			headLook.target = player.position;
		}
		
		// check if this gun fired this frame to activate muzzle flash
		if(lastFrameShot == Time.frameCount){
			MuzzleFlash.eulerAngles = new Vector3(MuzzleFlash.eulerAngles.x, MuzzleFlash.eulerAngles.y, Random.Range(0f, 359f));
			MuzzleFlash.renderer.enabled = true;
			
			// play audio
			if(audio){
				// Every shot restarts the clip. The loop keeps it sounding within a burst and is
				// switched off on idle frames so the clip can end.
				audio.Play();
				audio.loop = true;
			}
		}else{
			MuzzleFlash.renderer.enabled = false;
			
			// stop audio
			if(audio){
				audio.loop = false;
			}
		}
	}

	void OnEnable(){
		// check to see if this weapon has been selected and assigned to the controller
		// if so, reset its state and show it
		if(controllerScript.ActiveWeapon == this){
			// Re-enabling starts a fresh burst at the first tracer and full spread.
			activeTracer = 0;
			currentBurstRound = 0;
			actualSpread = StartSpread;
			WeaponTransform.gameObject.SetActive(true);
		}else{
			WeaponTransform.gameObject.SetActive(false);
		}
	}
	
	void Start () {
		if(controllerScript.ActiveWeapon == this){
			WeaponTransform.gameObject.SetActive(true);
		}
	}
	
	public void SelectWeapon(){
		// set the animation mechanism to use this weapon
		animatorScript.ActiveWeapon = this;
		controllerScript.ActiveWeapon = this;
		
		// enable the mesh for the gun
		if(!WeaponTransform.gameObject.activeSelf){
			WeaponTransform.gameObject.SetActive(true);
		}
	}
	
	void OnDisable(){
		// disable the mesh for the gun
		if(WeaponTransform){
			WeaponTransform.gameObject.SetActive(false);	
		}
	}
#endregion

#region Main Functions
	/// <summary>
	/// Call every frame while attacking. Once BurstLength shots are counted, the next call replaces
	/// the remaining rate timer with the pause. Example: 3 rounds at 0.1 with a 2 second pause
	/// gives three shots about 0.1 apart, then about 2 seconds of silence. CurrentTarget must be
	/// set.
	/// </summary>
	public void FireWeapon(){
		// check to see if the burst limit has been reached
		if(currentBurstRound >= BurstLength){
			// reset the fire rate to the time duration between bursts
			fireRateTimer = TimeBetweenBursts;
			
			// reset the round count of the burst
			currentBurstRound = 0;
		}
		
		if(fireRateTimer < 0){
			// aim the enemy so it looks at the target
			MuzzleTransform.LookAt(controllerScript.CurrentTarget);
			
			animatorScript.IsShooting = true;
			
			// fire the bullets
			FireSingleShot();
			
			// reset the shooting timer to accomdate the rate of fire
			fireRateTimer = RateOfFire;
		}else{
			animatorScript.IsShooting = false;
		}
		
		// reduce the fire rate timer by the delta time
		fireRateTimer -= Time.deltaTime;
	}
	
	/// <summary>
	/// Spread narrows before the random roll. The ray is 100 long regardless of Range.
	/// </summary>
	void FireSingleShot(){
		// tighten the current spread of the weapon
		actualSpread.Set(actualSpread.x - SpreadStep, actualSpread.y - SpreadStep, 0);
		
		// clamp to the min and max spread values
		actualSpread.Set(
			Mathf.Clamp(actualSpread.x, EndSpread.x, StartSpread.x),
			Mathf.Clamp(actualSpread.y, EndSpread.y, StartSpread.y),
			0);
		
		// calculate a spread amount based on the actual spread
		spreadRandom.Set(
			Random.Range(-actualSpread.x, actualSpread.x),
			Random.Range(-actualSpread.y, actualSpread.y),
			0);
		
		// get the ray from the gun along with the spread range
		Ray myRay = new Ray(MuzzleTransform.position, MuzzleTransform.forward + MuzzleTransform.TransformDirection(spreadRandom));
		
		// used to store information about what the bullet impacted
		RaycastHit hitInfo;
		
		// check if the bullet has hit anything
		if(Physics.Raycast(myRay, out hitInfo, 100 ,LayersChecked)){
			// Tracers are drawn only on hits and are used in turn, wrapping to 0: with four lines,
			// 0, 1, 2, 3, 0. Tracers needs at least one entry.
			Tracers[activeTracer].DrawTracer(myRay.origin, hitInfo.point);
			activeTracer++;
			
			if(activeTracer >= Tracers.Length){
				activeTracer = 0;
			}
			
			// check if the bullet hit the player
			if(hitInfo.collider == player.collider){
				playerHealth.AttackerWeapon = this;
				playerHealth.AdjustCurrentHealth(-Damage);
				
				playerHealth.HitPosition = hitInfo.point;
				playerHealth.HitDirection = myRay.direction;
				playerHealth.KillerPosition = myTransform.position;
			}
		}
		
		// Counted for hits and misses alike, so a burst is always BurstLength shots.
		currentBurstRound++;
		lastFrameShot = Time.frameCount;
	}
	
	public void ResetSpread(){
		actualSpread = StartSpread;
	}
#endregion Main Functions
}
