/*
 * Places every barrel on a random free BarrelSpawner at start and puts destroyed barrels back
 * after a delay. This class sets both sides of the link, Barrel.OccupiedSpawner and
 * BarrelSpawner.Occupied, and Barrel.Kill clears them. Awake publishes the static Instance that
 * barrels and the shotgun use.
 */
using UnityEngine;
using System.Collections;

public class BarrelManager : MonoBehaviour {

		public static BarrelManager Instance;
		
		public Barrel[] Barrels;
		public BarrelSpawner[] BarrelSpawners;

		void Awake () {
			Instance = this;
		}

		IEnumerator Start () {
			foreach (Barrel barrel in Barrels) {
				// wait for next frame
				yield return null;

				// Yielding before the first claim lets each spawner's Start, which sets Occupied
				// to false, run first so it cannot wipe out a claim.
				BarrelSpawner randSpawner = GetRandomSpawner();
				
				if (randSpawner != null) {
					barrel.transform.position = randSpawner.transform.position;
					barrel.OccupiedSpawner = randSpawner;
					randSpawner.Occupied = true;
				} else {
					Debug.LogError("No Barrel respawn point found! t: " + Time.time);
				}
			}
		}

		/// <summary>
		/// Swaps each slot with a random one, then returns the first unoccupied spawner in the
		/// shuffled order, or null if all are taken. The shuffle leaves the array reordered.
		/// </summary>
		BarrelSpawner GetRandomSpawner () {
			// Randomize spawners
			for (int t=0; t < BarrelSpawners.Length - 1; t++){
				var tmp = BarrelSpawners[t];
				var rand = Random.Range(0, BarrelSpawners.Length);
				BarrelSpawners[t] = BarrelSpawners[rand];
				BarrelSpawners[rand] = tmp;
			}
			
			// Get random free spawner
			foreach (BarrelSpawner spawner in BarrelSpawners) {
				if (!spawner.Occupied) {
					return spawner;
				}
			}
			
			return null;
		}

		public void RespawnBarrel(Barrel barrel, float delay) {
			StartCoroutine(Respawn(barrel, delay));
		}

		IEnumerator Respawn(Barrel barrel, float delay) {
			
			// wait time...
			yield return new WaitForSeconds(delay);
			
			BarrelSpawner randSpawner = GetRandomSpawner();
			
			// If no spawner is free after the delay, the barrel stays inactive and is not retried.
			if (randSpawner != null) {
				barrel.gameObject.SetActiveRecursively(true);
				barrel.transform.position = randSpawner.transform.position;
				barrel.OccupiedSpawner = randSpawner;
				randSpawner.Occupied = true;
			}
		}
}
