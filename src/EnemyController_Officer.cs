/*
 * Runs an officer enemy as a delegate-driven state machine: during play, Update calls whatever
 * method stateMethod holds. Each EnterState method sets State, switches the steering components
 * and points stateMethod at its per-frame method. Per-frame methods read the vision, hearing and
 * health flags and pass the next EnterState method to an ExitState method, which stores it so it
 * runs on the next Update. Respawning flows from HealthScript.onEnemyRespawn through Spawn and a
 * delayed SetStateToSpawn, walks the enemy out of a spawner, then enters the default state.
 * Objectives found in Start are the targets of Move and AttackTarget; the other combat states
 * target the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController_Officer : EnemyController  
{
	/// <summary>
	/// Within this distance of the player, Wander and Follow switch to attacking, and AttackPlayer
	/// leaves for Move beyond it.
	/// </summary>
	public float AttackDistance = 2f;
	/// <summary>
	/// Move switches to AttackTarget once the enemy is this close to moveScript.Target.
	/// </summary>
	public float TargetAttackDistance = 5f;
	/// <summary>
	/// Seconds before SetStateToSpawn runs, both after a respawn event and after a failed spawner
	/// request.
	/// </summary>
	public float RespawnDelay = 5f;
	
	private float startWanderDistance = 20f;
	/// <summary>
	/// Seconds between linecasts in CheckShootingCone.
	/// </summary>
	private float shootingConeUpdateRate = 0.3f;
	
	
	public List<Transform> Targets;
	/// <summary>
	/// Entered after spawning; any value other than Follow, Wander or Move sends the enemy back
	/// into Spawn.
	/// </summary>
	public EnemyController.EnemyState DefaultState;
	
	/// <summary>
	/// Updated whenever the player is seen or the enemy is hit; Follow uses it as its destination
	/// instead of the live player transform.
	/// </summary>
	private Vector3 LastKnownPlayerPosition;
	private EnemySteering_MoveToPos moveScript;
	private EnemySteering_Wander wanderScript;
	private Enemy_Sensor_Vision visionScript;
	private Enemy_Sensor_Hearing hearingScript;
	private PlayerManager playerManager;
	private EnemySpawner activeSpawner;
	
	/// <summary>
	/// Holds only the enemy's own layer, so the linecast only detects objects on that layer
	/// standing between this enemy and the player.
	/// </summary>
	private LayerMask shootingConeMask;
	private float shootingConeUpdateTimer;

	delegate void FState();
	private FState stateMethod;
	private Transform _myTransform;

	/// <summary>
	/// Components are fetched only when not already assigned; the player lookup needs an object
	/// tagged Player that carries a PlayerManager.
	/// </summary>
	public override void Awake () 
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
		
		if (!playerManager)
		{
			playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();
		}
		
		_myTransform = transform;
	}

	private void Start()
	{
		// Start deactivates the object, so nothing happens until a respawn event reaches Spawn.
		HealthScript.onEnemyRespawn += Spawn;
		
		activeSpawner = null;
		GameObj.SetActive(false);
		// Shifting turns the layer index into a mask bit, e.g. layer 9 gives 512.
		shootingConeMask = 1 << GameObj.layer;
		
		TargetObjectiveHealth[] objectives = (TargetObjectiveHealth[])FindObjectsOfType(typeof(TargetObjectiveHealth));
		Targets = new List<Transform>();
		
		if (objectives != null && objectives.Length > 0)
		{
			foreach (TargetObjectiveHealth target in objectives)
			{
				Targets.Add(target.transform);
			}
		}
		
		
		if (Targets != null && Targets.Count > 0)
		{
			// Gives the move script an objective before the first spawn.
			moveScript.Target = FindClosestTarget().position;
		}
	}

	private void OnDisable()
	{
		// Puts back the agent-driven, kinematic setup that the melee branch of State_Hit may have
		// switched off, so the next activation starts from normal navigation.
		MeleeHit = false;
		Agent.enabled = true;
		rigidbody.isKinematic = true;
		Agent.updatePosition = true;
		Agent.updateRotation = true;
		rigidbody.isKinematic = true;
		
		// activeSpawner is only set between EnterState_Spawn and ExitState_Spawn; Start clears it
		// before deactivating, so that first OnDisable makes no call.
		if (activeSpawner != null)
		{
			activeSpawner.OnSpawn();
		}
	}
	
	private void OnDestroy()
	{
		HealthScript.onEnemyRespawn -= Spawn;
	}
	
	public override void Update () 
	{
		base.Update();
		
		// base.Update still runs while not in play; only the state logic pauses.
		if (PlayerManager.State != GameState.Play)
		{
			return;
		}
		
		stateMethod();
	}
	
	public override void Spawn()
	{
		if (!CanRespawn)
		{
			return;
		}

		
		// Without this guard, repeated respawn events within the delay would queue several spawn
		// attempts.
		if (!IsInvoking("SetStateToSpawn"))
		{
			Invoke("SetStateToSpawn", RespawnDelay);
		}
	}
	
	private void SetStateToSpawn()
	{
		stateMethod = new FState(EnterState_Spawn);
		// Called directly because the object is inactive here, so Update is not running to call
		// it.
		stateMethod();
	}
	
	private FState GetDefaultState ()
	{
		if (DefaultState == EnemyController.EnemyState.Follow)
		{
			return new FState(EnterState_FollowPlayer);
		}
		else if (DefaultState == EnemyController.EnemyState.Wander)
		{
			//wander
			return new FState(EnterState_Wander);
		}
		else if (DefaultState == EnemyController.EnemyState.Move)
		{
			return new FState(EnterState_Move);
		}

		//EnterState_Spawn on default;
		return new FState(EnterState_Spawn);
	}
	
	private void SetDefaultState ()
	{
		// Only stores the chosen EnterState method, so when this is the stored next state the
		// default state's per-frame logic starts two frames later.
		stateMethod = GetDefaultState();
	}

	#region Wander
	private void EnterState_Wander ()
	{
		State = EnemyState.Wander;
		stateMethod = State_Wander;
		moveScript.enabled = false;
		wanderScript.enabled = true;
	}
	
	private void State_Wander ()
	{
		wanderScript.Wander();
		
		// Seeing the player and being hit both reveal the player's position, which hearingScript
		// passes on to other enemies.
		if (visionScript.TargetVisible || HealthScript.IsHit)
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			hearingScript.NotifyEnemies(LastKnownPlayerPosition);
			
			// With AttackDistance 2, a player 1.5 away leads to attack and one 3 away to follow.
			if (Vector3.Distance(LastKnownPlayerPosition, _myTransform.position) <= AttackDistance)
			{
				ExitState_Wander(EnterState_AttackPlayer);
			}
			else
			{
				ExitState_Wander(EnterState_FollowPlayer);
			}
		}
		
		// Checked after the branch above, so a critical hit replaces whatever next state was
		// chosen there.
		if (HealthScript.IsCriticalHit)
		{
			ExitState_Wander(EnterState_Hit);
		}
	}
	
	private void ExitState_Wander (FState targetState)
	{
		wanderScript.CancelNavigationRequest();
		stateMethod = targetState;
	}
	#endregion
	
	#region FollowPlayer
	private void EnterState_FollowPlayer ()
	{
		State = EnemyController.EnemyState.Follow;
		stateMethod = State_FollowPlayer;
		moveScript.CancelNavigationRequest();
		wanderScript.enabled = false;
		moveScript.enabled = true;
		
		moveScript.Target = LastKnownPlayerPosition;
	
		CurrentTarget = playerManager.transform;
	}

	private void State_FollowPlayer ()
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
		
		// Arrival is measured against the destination, not the player. Arriving without sight
		// clears the heard flag; wanderers return to Wander, while others take the player's
		// current position as the new destination and keep tracking unseen.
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
	
	private void ExitState_FollowPlayer (FState targetState)
	{
		moveScript.CancelNavigationRequest();
		stateMethod = targetState;
	}
	#endregion

	#region Move
	private void EnterState_Move ()
	{
		State = EnemyController.EnemyState.Move;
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
			// Without objectives this replaces the State_Move handler set above, so the enemy
			// follows the player instead.
			ExitState_Move(EnterState_FollowPlayer);
		}
	}
	
	private void State_Move ()
	{
		// No return here, so later checks in this frame can replace the stored next state.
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
		
		moveScript.MoveToTarget();
		
		// Switches only when the player is visible and nearer than the objective, e.g. objective
		// 10 away and player 6 away.
		if (visionScript.TargetVisible && Vector3.Distance(_myTransform.position, moveScript.Target) > Vector3.Distance(_myTransform.position, playerManager.transform.position))
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_Move(EnterState_FollowPlayer);	
		}

		if (Vector3.Distance(_myTransform.position, moveScript.Target) <= TargetAttackDistance)
		{
			ExitState_Move(EnterState_AttackTarget);
		}
	}
	
	private void ExitState_Move (FState targetState)
	{
		moveScript.CancelNavigationRequest();
		stateMethod = targetState;
	}
	#endregion
	
	#region AttackPlayer
	private void EnterState_AttackPlayer ()
	{
		State = EnemyController.EnemyState.Attack;
		stateMethod = State_AttackPlayer;
		moveScript.CancelNavigationRequest();
		wanderScript.enabled = false;
		// The move script stays enabled so the enemy can sidestep and evade while shooting.
		moveScript.enabled = true;
		
		CurrentTarget = playerManager.transform;
		
		ActiveWeapon.ResetSpread();
	}

	private void State_AttackPlayer ()
	{	
		if (HealthScript.IsCriticalHit)
		{
			ExitState_AttackPlayer(EnterState_Hit);
			return;
		}
		
		Quaternion rot = Quaternion.LookRotation(playerManager.transform.position - _myTransform.position);
		// Turns 8 × deltaTime of the remaining angle each frame, about 13% per frame at 60 fps.
		transform.rotation = Quaternion.Slerp(transform.rotation, rot, 8 * Time.deltaTime);
		
		if (Vector3.Distance(CurrentTarget.position, _myTransform.position) > AttackDistance)
		{
			// The checks below still run and can replace this choice; an unseen player makes
			// Follow the next state.
			ExitState_AttackPlayer(EnterState_Move);
		}
		
		if (!visionScript.TargetVisible)
		{
			ExitState_AttackPlayer(EnterState_FollowPlayer);
		}
		else
		{
			ActiveWeapon.FireWeapon();
		}
		
		//is in fire cone
		if (CheckShootingCone())
		{
			// A hit on the enemy's own layer along the line to the player makes it sidestep to a
			// clearer position.
			MoveToFirePosition();
		}
		
		
		//Evade when targeted by the player
		if (playerManager.TargetingScript.TargetTransform == _myTransform)
		{
			// When the player is targeting this enemy, the evade point overrides any sidestep
			// destination set above.
			moveScript.Target = Evade();
			moveScript.MoveToTarget();
		}
	}
	
	private void ExitState_AttackPlayer (FState targetState)
	{
		moveScript.CancelNavigationRequest();
		stateMethod = targetState;
	}
	#endregion
	
	#region AttackTarget
	private void EnterState_AttackTarget ()
	{
		State = EnemyController.EnemyState.Attack;
		stateMethod = State_AttackTarget;
		moveScript.CancelNavigationRequest();
		wanderScript.enabled = false;
		// Both steering components are off, so the enemy stands, turns toward CurrentTarget and
		// fires; CurrentTarget is the objective FindClosestTarget picked in EnterState_Move.
		moveScript.enabled = false;
	}

	private void State_AttackTarget ()
	{			
		if (HealthScript.IsCriticalHit)
		{
			ExitState_AttackTarget(EnterState_Hit);
			return;
		}
		
		if (visionScript.TargetVisible || HealthScript.IsHit)
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_AttackTarget(EnterState_FollowPlayer);
		}
		
		Quaternion rot = Quaternion.LookRotation(CurrentTarget.position - _myTransform.position);
		transform.rotation = Quaternion.Slerp(_myTransform.rotation, rot, 8 * Time.deltaTime);
		
		ActiveWeapon.FireWeapon();
	}
	
	private void ExitState_AttackTarget (FState targetState)
	{
		stateMethod = targetState;
	}
	#endregion
	
	#region Hit
	private void EnterState_Hit ()
	{
		State = EnemyState.Hit;
		stateMethod = State_Hit;
		wanderScript.enabled = false;
		moveScript.CancelNavigationRequest();
	}
	
	private void State_Hit ()
	{
		if (!MeleeHit)
		{
		    // A ranged hit of at least magnitude 7 pushes the agent 3 units per second along the
		    // force, e.g. 0.05 units per frame at 60 fps.
		    if (HealthScript.HitForce.magnitude >= 7f)
		    {
		        Agent.Move(HealthScript.HitForce.normalized * 3 * Time.deltaTime);
		    }
		}
		else
		{
		    // isKinematic acts as a once-only flag: the first melee frame hands the body to
		    // physics and applies the explosion force, and later frames skip it.
		    if (rigidbody.isKinematic)
		    {
		        Agent.enabled = false;
		        
		        rigidbody.isKinematic = false;
		        Agent.updatePosition = false;
		        Agent.updateRotation = false;
		        
		        rigidbody.AddExplosionForce(3500, playerManager.transform.position, 200, 0.3f, ForceMode.Force);
		    }
		}
		
		// Hit lasts as long as IsCriticalHit stays set.
		if (!HealthScript.IsCriticalHit)
		{
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_Hit(EnterState_Move);
		}
	}

	private void ExitState_Hit (FState targetState)
	{
		// Returns control from physics to the NavMeshAgent.
		MeleeHit = false;
		Agent.enabled = true;
		Agent.updatePosition = true;
		Agent.updateRotation = true;
		rigidbody.isKinematic = true;
		stateMethod = targetState;
	}
	#endregion
	
	#region Spawn
	private void EnterState_Spawn()
	{
		State = EnemyState.Spawn;
		
		// Avoidance is off while walking out of the spawner and is restored in ExitState_Spawn.
		Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		activeSpawner = EnemySpawnManager.Instance.RequestRespawn();
		
		if (activeSpawner == null)
		{
			Debug.Log(_myTransform.name + " no spawner found! t: " + Time.time);
			// The enemy is inactive here, so Update cannot retry: the request is made again later.
			Invoke("SetStateToSpawn", RespawnDelay);
			return;
		}
		
		
		// The enemy is moved before activation so it appears at the spawner.
		transform.position = activeSpawner.transform.position;
		GameObj.SetActive(true);
		
		// Clears hit flags and restores full health so a state left over from the previous life is
		// not re-entered.
		HealthScript.IsHit = false;
		HealthScript.IsCriticalHit = false;
		HealthScript.CurHealth = HealthScript.MaxHealth;
		
		wanderScript.enabled = false;
		moveScript.enabled = true;

		moveScript.CancelNavigationRequest();
		moveScript.Target = activeSpawner.MoveTarget.position;
		
		// Faces the spawner's move target at once instead of turning over time.
		Quaternion rot = Quaternion.LookRotation(moveScript.Target - _myTransform.position);
		transform.rotation = rot ;
		
		stateMethod = State_Spawn;		
	}
	
	private void State_Spawn()
	{
		moveScript.MoveToTarget();
		
		// Arrival is anything under 1 unit from the spawner's move target.
		if (Vector3.Distance(Agent.transform.position, activeSpawner.MoveTarget.position) < 1f)
		{
			ExitState_Spawn(SetDefaultState);
		}
	}
	
	private void ExitState_Spawn (FState targetState)
	{
		// Clearing the spawner after notifying it keeps OnDisable from notifying it a second time.
		activeSpawner.OnSpawn();
		activeSpawner = null;
		
		Agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		stateMethod = targetState;
	}
	#endregion
	
	#region Utility
	/// <summary>
	/// Casts only when the timer has run out, then resets it to 0.3 s; other frames return false,
	/// so at 60 fps a cast happens about every 18 frames and true is returned only on cast frames
	/// that hit.
	/// </summary>
	private bool CheckShootingCone ()
	{
		if (shootingConeUpdateTimer <= 0)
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
	
	private void MoveToFirePosition ()
	{
		// Prefers 4 units to the right, then 4 to the left, when no collider lies within 4 units
		// that way; otherwise steps 2 units forward.
		if (!Physics.Raycast(new Ray(transform.position, transform.right), 4.0f))
		{
			moveScript.Target = transform.position + transform.right * 4;
		}
		else if (!Physics.Raycast(new Ray(transform.position, -transform.right), 4.0f))
		{
			moveScript.Target = transform.position - transform.right * 4;
		}
		else
		{
			moveScript.Target = transform.position + transform.forward * 2.0f;	
		}
		
		moveScript.MoveToTarget();
	}
	
	//WHen things get close
	private Vector3 Evade ()
	{
		// Uses the same sideways choice, but stays in place if both sides are blocked; the point
		// is then snapped to the nearest NavMesh position within 2 units, or returned unchanged if
		// none is found.
		var p = transform.position;
		if (!Physics.Raycast(new Ray(_myTransform.position, _myTransform.right), 4.0f))
		{
			p = _myTransform.position + _myTransform.right * 4;
		}
		else if (!Physics.Raycast(new Ray(_myTransform.position, -_myTransform.right), 4.0f))
		{
			p = _myTransform.position - _myTransform.right * 4;
		}
		
		NavMeshHit hit;
		if (NavMesh.SamplePosition(p, out hit, 2, NavMesh.AllAreas))
		{
			return hit.position;
		}
		
		return p;
	}
	
	//Find Closest Target Transform
	public Transform FindClosestTarget ()
	{
		// Also sets CurrentTarget as a side effect; the linear scan keeps the earlier of equally
		// close targets.
		Transform target = Targets[0];
		if (Targets.Count == 1)
		{
			CurrentTarget = target;
			return target;
		}
		
		if (Targets == null || Targets.Count == 0)
		{
			CurrentTarget = playerManager.transform;
			return target;
		}
			
		foreach (Transform potentialTarget in Targets)
		{
			if (Vector3.Distance(_myTransform.position, potentialTarget.position) < Vector3.Distance(_myTransform.position, target.position))
			{
				target = potentialTarget;
			}
		}
		
		CurrentTarget = target;
		return target;
	}
	#endregion
}
