/*
 * Rocket projectile that flies at a constant Speed while weaving randomly, and explodes on contact
 * with anything not tagged Player or after AutoDestroyTime. It is reused by enabling and
 * disabling, so OnEnable restarts its velocity and timer, and OnDisable cancels a pending timed
 * explosion.
 */
using UnityEngine;

public class Weapon_RPG_Rocket : MonoBehaviour {

	public GameObject Explosion;

	// Rocket change direction
	public float Speed = 100f;
	public float SineAngle = 60f;
	public float SineAmount = 40f;
	public float SineTime = 1f;

	private float actualSineAmount = 0f;
	private float actualSineAngle = 0f;
	private float sineTimer = 0f;
	
	private bool directionLeft = false;
	private int horizontalRandom = 0;

	public float AutoDestroyTime = 2.5f;

	void OnEnable() {

		rigidbody.velocity = transform.forward * Speed;

		sineTimer = 0f;
		actualSineAngle = Random.RandomRange(-SineAngle, SineAngle);
		actualSineAmount = 0f;

		Invoke ("Explode", AutoDestroyTime);
	}

	void OnDisable() {

		if (IsInvoking ("Explode")) {
			CancelInvoke ("Explode");
		}
	}

	/// <summary>
	/// Every SineTime seconds a new random angle and amount are picked. The sine of the angle
	/// scales a sideways offset on x and half of it on y, and the rocket slerps toward it. For
	/// example, an angle of 30 with an amount of 40 gives the offset (20, 10, 0).
	/// </summary>
	void Update() {
		// Change direction with sinus
		if (sineTimer <= 0f) {
			actualSineAngle = Random.Range(-SineAngle, SineAngle);
			actualSineAmount = Random.Range(0f, SineAmount);
			sineTimer = SineTime;
		}

		sineTimer -= Time.deltaTime;

		Vector3 sineVector = new Vector3(Mathf.Sin (actualSineAngle * Mathf.PI / 180f) * actualSineAmount,
			Mathf.Sin (actualSineAngle * Mathf.PI / 180f) * (actualSineAmount * 0.5f),0f);

		Quaternion newRotation = Quaternion.LookRotation (transform.forward - transform.TransformDirection(sineVector));
		transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * SineTime);

		// Velocity is reassigned each frame so the rocket keeps full speed along its turned
		// forward.
		rigidbody.velocity = transform.forward * Speed;
	}

	void OnCollisionEnter(Collision hit) {
		if (hit.collider.tag != "Player") {
			Explode();
		}
	}

	void Explode() {
		Instantiate (Explosion, transform.position, Quaternion.identity);

		gameObject.SetActive(false);
	}
}
