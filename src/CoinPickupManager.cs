/*
 * Places each coin in Coins at a randomly chosen free CoinSpawner at startup, one coin per frame,
 * and later re-places a coin on request after a delay. Awake stores the component in the static
 * Instance, which is how other scripts reach RespawnCoin. Spawner occupancy is the shared state:
 * placing a coin sets the spawner's Occupied flag and records that spawner on the coin, and
 * GetRandomSpawner returns only spawners whose flag is false.
 */
using UnityEngine;
using System.Collections;

public class CoinPickupManager : MonoBehaviour
{
    public static CoinPickupManager Instance;
    public CoinPickup[] Coins;
    public CoinSpawner[] Spawners;

    private void Awake()
    {
        Instance = this;
    }

    private IEnumerator Start()
    {
        foreach (CoinPickup coin in Coins)
        {
            // Yielding before each placement spreads the coins over frames and lets
            // CoinSpawner.Start, which clears Occupied, run before the first spawner is chosen.
            yield return null;

            CoinSpawner spawner = GetRandomSpawner();
            if (spawner != null)
            {
                coin.transform.position = spawner.transform.position;
                coin.transform.rotation = spawner.transform.rotation;

                coin.OccupiedSpawner = spawner;
                spawner.Occupied = true;

            }
            else
                Debug.LogError("No Coin respawn point found! t: " + Time.time);

        }

    }

    private CoinSpawner GetRandomSpawner()
    {
        // Shuffles Spawners in place by swapping each slot except the last with a random index
        // over the whole array, then returns the first free spawner in the new order; it returns
        // null when all are occupied or the array is empty.
        for (int t = 0; t < Spawners.Length - 1; t++)
        {
            CoinSpawner temp = Spawners[t];

            int randomIndex = Random.Range(0, Spawners.Length);

            Spawners[t] = Spawners[randomIndex];
            Spawners[randomIndex] = temp;
        }

        foreach (CoinSpawner spawner in Spawners)
        {
            if (!spawner.Occupied)
                return spawner;
        }

        return null;
    }

    public void RespawnCoin(CoinPickup target, float delay)
    {
        StartCoroutine(Respawn(target, delay));
    }

    private IEnumerator Respawn(CoinPickup target, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Unlike Start, a failed search here logs nothing and leaves the target as it was.
        CoinSpawner spawner = GetRandomSpawner();
        if (spawner != null)
        {
            target.gameObject.SetActiveRecursively(true);
            target.transform.position = spawner.transform.position;
            target.transform.rotation = spawner.transform.rotation;

            target.OccupiedSpawner = spawner;
            spawner.Occupied = true;
        }
    }

    public void PlayAudio()
    {
        if (audio)
            audio.Play();
    }
}
