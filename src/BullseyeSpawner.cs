/*
 * Bullseye spawn point that records whether a target holds it; it starts free.
 */
using UnityEngine;

public class BullseyeSpawner : MonoBehaviour {

		public bool Occupied {
			get; set;
		}
		
		void Start () {
			Occupied = false;
		}
}
