/*
 * Works like BarrelManager but for bullseye targets, and copies each spawner's rotation as well as
 * its position. Targets are linked to spawners through Bullseye.OccupiedSpawner and
 * BullseyeSpawner.Occupied. Bullseye.Update frees the spawner on destruction and calls
 * RespawnBullseye.
 */
using UnityEngine;
using System.Collections;

public class BullseyeManager : MonoBehaviour {

		public static BullseyeManager Instance;
		
		public Bullseye[] Targets;
		public BullseyeSpawner[] Spawners;
		
		void Awake () {
			Instance = this;
		}
		
		IEnumerator Start () {
			foreach (Bullseye target in Targets) {
				// wait for next frame
				yield return null;
				
				// Placement starts one frame in, so each spawner's Start has already reset
				// Occupied before a claim is made.
				BullseyeSpawner randSpawner = GetRandomSpawner();
				
				if (randSpawner != null) {
					target.transform.position = randSpawner.transform.position;
					target.transform.rotation = randSpawner.transform.rotation;
					target.OccupiedSpawner = randSpawner;
					randSpawner.Occupied = true;
				} else {
					Debug.LogError("No Barrel respawn point found! t: " + Time.time);
				}
			}
		}
		
		/// <summary>
		/// Each slot is swapped with a random index, then the first unoccupied spawner is returned,
		/// or null when all are taken. The Spawners array stays reordered.
		/// </summary>
		BullseyeSpawner GetRandomSpawner () {
			// Randomize spawners
			for (int t=0; t < Spawners.Length - 1; t++){
				var tmp = Spawners[t];
				var rand = Random.Range(0, Spawners.Length);
				Spawners[t] = Spawners[rand];
				Spawners[rand] = tmp;
			}
			
			// Get random free spawner
			foreach (BullseyeSpawner spawner in Spawners) {
				if (!spawner.Occupied) {
					return spawner;
				}
			}
			
			return null;
		}
		
		public void RespawnBullseye(Bullseye target, float delay) {
			StartCoroutine(Respawn(target, delay));
		}
		
		IEnumerator Respawn(Bullseye target, float delay) {
			
			// wait time...
			yield return new WaitForSeconds(delay);
			
			BullseyeSpawner randSpawner = GetRandomSpawner();
			
			// When every spawner is taken after the delay, the target stays inactive and no retry
			// is scheduled.
			if (randSpawner != null) {
				target.gameObject.SetActiveRecursively(true);
				target.transform.position = randSpawner.transform.position;
				target.transform.rotation = randSpawner.transform.rotation;
				target.OccupiedSpawner = randSpawner;
				randSpawner.Occupied = true;
			}
		}
}
