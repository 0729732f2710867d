/*
 * Coin that anything tagged Player collects on contact. It adds PointsForPickup to the score and
 * one to the coin count, disables itself, frees its spawner and asks CoinPickupManager to respawn
 * it after RespawnDelay and play the pickup sound.
 */
using UnityEngine;

public class CoinPickup : MonoBehaviour {

    public int PointsForPickup = 1;

    public ParticleEmitter PickupParticles;

    // Respawn delay
    public float RespawnDelay = 10f;

    // Script refs
    private HUD_ScoreText _scoreText;

    public CoinSpawner OccupiedSpawner { get; set; }

    void Awake () {
	}

	void Start () {

        // Init scoretext script
        _scoreText = HUD_ScoreText.Instance;
	}

	void OnEnable() {

	}

    void OnTriggerEnter(Collider other) {

        if (other.CompareTag ("Player")) {

            LevelStats.Score += PointsForPickup;

            LevelStats.Coins += 1;

            // Deactivating first means no further trigger events from this coin until the manager
            // brings it back.
            gameObject.SetActive(false);

            if (OccupiedSpawner != null) OccupiedSpawner.Occupied = false;

            CoinPickupManager.Instance.RespawnCoin(this, RespawnDelay);

            CoinPickupManager.Instance.PlayAudio();

            Instantiate(PickupParticles, transform.position, transform.rotation);

            _scoreText.SetScore();
            
		}
    }
}
