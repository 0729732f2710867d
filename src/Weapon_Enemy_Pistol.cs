using UnityEngine;

/// <summary>
/// Enemy pistol. It fires one raycast bullet each RateOfFire seconds while FireWeapon is called
/// every frame, and the spread narrows with each shot.
/// </summary>
public class Weapon_Enemy_Pistol : MonoBehaviour, IEnemyWeapon {

#region Variables
	// assign the weapon handling transform to this
	public Transform WeaponTransform;
	
	// default hand transform to attach with to
	public Transform HandTransform;
	
	// transform where the bullets are fired from
	public Transform MuzzleTransform;
	
	// transform for the muzzle flash
	public Transform MuzzleFlash;
	public WeaponTracers_Line Tracer;
	
	// damage the bullet does at impact
	public int Damage = 3;
	
	// time delayed between shots (best if larger than the weapons actual fire rate)
	public float RateOfFire = 0.5f;
	
	// range used to determine if the player if within shooting distance
	public float Range = 12.0f;
	
	// default spread start spread
	public Vector2 StartSpread;
	/// <summary>
	/// Tightest spread. Each axis should be at or below StartSpread for the clamp to work as a
	/// range.
	/// </summary>
	public Vector2 EndSpread;
	/// <summary>
	/// Subtracted from both axes per shot. Example: 0.08 start, 0.05 end, 0.01 step gives 0.07,
	/// 0.06, then 0.05 from the third shot on.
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
	/// Requires a "Player"-tagged object carrying PlayerHealth, Enemy_Animator and
	/// HeadLookController on the parent, and EnemyController on the root.
	/// </summary>
	void Awake(){	
		// cache
		myTransform = transform;
		player = GameObject.FindWithTag("Player").transform;
		
		animatorScript = transform.parent.GetComponent<Enemy_Animator>();
		controllerScript = myTransform.root.GetComponent<EnemyController>();
		
		headLook = transform.parent.GetComponent<HeadLookController>();
		
		playerHealth = player.GetComponent<PlayerHealth>();
		
		// Copy the hand's pose first, so after parenting the weapon has no offset from the hand.
		WeaponTransform.position = HandTransform.position;
		WeaponTransform.rotation = HandTransform.rotation;
		WeaponTransform.parent = HandTransform;
		
		// set the shooting timer to its default start state.
		fireRateTimer = 0;
	}
	
	/// <summary>
	/// Runs after Update, so lastFrameShot written by FireWeapon this frame equals Time.frameCount
	/// here.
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
				// Each shot restarts the clip. The loop flag bridges the gap to the next shot and
				// is cleared on idle frames so the clip runs out.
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
	/// Expected every frame while attacking; the timer only drains during calls. It starts at 0 and
	/// fires only below 0, so the earliest shot is on the second call. CurrentTarget must not be
	/// null.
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
	/// Narrowing happens before the random roll. The offset is in the muzzle's local X and Y, added
	/// to a unit forward. The ray length of 100 is separate from Range.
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
			// The line tracer is drawn only when the ray hits something, so misses leave no
			// tracer.
			Tracer.DrawTracer(myRay.origin, hitInfo.point);
			
			// check if the bullet hit the player
			if(hitInfo.collider == player.collider){
				playerHealth.AttackerWeapon = this;
				playerHealth.AdjustCurrentHealth(-Damage);
				
				playerHealth.HitPosition = hitInfo.point;
				playerHealth.HitDirection = myRay.direction;
				playerHealth.KillerPosition = myTransform.position;
			}
		}
		
		// Recorded on misses as well, so every shot flashes and sounds.
		lastFrameShot = Time.frameCount;
	}
	
	public void ResetSpread(){
		actualSpread = StartSpread;
	}
#endregion Main Functions
}
