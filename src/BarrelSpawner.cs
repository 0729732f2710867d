/*
 * Barrel spawn point that records whether a barrel holds it; it starts free.
 */
using UnityEngine;

public class BarrelSpawner : MonoBehaviour {

		public bool Occupied {
			get; set;
		}

		void Start () {
			Occupied = false;
		}
}
