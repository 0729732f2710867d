using UnityEngine;

/// <summary>
/// Enemy machine gun. While FireWeapon is called every frame, it fires one raycast bullet each
/// RateOfFire seconds, and the spread narrows from StartSpread toward EndSpread with each shot.
/// </summary>
public class Weapon_Enemy_Machinegun : MonoBehaviour, IEnemyWeapon {

#region Variables
	// assign the weapon handling transform to this
	public Transform WeaponTransform;
	
	// default hand transform to attach with to
	public Transform HandTransform;
	
	// transform where the bullets are fired from
	public Transform MuzzleTransform;
	
	// transform for the muzzle flash
	public Transform MuzzleFlash;
	
	// tracer particle object
	public ParticleEmitter Tracer;
	/// <summary>
	/// Units per second given to each tracer particle. Ray normalizes its direction, so spread does
	/// not change this speed.
	/// </summary>
	public float TracerSpeed = 120.0f;
	
	// damage the bullet does at impact
	public int Damage = 3;
	
	// time delayed between shots (best if larger than the weapons actual fire rate)
	public float RateOfFire = 0.5f;
	
	// range used to determine if the player if within shooting distance
	public float Range = 12.0f;
	
	// default spread start spread
	public Vector2 StartSpread;
	/// <summary>
	/// Tightest spread. Keep each axis at or below StartSpread so the clamp range is the right way
	/// round.
	/// </summary>
	public Vector2 EndSpread;
	/// <summary>
	/// Taken off both axes on every shot. Example: start 0.1, end 0.02, step 0.01 gives 0.09 on the
	/// first shot and 0.02 from the eighth shot on.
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
		
		// Snap to the hand's pose before parenting, so the weapon sits with zero offset and
		// follows the animated hand.
		WeaponTransform.position = HandTransform.position;
		WeaponTransform.rotation = HandTransform.rotation;
		WeaponTransform.parent = HandTransform;
		
		// set the shooting timer to its default start state.
		fireRateTimer = 0;
	}
	
	/// <summary>
	/// LateUpdate runs after the frame's Update calls, so a shot fired during Update matches
	/// Time.frameCount here.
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
				// Play restarts the clip on each shot. Looping carries the sound between shots,
				// and clearing the loop lets the clip end once firing stops.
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
		// if so, reset its spread and show it
		if(controllerScript.ActiveWeapon == this){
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
	/// Call once per frame while attacking. The timer only counts down during calls. It starts at 0
	/// and must fall below 0, so the first call never fires. CurrentTarget must be set.
	/// </summary>
	public void FireWeapon(){			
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
	/// Spread tightens before the roll, so even the first shot uses StartSpread minus one step. An
	/// offset of 0.05 on the unit forward is about 2.9 degrees off axis. The ray is 100 long
	/// whatever Range is.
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
		
		// emit a tracer because all the cool kids are doing it
		Tracer.Emit(myRay.origin, myRay.direction * TracerSpeed, Tracer.minSize, Tracer.maxEnergy, Color.white);
		
		// used to store information about what the bullet impacted
		RaycastHit hitInfo;
		
		// check if the bullet has hit anything
		if(Physics.Raycast(myRay, out hitInfo, 100 ,LayersChecked)){
			// check if the bullet hit the player
			if(hitInfo.collider == player.collider){
				playerHealth.AttackerWeapon = this;
				playerHealth.AdjustCurrentHealth(-Damage);
				
				playerHealth.HitPosition = hitInfo.point;
				playerHealth.HitDirection = myRay.direction;
				playerHealth.KillerPosition = myTransform.position;
			}
		}
		
		// Set on misses too, so the flash and sound show for every shot.
		lastFrameShot = Time.frameCount;
	}
	
	public void ResetSpread(){
		actualSpread = StartSpread;
	}
#endregion Main Functions
}
