/*
 * Tracks an enemy's health and hit reactions, and turns a lethal hit into a ragdoll, score and
 * ammo pickup before resetting the object for reuse. AdjustCurrentHealth applies damage or
 * healing, starts the hit state and calls Kill at zero. Update then counts down the hit pause in
 * OnHit and, from the force summed by ApplyHitForce, can promote the hit to a critical one shown
 * by spinning stars. Kill clears the player's Targeting references, raises onEnemyRespawn and
 * credits the spawn manager's active event. Score per kill grows each time the spawn manager
 * raises its level-up event.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour 
{
	public Transform myMesh;
	public Collider HeadCollider;
	public Transform boneMesh;
	public RagdollController Ragdoll;
	public Color TargetedColor;
	public GameObject CriticalHitStars;
	public bool HasShield;

	Targeting targetingScript;
	public int curHealth;
	Transform myTransform;
	/// <summary>
	/// Counts down only while IsHit is set; when it reaches zero the hit and any critical state
	/// end, so HitPauseTime is how long a hit lasts.
	/// </summary>
	float hitPauseTimer;
	Vector3 hitForce;
	Vector3 hitPoint;
	Transform activeRdoll;
	/// <summary>
	/// Sum of hit-force magnitudes during the current hit, compared with CriticalHitTreshold in
	/// Update and zeroed when the hit or critical ends.
	/// </summary>
	float criticalHitCounter;
	float criticalHitTimer;
	HUD_ScoreText _scoreText;
	/// <summary>
	/// Set by SetIsCritical and cleared delayBeforeNextCritical seconds later; while set,
	/// ApplyHitForce neither stores nor counts new forces.
	/// </summary>
	bool _hasBeenCrited;
	/// <summary>
	/// Guards Kill against running twice and is cleared again in OnEnable when the object is
	/// reused.
	/// </summary>
	bool _isDead;
	NavMeshAgent agent;

	public int MaxHealth = 100;
	public float FadeTargetedTime = 10f;
	public float FadeHitTime = 50f;
	public float HitPauseTime = 1f;
	public float delayBeforeNextCritical = 2f;
	public float CriticalHitTreshold = 10f;
	public int PointsForKillingMe = 1;
	public bool CanSpawnAmmo = true;

	public delegate void EventHandler();

	public event EventHandler onEnemyRespawn;

	public bool IsHit { get; set; }

	public bool IsCriticalHit { get; set; }

	public int CurHealth {
		get { return curHealth; }
		set { curHealth = value; }
	}

	public Vector3 HitForce {
		get { return hitForce; }
		set { hitForce = value; }
	}

	public bool Headshot { get; set; }

	public bool Shielded { get; set; }

	void Awake() {
		if (!agent) { agent = gameObject.GetComponent<NavMeshAgent>(); }
		if (!myMesh) { myMesh = transform.GetChild(0); }
		if (!targetingScript) { targetingScript = GameObject.FindWithTag("Player").GetComponent<Targeting>(); }
	}
	
	// Use this for initialization
	void Start () 
	{
		_scoreText = HUD_ScoreText.Instance;
		EnemySpawnManager.Instance.onEnemyLevelUp += ApplyScoreModifier;

		myTransform = transform;
		hitPauseTimer = HitPauseTime;
		curHealth = MaxHealth;
		activeRdoll = null;
	}
	
	void OnEnable()
	{
		if(CriticalHitStars)
			CriticalHitStars.SetActive(false);
		
		_isDead = false;
	}

	void OnDisable()
	{
		if(CriticalHitStars)
			CriticalHitStars.SetActive(false);
	}

	void OnDestroy()
	{
		EnemySpawnManager.Instance.onEnemyLevelUp -= ApplyScoreModifier;

		if(Ragdoll)
		{
			Destroy(Ragdoll.gameObject, Ragdoll.killTimer);
		}

		if(targetingScript.TargetEnemyList.Contains(myTransform))
		{
			targetingScript.TargetEnemyList.Remove(myTransform);
		}

		if(targetingScript.TargetTransform == myTransform)
		{
			targetingScript.TargetEnemy = null;
			targetingScript.TargetTransform = null;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The critical check runs before OnHit on purpose. On the frame the pause runs out,
		// SetIsCritical rearms the timer, so OnHit keeps the hit alive for another HitPauseTime
		// instead of clearing it. For example, with a threshold of 10, three hits of magnitude 4
		// sum to 12, so a critical starts when the pause ends.
		if(IsHit)
		{
			if(!IsCriticalHit)
			{
				if(criticalHitCounter > CriticalHitTreshold)
				{
					SetIsCritical(criticalHitCounter);
				}
			}
			else
			{
				if(CriticalHitStars)
				{
					if(curHealth > 0)
					{
						CriticalHitStars.SetActive(true);
						iTweenEvent.GetEvent(CriticalHitStars, "rotate").Play();
					}
					else
					{
						CriticalHitStars.SetActive(false);	
					}
				}
			}
			
			OnHit();
		}
	}
	
	public void AdjustCurrentHealth(int amount)
	{
		// A shielded enemy ignores damage when the stored force points into its face, but it still
		// enters the hit state; the force checked is the last one that ApplyHitForce stored.
		if(HasShield)
		{
			if(Shielded && CheckPlayerInFront())
			{
				if(!IsHit) { IsHit = true; }
			}
			else
			{
				curHealth += amount;
			}
		}
		else
		{
			curHealth += amount;
		}
		
		// Health is clamped to 0..MaxHealth, so a negative amount is damage: 30 health and -50
		// gives 0 and a kill.
		if(curHealth > MaxHealth)
		{
			curHealth = MaxHealth;
		}
		
		if(curHealth < 0)
		{
			curHealth = 0;
		}

		// Only damage, not healing, starts the hit state, hitmarker and sound.
		if(amount < 0)
		{
			if(!IsHit) { IsHit = true; }
			HUD_Hitmarker.Instance.ShowHitmarker();
			
			if(Headshot)
			{
				Audio_Hitmarker.Instance.PlayHeadshot();
			}
			else
			{
				Audio_Hitmarker.Instance.PlayHitmarker();
			}
		}

		if(curHealth <= 0)
		{
			Kill();
		}
	}

	public void Kill ()
	{
		if(_isDead) { return; }
		_isDead = true;
		
		if(targetingScript.targetTransform == myTransform) { targetingScript.TargetTransform = null; }
		if(targetingScript.TargetEnemy != null && targetingScript.TargetEnemy.HealthScript == this) { targetingScript.TargetEnemy = null; }
		if(targetingScript.TargetEnemyList.Contains(myTransform)) { targetingScript.TargetEnemyList.Remove(myTransform); }

		if(Headshot) {
			HUD_HeadShot.Instance.ShowGUI(myTransform.position);
		}
		
		// Deactivating the object fires OnDisable, which hides the stars, and the rest of Kill
		// still runs.
		gameObject.SetActive(false);
		
		if(Ragdoll != null)
		{
			Ragdoll.transform.position = transform.position;
			Ragdoll.transform.rotation = transform.rotation;
			Ragdoll.CopyTransformsRecursive(boneMesh, Ragdoll.modelMesh, agent.velocity);	
			Ragdoll.EnableRagdoll();
			// Pushes the ragdoll along its up vector plus the unit direction from the player to
			// the last hit point.
			Ragdoll.SetForceAtPos(myTransform.position, myTransform.up + (hitPoint - PlayerHealth.Instance.transform.position).normalized);
		}

		if (CanSpawnAmmo) {
			AmmoPickupController.Instance.SpawnRandomPack(myTransform.position);
		}

		hitPauseTimer = HitPauseTime;
		criticalHitCounter = 0;
		IsHit = false;
		IsCriticalHit = false;
		curHealth = MaxHealth;

		OnRespawn ();
		
		LevelStats.EnemiesKilled++;
		LevelStats.Score += PointsForKillingMe;
		
		// A headshot adds PointsForKillingMe a second time, so 3 points become 6.
		if(Headshot)
		{
			LevelStats.EnemiesKilledWithHeadshots++;
			Audio_TauntManager.Instance.PlayHeadshot();
			LevelStats.Score += PointsForKillingMe;
		}
		else
		{
			Audio_TauntManager.Instance.PlayEnemyKilled();
		}

		_scoreText.SetScore();

		// The kill counts toward the active event only if this enemy belongs to it.
		if(EnemySpawnManager.Instance.activeEvent != null && EnemySpawnManager.Instance.activeEvent.enemyControllers != null)
		foreach(EnemyController e in EnemySpawnManager.Instance.activeEvent.enemyControllers)
		{
			if(e.HealthScript == this)
			{
				EnemySpawnManager.Instance.activeEvent.AddCurrentKills();
				break;
			}
		}
	}

	public void OnHit()
	{
		// Called each frame while IsHit is set; once the timer runs out it ends the hit, clears
		// the force count and critical state, and rearms the timer.
		if(hitPauseTimer <= 0)
		{
			hitPauseTimer = HitPauseTime;
			IsHit = false;
			criticalHitCounter = 0;

			if(IsCriticalHit)
			{
				IsCriticalHit = false;

                if(CriticalHitStars)
                    CriticalHitStars.SetActive(false);
			}
		}
		hitPauseTimer -= Time.deltaTime;
	}

	public void ApplyHitForce(Vector3 direction)
	{
		if(!_hasBeenCrited)
		{
			hitForce = direction;
			criticalHitCounter += hitForce.magnitude;
		}
	}
	
	public void SetHitPoint(Vector3 point)
	{
		hitPoint = point;
	}

	public void SetIsCritical(float force)
	{
		// Takes effect only once the hit pause has run out; it starts a new pause and blocks force
		// counting for delayBeforeNextCritical seconds.
		if(hitPauseTimer <= 0 && !IsCriticalHit)
		{
			criticalHitCounter = 0;
			IsCriticalHit = true;
			_hasBeenCrited = true;
			hitPauseTimer = HitPauseTime;
			
			if(!IsInvoking("ResetHasBeenCrited"))
			{
				Invoke("ResetHasBeenCrited", delayBeforeNextCritical);
			}
		}
	}

	/// <summary>
	/// Cancelling the pending Invoke means a direct call is not followed by a second scheduled one.
	/// </summary>
	public void ResetHasBeenCrited()
	{
		if(IsInvoking("ResetHasBeenCrited"))
		{
			CancelInvoke("ResetHasBeenCrited");
		}		
		_hasBeenCrited = false;
	}
	
	public bool CheckPlayerInFront()
	{
		// True when the angle between the enemy's facing and the hit force exceeds 120 degrees, as
		// when the hit comes from in front.
		if(Vector3.Dot(transform.forward, HitForce.normalized) < -0.5f)
		{
			return true;
		}
		return false;
	}

	void ApplyScoreModifier()
	{
		// Multiplies cumulatively on each level-up: 2 points with Round 1 become 4, then 12 with
		// Round 2.
		PointsForKillingMe *= EnemySpawnManager.Instance.Round + 1;
	}

	void OnRespawn() {
		if (onEnemyRespawn != null) {
			onEnemyRespawn ();
		}
	}
}
