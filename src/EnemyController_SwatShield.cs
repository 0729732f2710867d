/*
 * Runs a shielded enemy as a state machine in which the stateMethod delegate holds the current
 * Enter or State method and Update calls it once per frame during play. Each Enter method sets up
 * steering, agent and shield, then points the delegate at its per-frame State method. Exit methods
 * only undo state-specific settings and store the next Enter method, so the switch takes effect on
 * the following frame. Respawns are scheduled by Invoke and claim a spawner through
 * EnemySpawnManager. Level-ups from that manager lengthen the firing burst.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController_SwatShield : EnemyController
{
	#region Variables
	public List<Transform> Targets;
	public EnemyController.EnemyState DefaultState;
	
	public string ReloadAnimation;
	
	/// <summary>
	/// The attribute applies to LastKnownPlayerPosition. Follow, Move, Hit and attack states
	/// refresh this position, and hearing alerts and attack-phase movement aim at it.
	/// </summary>
	[HideInInspector]
	Vector3 LastKnownPlayerPosition;
	
	EnemySteering_MoveToPos moveScript;
	EnemySteering_Wander wanderScript;
	
	Enemy_Animator animationScript;
	Enemy_Sensor_Vision visionScript;
	Enemy_Sensor_Hearing hearingScript;
	
	PlayerManager playerManager;
	
	EnemySpawner activeSpawner;
	
	Transform _myTransform;
	
	float startWanderDistance = 20.0f;
	float moveSpeed;
	
	/// <summary>
	/// While true during the player attack, the weapon fires each frame. The reload phase switches
	/// and every exit from the attack clear it.
	/// </summary>
	bool playerSeenOnLastFrame;
	
	public float AttackDistance = 5.0f;
	public float StopAttackDistance = 5.0f;
	public float TargetAttackDistance = 5.0f;
	public float AttackSpeed = 4.0f;
	public float ReloadDelay = 3.0f;
	
	/// <summary>
	/// Length of a shielded firing burst in seconds. AddBurstLength raises it on each enemy
	/// level-up, so 5 becomes 7 after one level-up with the default increment of 2.
	/// </summary>
	public float AttackTime = 5.0f;
	/// <summary>
	/// Counts down the current burst (AttackTime) or reload (ReloadDelay) while attacking the
	/// player.
	/// </summary>
	float reloadTimer;
	bool isReloading;
	
	public float AttackRotationSpeedMod = 0.3f;
	
	public float AddAttackTimeOnLevelup = 2.0f;
	
	public float RespawnDelay = 5.0f;
	
	/// <summary>
	/// The cone check runs at most every 0.3 s rather than every frame, e.g. about once in every
	/// four frames at 0.1 s per frame.
	/// </summary>
	float shootingConeUpdateRate = 0.3f;
	LayerMask shootingConeMask;
	float shootingConeUpdateTimer;
	
	/// <summary>
	/// Every Enter, State and Exit step of the machine matches this parameterless signature, so any
	/// of them can be stored as the next frame's action.
	/// </summary>
	delegate void FState();
	FState stateMethod;
	#endregion
	
	#region Startup
	public override void Awake()
	{
		base.Awake();
		
		if (!Agent)
		{
			Agent = GetComponent<NavMeshAgent>();
		}
		
		if (!moveScript)
		{
			moveScript = GetComponent<EnemySteering_MoveToPos>();
		}
		if (!wanderScript)
		{
			wanderScript = GetComponent<EnemySteering_Wander>();
		}
		
		if (!visionScript)
		{
			visionScript = GetComponent<Enemy_Sensor_Vision>();
		}
		
		if (!hearingScript)
		{
			hearingScript = GetComponent<Enemy_Sensor_Hearing>();
		}
		
		if (!animationScript)
		{
			animationScript = GetComponent<Enemy_Animator>();
		}
		
		if (!playerManager)
		{
			playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();
		}
		
		_myTransform = transform;
	}
	
	void Start()
	{
		// Both subscriptions are removed in OnDestroy so that the events do not keep calling a
		// destroyed enemy.
		HealthScript.onEnemyRespawn += Spawn;
		EnemySpawnManager.Instance.onEnemyLevelUp += this.AddBurstLength;
		
		activeSpawner = null;
		
		// The mask holds only this enemy's own layer. For example, layer 9 gives 1 << 9 = 512.
		shootingConeMask = 1 << GameObj.layer;
		
		moveSpeed = Agent.speed;
		
		// The enemy begins hidden and inactive until the spawn state positions and activates it.
		GameObj.SetActive(false);
		
		TargetObjectiveHealth[] objectives = (TargetObjectiveHealth[])FindObjectsOfType(typeof(TargetObjectiveHealth));
		Targets = new List<Transform>();
	
		if (objectives != null && objectives.Length > 0)
		{
			foreach(TargetObjectiveHealth objective in objectives)
			{
				Targets.Add(objective.transform);
			}
		}
		
		// Gives the move steering an initial goal at the nearest objective. FindClosestTarget also
		// records that objective as CurrentTarget.
		if (Targets != null && Targets.Count > 0)
		{
			moveScript.Target = FindClosestTarget().position;
		}
	}
	
	/// <summary>
	/// Returns the physics and agent settings that the hit state may have changed to their
	/// navmesh-driven defaults, and clears shield and reload state. This way a disabled or killed
	/// enemy comes back in a consistent state.
	/// </summary>
	void OnDisable()
	{
		MeleeHit = false;
		Agent.enabled = true;
		rigidbody.isKinematic = true;
		Agent.updatePosition = true;
		Agent.updateRotation = true;
		
		HealthScript.Shielded = false;
		
		playerSeenOnLastFrame = false;
		
		Agent.speed = moveSpeed;
		
		isReloading = false;
		reloadTimer = 0.0f;
		
		// A spawner claimed in EnterState_Spawn but not yet released by ExitState_Spawn gets the
		// same OnSpawn call here.
		if (activeSpawner != null)
		{
			activeSpawner.OnSpawn();
		}
	}
	
	void OnDestroy()
	{
		HealthScript.onEnemyRespawn -= Spawn;
		EnemySpawnManager.Instance.onEnemyLevelUp -= this.AddBurstLength;
	}
	#endregion
	
	#region Regular Update
	public override void Update ()
	{
		base.Update();
		
		// Outside the Play game state the machine freezes; base.Update still runs first.
		if (PlayerManager.State != GameState.Play)
		{
			return;
		}
		
		stateMethod();
	}
	#endregion
	
	#region Spawn
	public override void Spawn()
	{
		if (!CanRespawn)
		{
			return;
		}
		
		// The IsInvoking guard stops repeated respawn events from queuing several spawns during
		// one delay.
		if (!IsInvoking("SetStateToSpawn"))
		{
			Invoke("SetStateToSpawn", RespawnDelay);
		}
	}
	
	void SetStateToSpawn()
	{
		stateMethod = EnterState_Spawn;
		stateMethod();
	}
	
	/// <summary>
	/// Maps the inspector's DefaultState to an Enter method. Any value other than Follow, Wander or
	/// Move falls back to spawning.
	/// </summary>
	FState GetDefaultState()
	{
		if (DefaultState == EnemyState.Follow)
		{
			return EnterState_FollowPlayer;
		}
		else if (DefaultState == EnemyState.Wander)
		{
			return EnterState_Wander;
		}
		else if (DefaultState == EnemyState.Move)
		{
			return EnterState_Move;
		}
		else
		{
			return EnterState_Spawn;
		}
	}
	
	void SetDefaultState()
	{
		stateMethod = GetDefaultState();
	}
	#endregion
	#region States
	#region Wander
	void EnterState_Wander()
	{
		State = EnemyState.Wander;
		stateMethod = State_Wander;
		
		moveScript.enabled = false;
		
		wanderScript.enabled = true;
	}
	
	void State_Wander()
	{
		wanderScript.Wander();
		
		// Seeing or being hit alerts other enemies through hearingScript with the player's
		// position. The enemy then attacks if already within AttackDistance and otherwise follows.
		if (visionScript.TargetVisible || HealthScript.IsHit)
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			hearingScript.NotifyEnemies(LastKnownPlayerPosition);
			
			if (Vector3.Distance(LastKnownPlayerPosition, _myTransform.position) <= AttackDistance)
			{
				ExitState_Wander(EnterState_AttackPlayer);
			}
			else
			{
				ExitState_Wander(EnterState_FollowPlayer);
			}
		}
		
		// This check runs after the sight check, so a critical hit in the same frame overrides the
		// attack or follow choice.
		if (HealthScript.IsCriticalHit)
		{
			ExitState_Wander(EnterState_Hit);
		}
	}
	
	void ExitState_Wander(FState targetState)
	{
		wanderScript.CancelNavigationRequest();
		
		stateMethod = targetState;
	}
	#endregion
	#region Follow
	void EnterState_FollowPlayer()
	{
		State = EnemyState.Follow;
		stateMethod = State_FollowPlayer;
		
		moveScript.CancelNavigationRequest();
		
		wanderScript.enabled = false;
		
		moveScript.enabled = true;
		moveScript.Target = LastKnownPlayerPosition;
		
		CurrentTarget = playerManager.transform;
	}
	
	void State_FollowPlayer()
	{
		moveScript.MoveToTarget();
		
		if (visionScript.TargetVisible || HealthScript.IsHit)
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			moveScript.Target = LastKnownPlayerPosition;
		}
		
		if (HealthScript.IsCriticalHit)
		{
			ExitState_FollowPlayer(EnterState_Hit);
			return;
		}
		
		// The enemy has arrived near the last known position. If the player is still unseen,
		// wander-default enemies give up and wander again, while others take the player's current
		// position anyway and keep chasing.
		if (Vector3.Distance(moveScript.Target, _myTransform.position) <= AttackDistance)
		{
			if (!visionScript.TargetVisible)
			{
				hearingScript.TargetHeard = false;
				if (DefaultState == EnemyState.Wander)
				{
					ExitState_FollowPlayer(EnterState_Wander);
				}
				else
				{
					LastKnownPlayerPosition = playerManager.transform.position;
					moveScript.Target = LastKnownPlayerPosition;
				}
			}
			else
			{
				ExitState_FollowPlayer(EnterState_AttackPlayer);
			}
		}
	}
	
	void ExitState_FollowPlayer(FState targetState)
	{
		moveScript.CancelNavigationRequest();
		
		stateMethod = targetState;
	}
	#endregion
	#region Move
	void EnterState_Move()
	{
		State = EnemyState.Move;
		stateMethod = State_Move;
		
		moveScript.CancelNavigationRequest();
		
		wanderScript.enabled = false;
		
		moveScript.enabled = true;

		if (Targets != null && Targets.Count > 0)
		{
			moveScript.Target = FindClosestTarget().position;
		}
		else
		{
			ExitState_Move(EnterState_FollowPlayer);
		}
	}
	
	void State_Move()
	{
		
		moveScript.MoveToTarget();
		
		if (HealthScript.IsHit)
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_Move(EnterState_FollowPlayer);
		}
		
		if (HealthScript.IsCriticalHit)
		{
			ExitState_Move(EnterState_Hit);
			return;
		}
		
		// The enemy breaks off towards the player only when the player is visible and nearer than
		// the current objective. For example, an objective 30 units away and the player at 12
		// units diverts it.
		if (visionScript.TargetVisible && Vector3.Distance(_myTransform.position, moveScript.Target) > Vector3.Distance(_myTransform.position, playerManager.transform.position))
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_Move(EnterState_FollowPlayer);
		}
		
		// Later checks overwrite stateMethod, so when several conditions hold in one frame, the
		// last matching exit decides the next state.
		if (Vector3.Distance(_myTransform.position, moveScript.Target) <= TargetAttackDistance)
		{
			ExitState_Move(EnterState_AttackTarget);
		}
	}
	void ExitState_Move(FState targetState)
	{
		moveScript.CancelNavigationRequest();
		
		stateMethod = targetState;
	}
	#endregion
	#region Attack
	#region AttackPlayer
	void EnterState_AttackPlayer()
	{
		State = EnemyState.Attack;
		stateMethod = State_AttackPlayer;
		
		moveScript.CancelNavigationRequest();
		
		wanderScript.enabled = false;
		moveScript.enabled = false;
		
		ActiveWeapon.ResetSpread();
		
		CurrentTarget = playerManager.transform;
		
		playerSeenOnLastFrame = false;
		
		// The burst starts at full AttackTime, the shield goes up, and the agent moves at
		// AttackSpeed without turning the body. The code rotates the body itself towards the
		// player.
		reloadTimer = AttackTime;
		
		Agent.speed = AttackSpeed;
		Agent.updateRotation = false;
		HealthScript.Shielded = true;
	}
	
	void State_AttackPlayer()
	{
		if (HealthScript.IsCriticalHit)
		{
			ExitState_AttackPlayer(EnterState_Hit);
			return;
		}
		
		reloadTimer -= Time.deltaTime;

		if (!isReloading)
		{
			// When firing, the agent halts inside StopAttackDistance of its destination and
			// otherwise keeps closing on the last known position.
			if (Agent.remainingDistance < StopAttackDistance)
			{
				Agent.Stop();
			}
			else
			{
				Agent.SetDestination(LastKnownPlayerPosition);
			}
			
			// The burst has ended, so the enemy stops, drops the shield and begins a reload of
			// ReloadDelay seconds. Using the defaults, it fires for 5 s, then reloads unshielded
			// for 3 s.
			if (reloadTimer < 0.0f)
			{
				Agent.Stop();
				
				reloadTimer = ReloadDelay;
				playerSeenOnLastFrame = false;
				
				isReloading = true;
				
				ActiveWeapon.ResetSpread();
				HealthScript.Shielded = false;
			}
		}
		else
		{
			// Once the reload ends, a new shielded burst starts. The return skips aiming and
			// firing for every reload frame.
			if (reloadTimer < 0.0f)
			{
				reloadTimer = AttackTime;
				playerSeenOnLastFrame = false;
				
				isReloading = false;
				HealthScript.Shielded = true;
			}
			animationScript.MeshTransform.animation.Play(ReloadAnimation);
			return;
		}
		
		float rotationSpeed = 8.0f;
		
		// The shield slows turning. For example, 8 × 0.3 gives 2.4 per second as the slerp factor.
		if (HealthScript.Shielded)
		{
			rotationSpeed *= AttackRotationSpeedMod;
		}
		
		// The look direction is flattened to the XZ plane, so the body only yaws towards the
		// player.
		Quaternion LookAtPlayer = Quaternion.LookRotation(new Vector3(LastKnownPlayerPosition.x - _myTransform.position.x, 0.0f, LastKnownPlayerPosition.z - _myTransform.position.z));
		transform.rotation = Quaternion.Slerp(_myTransform.rotation, LookAtPlayer, rotationSpeed * Time.deltaTime);
		
		if (Vector3.Distance(playerManager.transform.position, _myTransform.position) > AttackDistance)
		{
			ExitState_AttackPlayer(EnterState_FollowPlayer);
		}
		
		// Sight is lost, and the state ends unless playerSeenOnLastFrame is still set. Once the
		// flag is set, it holds until a reload switch, so firing continues through short losses of
		// sight.
		if (!visionScript.TargetVisible)
		{
			if (!playerSeenOnLastFrame)
			{
				ExitState_AttackPlayer(EnterState_FollowPlayer);
			}
		}
		else
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			
			if (!playerSeenOnLastFrame)
			{
				playerSeenOnLastFrame = true;
			}
		}
		
		if (playerSeenOnLastFrame)
		{
			ActiveWeapon.FireWeapon();
		}
		
		// CheckShootingCone returns true when a linecast from this enemy to the player hits
		// something on the enemy's own layer. The enemy then picks a sidestep target via
		// MoveToFirePosition.
		if (CheckShootingCone())
		{
			MoveToFirePosition();
		}
	}
	
	void ExitState_AttackPlayer(FState targetState)
	{
		HealthScript.Shielded = false;
		reloadTimer = 0.0f;
		isReloading = false;
		playerSeenOnLastFrame = false;
		
		Agent.updateRotation = true;
		Agent.speed = moveSpeed;
		
		stateMethod = targetState;
	}
	#endregion
	#region AttackTarget
	/// <summary>
	/// CurrentTarget here is the objective that FindClosestTarget recorded on entering the move
	/// state.
	/// </summary>
	void EnterState_AttackTarget()
	{
		State = EnemyState.Attack;
		stateMethod = State_AttackTarget;
		
		moveScript.CancelNavigationRequest();
		
		wanderScript.enabled = false;
		moveScript.enabled = false;
	}
	
	void State_AttackTarget()
	{
		if (HealthScript.IsCriticalHit)
		{
			ExitState_AttackTarget(EnterState_Hit);
			return;
		}
		
		// Seeing the player or being hit switches to following, but the rest of this frame still
		// turns and fires at the objective.
		if (visionScript.TargetVisible || HealthScript.IsHit)
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_AttackTarget(EnterState_FollowPlayer);
		}
		
		// Unlike the player attack, this uses the full 3D direction, so the enemy may also pitch
		// towards the objective.
		Quaternion LookAtTarget = Quaternion.LookRotation(CurrentTarget.position - _myTransform.position);
		transform.rotation = Quaternion.Slerp(_myTransform.rotation, LookAtTarget, 8.0f * Time.deltaTime);
		
		ActiveWeapon.FireWeapon();
	}
	
	void ExitState_AttackTarget(FState targetState)
	{
		stateMethod = targetState;
	}
	#endregion
	#endregion
	#region Hit
	void EnterState_Hit()
	{
		State = EnemyState.Hit;
		stateMethod = State_Hit;
		
		HealthScript.Shielded = false;
		
		wanderScript.enabled = false;
		
		moveScript.CancelNavigationRequest();
	}
	
	void State_Hit()
	{
		// A ranged hit with a force magnitude of at least 7 pushes the agent along the force
		// direction at 3 units per second. A melee hit switches to rigidbody physics.
		if (!MeleeHit)
		{
			if (HealthScript.HitForce.magnitude >= 7.0f)
			{
				Agent.Move(HealthScript.HitForce.normalized * 3.0f * Time.deltaTime);
			}
		}
		else if (rigidbody.isKinematic)
		{
			Agent.enabled = false;
			rigidbody.isKinematic = false;
			
			Agent.updatePosition = false;
			Agent.updateRotation = false;
			
			rigidbody.AddExplosionForce(3500.0f, playerManager.transform.position, 200.0f, 0.3f);
		}
		
		// The enemy stays in this state for as long as the critical-hit flag is set. Afterwards it
		// resumes moving towards the nearest objective.
		if (!HealthScript.IsCriticalHit)
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_Hit(EnterState_Move);
		}
	}
	
	/// <summary>
	/// Gives the enemy back to agent control after a possible physics knockback, and clears any
	/// interrupted reload.
	/// </summary>
	void ExitState_Hit(FState targetState)
	{
		MeleeHit = false;
		isReloading = false;
		reloadTimer = 0.0f;
		Agent.enabled = true;
		Agent.updatePosition = true;
		Agent.updateRotation = true;
		rigidbody.isKinematic = true;
		stateMethod = targetState;
	}
	#endregion
	#region Spawn
	void EnterState_Spawn()
	{
		State = EnemyState.Spawn;
		
		// Obstacle avoidance is off while walking out of the spawner. ExitState_Spawn restores
		// medium quality.
		Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		activeSpawner = EnemySpawnManager.Instance.RequestRespawn();
		
		// With no free spawner, the enemy stays inactive and retries after RespawnDelay.
		if (activeSpawner == null)
		{
			Debug.Log(_myTransform.name + " no spawner found! t: " + Time.time);
			Invoke("SetStateToSpawn", RespawnDelay); return;
		}
		
		_myTransform.position = activeSpawner.transform.position;
		GameObj.SetActive(true);
		
		// Hit flags and health are reset, so a respawned enemy does not carry over damage or a
		// pending critical-hit exit.
		HealthScript.IsHit = false;
		HealthScript.IsCriticalHit = false;
		HealthScript.CurHealth = HealthScript.MaxHealth;
		
		wanderScript.enabled = false;
		
		moveScript.enabled = true;
		moveScript.CancelNavigationRequest();
		moveScript.Target = activeSpawner.MoveTarget.position;
		Quaternion LookAtNewTarget = Quaternion.LookRotation(moveScript.Target - _myTransform.position);
		_myTransform.rotation = LookAtNewTarget;
		
		stateMethod = State_Spawn;
	}
	
	void State_Spawn()
	{
		moveScript.MoveToTarget();
		
		// Arrival within 1 unit of the spawner's exit point ends spawning. Next frame
		// SetDefaultState installs the default Enter method, which runs a frame after that.
		if (Vector3.Distance(Agent.transform.position, activeSpawner.MoveTarget.position) < 1.0f)
		{
			ExitState_Spawn(SetDefaultState);
		}
	}
	
	void ExitState_Spawn(FState targetState)
	{
		activeSpawner.OnSpawn();
		activeSpawner = null;
		Agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		stateMethod = targetState;
	}
	#endregion
	#endregion
	#region Functions
	/// <summary>
	/// Linecasts at most once per shootingConeUpdateRate. Between checks, and on checks that hit
	/// nothing, the timer counts down and the result is false. A hit returns true right after
	/// resetting the timer.
	/// </summary>
	bool CheckShootingCone()
	{
		if (shootingConeUpdateTimer <= 0.0f)
		{
			shootingConeUpdateTimer = shootingConeUpdateRate;
			
			if (Physics.Linecast(_myTransform.position, playerManager.transform.position, shootingConeMask))
			{
				return true;
			}
		}
		
		shootingConeUpdateTimer -= Time.deltaTime;
		
		return false;
	}
	
	/// <summary>
	/// The sidestep target is 4 units to the right if a ray finds nothing there, else 4 units to
	/// the left, else 2 units forward.
	/// </summary>
	void MoveToFirePosition()
	{
		if (!Physics.Raycast(new Ray(_myTransform.position, _myTransform.right), 4.0f))
		{
			moveScript.Target = _myTransform.position + _myTransform.right * 4.0f;
		}
		else if (!Physics.Raycast(new Ray(_myTransform.position, -_myTransform.right), 4.0f))
		{
			moveScript.Target = _myTransform.position - _myTransform.right * 4.0f;
		}
		else
		{
			moveScript.Target = _myTransform.position + _myTransform.forward * 2.0f;
		}
	}
	
	void Evade()
	{
		if (!Physics.Raycast(new Ray(_myTransform.position, _myTransform.right), 4.0f))
		{
			moveScript.Target = _myTransform.position + _myTransform.right * 4.0f;
		}
		else if (!Physics.Raycast(new Ray(_myTransform.position, -_myTransform.right), 4.0f))
		{
			moveScript.Target = _myTransform.position - _myTransform.right * 4.0f;
		}
	}
	/// <summary>
	/// Returns null and aims CurrentTarget at the player when there are no objectives. Callers
	/// check Targets first. The linear scan uses a strict comparison, so ties keep the earlier list
	/// entry.
	/// </summary>
	public Transform FindClosestTarget()
	{
		if (Targets == null || Targets.Count == 0)
		{
			CurrentTarget = playerManager.transform;
			return null;
		}
		
		Transform closest = Targets[0];
		
		if (Targets.Count == 1)
		{
			CurrentTarget = closest;
			return closest;
		}
		
		foreach(Transform target in Targets)
		{
			if(Vector3.Distance(_myTransform.position, target.position) < Vector3.Distance(_myTransform.position, closest.position))
			{
				closest = target;
			}
		}
		
		CurrentTarget = closest;
		return closest;
	}
	void AddBurstLength()
	{
		AttackTime += AddAttackTimeOnLevelup;
	}
	#endregion
}
