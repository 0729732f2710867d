using UnityEngine;

/// <summary>
/// Pooled rocket. It flies at constant speed, weaves at random, steers toward the player when the
/// player is near its nose, and deactivates itself on explosion.
/// </summary>
public class Weapon_Enemy_RPG_Rocket : MonoBehaviour {
	
#region Variables
	// explosion prefab to instantiate when rocket dies
	public GameObject Explosion;
	
	// raw movement speed of the rocket
	public float Speed = 100.0f;

	// the max angle the rocket will weave when moving
	public float SineAngle = 60.0f;
	
	// the max amount of weave the rocket will produce
	public float SineAmount = 40.0f;
	
	// how fast it weaves left and right
	public float SineTime = 1.0f;
	
	// once the rocket has flown close enough to the target, it will want to seek directly toward it
	public float playerSeekAngle = 45.0f;
	
	// max auto-destruct time in case the rocket has flown far from the target
	public float AutoDestroyTime = 2.5f;
	
#endregion Variables

#region Private Variables
	// used for "sin" weaving of the rockets
	private float actualSineAmount;
	private float actualSineAngle;
	private float sineTimer;
	
	// cache
	private Transform _myTransform;
	private Transform _playerTransform;
#endregion Private Variables
	
#region Initialization Functions
	/// <summary>
	/// Needs PlayerHealth.Instance to exist. The seek angle is halved once here, not on each
	/// enable, so pooled reuse does not keep shrinking it: 45 becomes 22.5.
	/// </summary>
	void Awake(){
		// cache
		_myTransform = transform;
		_playerTransform = PlayerHealth.Instance.transform;
		
		// values close to enable weaving effect
		playerSeekAngle *= 0.5f;
	}
	
	void OnEnable(){
		// start the rocket off by immediately moving it
		rigidbody.velocity = _myTransform.forward * Speed;
		
		// time to wait before moving in a different weaving direction
		sineTimer = 0;
		
		// next weave angle to acheive the effect
		actualSineAngle = Random.RandomRange(-SineAngle, SineAngle);
		
		// amount of weaving to calculate
		actualSineAmount = 0;
		
		// schedual the auto destruction protocol
		Invoke("Explode", AutoDestroyTime);
	}
	
	/// <summary>
	/// Cancels the timed Explode so it cannot detonate the rocket after it is reused from the pool.
	/// </summary>
	void OnDisable(){
		// cancel the auto destruct function if the rocket has exploded
		if(IsInvoking("Explode")){
			CancelInvoke("Explode");
		}
	}
	
	/// <summary>
	/// A new random weave is picked every SineTime seconds. The offset's X is sin(angle)*amount and
	/// its Y is an eighth of that: 30 degrees and 40 give 20 and 2.5. Velocity is reapplied each
	/// step so contacts cannot slow it.
	/// </summary>
	void FixedUpdate () {
		// weave the rocket by faking a sin wave
		if(sineTimer <= 0){
			actualSineAngle = Random.Range(-SineAngle, SineAngle);
			actualSineAmount = Random.Range(0, SineAmount);
			sineTimer = SineTime;
		}
		
		sineTimer -= Time.deltaTime;
		
		// the rocket will steer toward the target when it is within the seek angle
		if(Vector3.Angle(_myTransform.forward, _playerTransform.position - _myTransform.position) < playerSeekAngle){
			Vector3 tempAmount = new Vector3(Mathf.Sin(actualSineAngle * Mathf.PI / 180) * actualSineAmount, Mathf.Sin(actualSineAngle * Mathf.PI / 180) * (actualSineAmount * 0.5f), 0); 
			
			tempAmount.y *= 0.25f;
			
			// lerp rotate the rocket for smoothness
			Quaternion newRotation = Quaternion.LookRotation(_playerTransform.position - _myTransform.position + tempAmount);
			_myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, newRotation, Time.deltaTime * SineTime);
		}
		
		// apply the new velocity data
		rigidbody.velocity = _myTransform.forward * Speed;
	}
#endregion Initialization Functions
	
#region Main Functions
	/// <summary>
	/// Make the rocket explode automatically on contact
	/// </summary>
	void OnCollisionEnter(Collision hit){
		// Contacts with Enemy-tagged colliders do not detonate it.
		if(hit.collider.tag != "Enemy"){
			Explode();
		}
	}
	
	void Explode(){
		Instantiate(Explosion, _myTransform.position, Quaternion.identity);
		// Deactivating returns the rocket to the launcher's pool.
		gameObject.SetActiveRecursively(false);
	}
#endregion
}
