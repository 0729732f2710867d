/*
 * Drives a stationary sniper enemy with a delegate state machine that alternates between turning
 * towards the player's last known position and aiming a laser at a visible player. The sniper
 * fires whenever AimTime has passed since its last shot, and reports deaths to EnemySniperManager.
 */
using UnityEngine;

public class EnemyController_SwatSniper : EnemyController
{
	public Weapon_Enemy_Sniper Weapon;
	
	public float AimTime = 3.0f;
	public float AimRotationSpeed = 3.0f;
	
	delegate void FState();
	FState stateMethod;
	
	Vector3 lastPlayerPosition;
	float aimTimer;
	
	PlayerManager playerManager;
	Enemy_Sensor_Vision visionScript;
	
	#region Startup
	public override void Awake()
	{
		base.Awake();
		
		HealthScript.onEnemyRespawn += OnDeath;
		
		if (!playerManager)
		{
			playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();
		}
		
		if (!visionScript)
		{
			visionScript = GetComponent<Enemy_Sensor_Vision>();
		}
	}
	
	void Start()
	{
		stateMethod = EnterState_SeekPlayer;
		// Seeds the aim point one unit ahead of and one unit below the sniper, so the first
		// LookRotation gets a non-zero direction.
		lastPlayerPosition = transform.position + transform.forward - transform.up;
	}
	#endregion
	
	#region Regular Update
	public override void Update ()
	{
		// Unlike the shield enemy, the machine keeps running in every game state except GameOver.
		if (PlayerManager.State == GameState.GameOver)
		{
			return;
		}
		
		base.Update();
		
		stateMethod();
	}
	#endregion
	
	#region Spawn
	public override void Spawn()
	{
		base.Spawn();
		
		gameObject.SetActive(true);
		
		stateMethod = EnterState_SeekPlayer;
		
		Weapon.SelectWeapon();
	}
	#endregion
	#region States
	#region SeekPlayer
	void EnterState_SeekPlayer()
	{
		stateMethod = State_SeekPlayer;
	}
	
	void State_SeekPlayer()
	{
		Quaternion LookAtPosition = Quaternion.LookRotation(lastPlayerPosition - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, LookAtPosition, AimRotationSpeed * Time.deltaTime);
		
		if (visionScript.TargetVisible)
		{
			ExitState_SeekPlayer(EnterState_AttackPlayer);
		}
	}
	
	void ExitState_SeekPlayer(FState targetState)
	{
		stateMethod = targetState;
	}
	#endregion
	#region AttackPlayer
	void EnterState_AttackPlayer()
	{
		lastPlayerPosition = visionScript.Target.position; 
		stateMethod = State_AttackPlayer;
	}
	
	void State_AttackPlayer()
	{
		lastPlayerPosition = visionScript.Target.position;
		
		Quaternion LookAtPlayer = Quaternion.LookRotation(lastPlayerPosition - transform.position);
		Weapon.LaserTransform.rotation = Quaternion.Slerp(Weapon.LaserTransform.rotation, LookAtPlayer, AimRotationSpeed * Time.deltaTime);
		Weapon.DrawLaser();
		
		// aimTimer is not reset when sight is lost, so time spent aiming carries over into the
		// next attack.
		if (aimTimer > AimTime)
		{
			// The muzzle is pointed at the laser's hit point, so the shot follows the drawn laser
			// line.
			Weapon.MuzzleTransform.LookAt(Weapon.Hit.point);
			Weapon.FireWeapon();
			aimTimer = 0.0f;
		}
		aimTimer += Time.deltaTime;
		
		if (!visionScript.TargetVisible)
		{
			ExitState_AttackPlayer(EnterState_SeekPlayer);
		}
	}
	
	void ExitState_AttackPlayer(FState targetState)
	{
		stateMethod = targetState;
	}
	#endregion
	#endregion
	#region functions
	/// <summary>
	/// Returns true only when a ray from the muzzle towards the last known player position first
	/// hits the player's own collider.
	/// </summary>
	bool CheckPlayerTargeted()
	{
		RaycastHit hit;
		if (Physics.Raycast(Weapon.MuzzleTransform.position, lastPlayerPosition - Weapon.MuzzleTransform.position, out hit))
		{
			if (hit.collider == playerManager.transform.collider)
			{
				return true;
			}
		}
		return false;
	}
	void OnDeath()
	{
		EnemySniperManager.Instance.OnSniperKilled(this);
	}
	#endregion
}
