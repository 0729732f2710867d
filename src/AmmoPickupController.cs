/*
 * Keeps a pool of ammo packs and may drop one where something calls SpawnRandomPack. Packs start
 * inactive, and the controller also plays the shared pickup sound through its static Instance.
 */
using UnityEngine;

public class AmmoPickupController : MonoBehaviour {

		public static AmmoPickupController Instance;
		
		public AmmoPackPickup[] AmmoPacks;
		public float SpawnProbabilityPercent = 10f;
		
		void Awake() {
			Instance = this;
		}

		void Start () {
			foreach (AmmoPackPickup pack in AmmoPacks) {
				pack.gameObject.SetActiveRecursively(false);
			}
		}

		public void SpawnRandomPack(Vector3 pos) {

			float roll = Random.Range(0f, 100f);
			
			// roll lies between 0 and 100, so 10 gives about a one-in-ten chance. If every pack is
			// already Spawned, nothing appears.
			if (roll <= SpawnProbabilityPercent) {
				
				// Randomize pack order
				for (int t=0; t < AmmoPacks.Length - 1; t++){
					var tmp = AmmoPacks[t];
					var rand = Random.Range(0, AmmoPacks.Length);
					AmmoPacks[t] = AmmoPacks[rand];
					AmmoPacks[rand] = tmp;
				}
				
				// Get random inactive pack
				foreach (AmmoPackPickup pack in AmmoPacks) {
					if (!pack.Spawned) {
						pack.SpawnPack(pos);
						return;
					}
				}
			}
		}

		public void PlayAudio() {
			if (audio) {
				audio.Play();
			}
		}
}
