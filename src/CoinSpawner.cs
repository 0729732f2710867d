/*
 * Spawn point flag for coins, reset to free when the component starts.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour
{
    public bool Occupied { get; set; }

    private void Start()
    {
        Occupied = false;
    }
}
