using UnityEngine;

/// <summary>
/// Enemy rocket launcher. It has no spread or damage of its own; each shot activates a pooled
/// rocket at the muzzle.
/// </summary>
public class Weapon_Enemy_RPG : MonoBehaviour, IEnemyWeapon {

#region Variables
	// assign the weapon handling transform to this
	public Transform WeaponTransform;
	
	// default hand transform to attach with to
	public Transform HandTransform;
	
	// transform where the bullets are fired from
	public Transform MuzzleTransform;
	
	// time delayed between shots (best if larger than the weapons actual fire rate)
	public float RateOfFire = 0.5f;
	
	// pool of rockets to instaniate
	public Weapon_Enemy_RPG_Rocket[] rockets;
	
	// range used to determine if the player if within shooting distance
	public float Range = 12.0f;
	
	// name of the shooting animation of this weapon
	public string FireAnimationName;
#endregion Variables
	
#region Private Variables
	// fire rate timer store
	private float fireRateTimer;
	
	// state scripts
	private EnemyController controllerScript;
	private Enemy_Animator animatorScript;
	private HeadLookController headLook;
	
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
	void Awake(){	
		// cache
		myTransform = transform;
		player = GameObject.FindWithTag("Player").transform;
		
		animatorScript = transform.parent.GetComponent<Enemy_Animator>();
		controllerScript = myTransform.root.GetComponent<EnemyController>();
		
		headLook = transform.parent.GetComponent<HeadLookController>();
		
		WeaponTransform.position = HandTransform.position;
		WeaponTransform.rotation = HandTransform.rotation;
		WeaponTransform.parent = HandTransform;
		
		// set the shooting timer to its default start state.
		fireRateTimer = 0;
	}
	
	void OnEnable(){
		// check to see if this weapon has been selected and assigned to the controller
		// if so, show it
		if(controllerScript.ActiveWeapon == this){
			WeaponTransform.gameObject.SetActive(true);
		}else{
			WeaponTransform.gameObject.SetActive(false);
		}
	}
	
	// disable the mesh for the gun
	void OnDisable(){
		if(WeaponTransform){
			WeaponTransform.gameObject.SetActive(false);	
		}
	}
	
	// destroy all rockets when the weapon is destroyed
	void OnDestroy(){
		// Rockets are unparented in Start and so are not destroyed with the launcher; they are
		// destroyed here. Every entry must be non-null.
		for(int i=0; i<rockets.Length; i++){
			Destroy(rockets[i].gameObject);	
		}
	}
	
	void Start(){
		if(controllerScript.ActiveWeapon == this){
			WeaponTransform.gameObject.SetActive(true);
		}
		
		// clear any parents from the rockets
		for(int i=0; i<rockets.Length; i++){
			// Unparented so a rocket in flight does not move with the enemy; rockets stay inactive
			// until fired.
			rockets[i].transform.parent = null;
			rockets[i].gameObject.SetActive(false);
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
#endregion
	
#region Main Functions
	/// <summary>
	/// Called every frame while attacking. The timer starts at 0 and must drop below 0, so the
	/// first call never fires. CurrentTarget must be set.
	/// </summary>
	public void FireWeapon(){
		// only fire if the fire rate timer has passed
		if(fireRateTimer < 0){
			// aim the enemy so it looks at the target
			MuzzleTransform.LookAt(controllerScript.CurrentTarget);
			
			// toggle the state to allow animations to play
			animatorScript.IsShooting = true;
			
			// shoot the rocket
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
	/// Takes the first inactive rocket. If all are in flight no rocket launches, but the sound
	/// still plays and the timer still resets.
	/// </summary>
	void FireSingleShot(){
		// find a inactive rocket from the pool
		for(int i=0; i<rockets.Length; i++){
			if(!rockets[i].gameObject.activeSelf){
				// Pose is set before activation because the rocket's OnEnable reads its forward
				// for the launch velocity.
				rockets[i].transform.position = MuzzleTransform.position;
				rockets[i].transform.rotation = MuzzleTransform.rotation;
				rockets[i].gameObject.SetActive(true);
				break;
			}
		}
		
		if(audio){
			audio.Play();
		}
	}
	
	/// <summary>
	/// The rocketlauncher does not use any spread, but it is required due to the IEnemyWeapon interface
	/// </summary>
	public void ResetSpread(){
		return;
	}
#endregion Main Functions
}
