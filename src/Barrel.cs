/*
 * Explosive barrel that burns and then explodes once its health falls. Shots lower curHealth
 * through AdjustCurrentHealth, which plays a hit sound and flashes the mesh. Update starts a burn
 * once health drops below StartBurnHealth, and the burn drains health to zero. At zero, Kill runs
 * after a short delay: it scores the barrel, frees its spawner, spawns an explosion and hands the
 * barrel to BarrelManager for a delayed respawn. OnEnable resets health, fire and colour for each
 * reuse.
 */
using UnityEngine;
using System.Collections;

public class Barrel : MonoBehaviour {

	public int PointsForKillingMe = 5;

	public int StartBurnHealth = 50;

	public GameObject BarrelMesh;
	public ParticleEmitter BurnParticles;
	public ParticleEmitter BurnParticles2;
	public ParticleEmitter BurnParticlesSmoke;

	public Transform Explosion;

	public Color HitColor;

	public AudioSource BurnAudio;
	public AudioClip[] HitSound;

	public int MaxHealth;
	public int curHealth;

	// Respawn delay
	public float RespawnDelay = 15f;

	// Script refs
	private HUD_ScoreText _scoreText;

	// Private stuff
	private bool isBurning = false;

	private Color originalColor;
	private bool fadingHitColor = false;

	public bool Destroyed {
		get; set;
	}

	public BarrelSpawner OccupiedSpawner {
		get; set;
	}

	void Awake () {
	}

	void Start () {
		// Init scoretext script
		_scoreText = HUD_ScoreText.Instance;
	}

	void OnEnable() {
		// Set health
		curHealth = MaxHealth;

		// Stop fire
		BurnParticles.emit = false;
		BurnParticles2.emit = false;
		BurnParticlesSmoke.emit = false;
		
		// Controll burn
		isBurning = false;

		// Original color
		originalColor = BarrelMesh.renderer.material.color;

		Destroyed = false;
	}

	void Update () {

		// Start burning
		if (curHealth < StartBurnHealth && !isBurning) {
			if (BurnAudio) {
				BurnAudio.enabled = true;
				BurnAudio.loop = true;
				BurnAudio.Play();
			}

			BurnParticles.emit = true;
			BurnParticles2.emit = true;
			BurnParticlesSmoke.emit = true;
			
			// StartBurn sets isBurning at once, so this block runs only on the first frame below
			// the threshold. Health then drops by 1 every 0.3 s; from 49 that is about 14.7 s to
			// zero.
			StartCoroutine(StartBurn(0.3f));
		}

		// Death
		if (curHealth <= 0) {
			// Update keeps running during the 0.4 s delay, so this guard stops Kill from being
			// queued again on every frame at zero health.
			if (!IsInvoking("Kill")) {
				Invoke("Kill", 0.4f);
			}
		}
	}

	/// <summary>
	/// Negative amounts count as damage: they play a random hit clip and start a colour flash. The
	/// result is clamped to 0..MaxHealth, and burning and death follow from Update reading
	/// curHealth.
	/// </summary>
	public void AdjustCurrentHealth(int amount) {
		curHealth += amount;
		
		// Play sound if take damage
		if (amount < 0) {
			if (audio) {
				audio.clip = HitSound[Random.Range(0, HitSound.Length)];
				audio.loop = false;
				audio.Play();
			}

			StartCoroutine(FadeHitColor());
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

	public IEnumerator StartBurn(float timer) {
		isBurning = true;
		
		while (curHealth > 0) {
			curHealth--;
			yield return new WaitForSeconds(timer);
		}
		
		if (audio) {
			audio.loop = false;
		}
	}

	/// <summary>
	/// After deactivation, BarrelManager re-enables the barrel after RespawnDelay, and OnEnable
	/// then restores health and stops the fire.
	/// </summary>
	public void Kill() {
		Destroyed = true;

		if (BurnAudio) {
			BurnAudio.loop = false;
			BurnAudio.Stop();
			BurnAudio.enabled = true;
		}

		gameObject.SetActive(false);

		LevelStats.BarrelsDestroyed += 1;
		LevelStats.Score += PointsForKillingMe;
		_scoreText.SetScore();

		// The null check covers a barrel that never got a spawner at start.
		if (OccupiedSpawner != null) OccupiedSpawner.Occupied = false;
		OccupiedSpawner = null;

		Instantiate(Explosion, transform.position, transform.rotation);

		BarrelManager.Instance.RespawnBarrel(this, RespawnDelay);
	}

	/// <summary>
	/// Each channel rises toward HitColor by a third of the gap per frame, falls back by a fifth
	/// per frame, then snaps to originalColor. For example, with an original red of 0.2 and a hit
	/// red of 0.8, the gap is 0.6: red climbs 0.2 per frame for 3 frames, then drops 0.12 per frame
	/// for 5 frames. A channel where HitColor is not above the original is never stepped.
	/// </summary>
	IEnumerator FadeHitColor() {
		// Difference
		float difR = HitColor.r - originalColor.r;
		float difG = HitColor.g - originalColor.g;
		float difB = HitColor.b - originalColor.b;

		// Controll color fade
		fadingHitColor = true;

		// Reset color
		BarrelMesh.renderer.material.color = originalColor;
		
		// Make red
		while (BarrelMesh.renderer.material.color.r < HitColor.r || BarrelMesh.renderer.material.color.g < HitColor.g || BarrelMesh.renderer.material.color.b < HitColor.b) {
	
			if (BarrelMesh.renderer.material.color.r < HitColor.r) { 
				BarrelMesh.renderer.material.color += new Color(difR / 3f, 0, 0);
			}
			if (BarrelMesh.renderer.material.color.g < HitColor.g) { 
				BarrelMesh.renderer.material.color += new Color(0, difG / 3f, 0);
			}
			if (BarrelMesh.renderer.material.color.b < HitColor.b) { 
				BarrelMesh.renderer.material.color += new Color(0, 0, difB / 3f);
			}

			
			yield return null;
		}
		
		// Make back
		while (BarrelMesh.renderer.material.color.r > originalColor.r || BarrelMesh.renderer.material.color.g > originalColor.g || BarrelMesh.renderer.material.color.b > originalColor.b) {
			
			if (BarrelMesh.renderer.material.color.r > originalColor.r) { 
				BarrelMesh.renderer.material.color -= new Color(difR / 5f, 0, 0);
			}
			if (BarrelMesh.renderer.material.color.g > originalColor.g) { 
				BarrelMesh.renderer.material.color -= new Color(0, difG / 5f, 0);
			}
			if (BarrelMesh.renderer.material.color.b > originalColor.b) { 
				BarrelMesh.renderer.material.color -= new Color(0, 0, difB / 5f);
			}

			yield return null;
		}
		
		// Fix original color
		BarrelMesh.renderer.material.color = originalColor;

		fadingHitColor = false;
	}
}
