/*
 * Pooled ammo pack: when the player's collider enters its trigger it plays the controller's pickup
 * sound, raises the static onAmmoPickup event with AmmoCountPercent and deactivates itself.
 * SpawnPack brings it back at a position and starts its rotate tween.
 */
using UnityEngine;

public class AmmoPackPickup : MonoBehaviour {

	public delegate void EventHandler(float count);
	public static event EventHandler onAmmoPickup;

	public GameObject TweenObject;
	public Collider playerCollider;
	public float AmmoCountPercent = 5f;

		/// <summary>
		/// Tracks whether the pack is in the world; AmmoPickupController reuses only packs where
		/// this is false.
		/// </summary>
		public bool Spawned {
			get;
			set;
		}
		
		void Awake () {
			if (!playerCollider) {
				playerCollider = GameObject.FindWithTag ("Player").collider;
			}
		}

		void OnEnable () {
			Spawned = true;
		}

		void OnDisable () {
			Spawned = false;
		}

		void OnTriggerEnter(Collider other) {
			if (other == playerCollider) {
				PickupPack ();
			}
		}

		public void PickupPack() {
			Spawned = false;

			AmmoPickupController.Instance.PlayAudio();

			OnAmmoPickup(AmmoCountPercent);

			gameObject.SetActiveRecursively(false);
		}

		public void SpawnPack(Vector3 pos) {
			Spawned = true;

			transform.position = pos;

			gameObject.SetActiveRecursively(true);

			iTweenEvent.GetEvent(TweenObject, "rotate").Play();
		}

	void OnAmmoPickup(float count) {
		if (onAmmoPickup != null) {
			onAmmoPickup(count);
		}
	}
}
