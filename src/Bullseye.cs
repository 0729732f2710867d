/*
 * Shootable target. Damage arrives through AdjustCurrentHealth, and the frame health reaches zero
 * Update deactivates the target, spawns the DestroyedBullseye object, frees its spawner, asks
 * BullseyeManager to respawn it after RespawnDelay and adds one point. OnEnable restores full
 * health on each reuse.
 */
using UnityEngine;

public class Bullseye : MonoBehaviour {

		public AudioClip[] HitSound;
		public GameObject DestroyedBullseye;

		public int MaxHealth;
		public int curHealth;

	
		// Respawn delay
		public float RespawnDelay = 10f;
		
		private HUD_ScoreText _scoreText;

		public bool Destroyed {
			get; set;
		}
		
		public BullseyeSpawner OccupiedSpawner {
			get; set;
		}
		
		void Awake () {
		}

		void Start () {
			curHealth = MaxHealth;

			// Init scoretext script
			_scoreText = HUD_ScoreText.Instance;
		}
		
		void OnEnable() {
			// Set health
			curHealth = MaxHealth;
			
			Destroyed = false;
		}
		
		void Update () {
			// Death
			if (curHealth <= 0) {

				// Deactivating the object stops further Update calls, so the score is counted once
				// per destruction.
				Destroyed = true;

				gameObject.SetActive(false);

				Instantiate(DestroyedBullseye, transform.position, transform.rotation);
				
				OccupiedSpawner.Occupied = false;
				OccupiedSpawner = null;

				BullseyeManager.Instance.RespawnBullseye(this, RespawnDelay);

				LevelStats.BullseyesDestroyed += 1;
				LevelStats.Score += 1;
				_scoreText.SetScore();

			}
		}
		
		public void AdjustCurrentHealth(int amount) {
			curHealth += amount;
			
			// Play sound if take damage
			if (amount < 0) {
				// A hit that lands while a clip is still playing stays silent, so quick pellets do
				// not restart the sound.
				if (audio && !audio.isPlaying && !Audio_SoundManager.Instance.isMuted) {
					audio.clip = HitSound[Random.Range(0, HitSound.Length)];
					audio.loop = false;
					audio.Play();
				}
			}

			// Clip health to max health
			if (curHealth > MaxHealth) {
				curHealth = MaxHealth;
			}
			
			// If out of health
			if (curHealth < 0) {
				curHealth = 0;	
			}
		}
}
