/*
 * Drives a shooting enemy through a finite state machine in which stateMethod holds the delegate
 * run each Update while the game is in the Play state. Each state has an Enter method that sets
 * State, swaps stateMethod and toggles the wander and move steering components, a per-frame method
 * that reads vision, hearing and health flags, and an Exit method that stores the next Enter
 * method, so a transition takes effect on the following frame. Respawning goes from Spawn through
 * a delayed SetStateToSpawn to a spawner from EnemySpawnManager and a walk to its move target
 * before the DefaultState takes over. LastKnownPlayerPosition is shared by the player-facing
 * states, and the objectives gathered in Start feed Move and AttackTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController_Swat : EnemyController {

	/// <summary>
	/// Signature of every Enter and per-frame state method, so any of them can be stored in
	/// stateMethod.
	/// </summary>
	private delegate void FState();
	
	#region ----Public/Private/Protected-------


	public List<Transform> Targets;

	
	
	/// <summary>
	/// AttackDistance both starts an attack and ends it once the player is farther away;
	/// StopAttackDistance is compared with the agent's remaining path; AttackTime and ReloadDelay
	/// are the seconds spent firing and reloading.
	/// </summary>
	public float
		AttackDistance = 5.0f,
		StopAttackDistance = 5.0f,
		TargetAttackDistance = 5.0f,
		AttackSpeed = 4.0f,
		ReloadDelay = 3.0f,
		AttackTime = 5.0f,
		AddAttackTimeOnLevelup = 2.0f,
		RespawnDelay = 5.0f;
	
	/// <summary>
	/// Chosen after each spawn: Follow, Wander or Move; any other value maps back to the Spawn
	/// state.
	/// </summary>
	public EnemyState DefaultState;

	/// <summary>
	/// Clip name played on the mesh's Animation component every frame while reloading.
	/// </summary>
	public string ReloadAnimation;


	private Vector3 LastKnownPlayerPosition;

	/// <summary>
	/// shootingConeUpdateRate is the number of seconds between linecasts in CheckShootingCone.
	/// </summary>
	private float
		startWanderDistance = 20f,
		shootingConeUpdateRate = 0.3f;
	
	private EnemySteering_MoveToPos moveScript;
	private EnemySteering_Wander wanderScript;
	private Enemy_Animator animationScript;
	private Enemy_Sensor_Vision visionScript;
	private Enemy_Sensor_Hearing hearingScript;
	private PlayerManager playerManager;
	private EnemySpawner activeSpawner;
	
	/// <summary>
	/// Agent speed captured in Start and restored after attacking, because the attack state
	/// switches to AttackSpeed.
	/// </summary>
	private float moveSpeed;

	/// <summary>
	/// Gates firing; it is cleared when an attack starts and at both ends of a reload, and once set
	/// it stays true, so firing goes on through frames where vision loses the player.
	/// </summary>
	private bool
		playerSeenOnLastFrame;
	
	/// <summary>
	/// Counts down from AttackTime while firing and from ReloadDelay while reloading; isReloading
	/// tells which.
	/// </summary>
	private float reloadTimer;

	private bool isReloading;
	
	/// <summary>
	/// Holds only this enemy's own layer, for example layer 9 gives 1 &lt;&lt; 9 = 512.
	/// </summary>
	private LayerMask shootingConeMask;

	private float shootingConeUpdateTimer;

	private FState stateMethod;

	private Transform myTransform;

	#endregion
	
	#region ----MonoBehaviour----
	
	/// <summary>
	/// Fills any component reference not set in the inspector from the same GameObject, and finds
	/// the player manager through the object tagged Player.
	/// </summary>
	public override void Awake() {
		base.Awake();
		if (!Agent) {
			Agent = GetComponent<NavMeshAgent>();
		}
		if (!moveScript) {
			moveScript = GetComponent<EnemySteering_MoveToPos>();
		}
		if (!wanderScript) {
			wanderScript = GetComponent<EnemySteering_Wander>();
		}
		if (!visionScript) {
			visionScript = GetComponent<Enemy_Sensor_Vision>();
		}
		if (!hearingScript) {
			hearingScript = GetComponent<Enemy_Sensor_Hearing>();
		}
		if (!animationScript) {
			animationScript = GetComponent<Enemy_Animator>();
		}
		if (!playerManager) {
			playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();  
		}
		
		myTransform = transform;
	}

	private void Start() {
		HealthScript.onEnemyRespawn += Spawn;
		EnemySpawnManager.Instance.onEnemyLevelUp += AddBurstLength;
		
		// Cleared before the deactivation below, so the OnDisable it triggers does not notify a
		// spawner.
		activeSpawner = null;
		
		shootingConeMask = 1 << GameObj.layer;
		
		moveSpeed = Agent.speed;
		// The enemy stays inactive until a respawn event runs the spawn state.
		GameObj.SetActive(false);
		var targetObjectives = (TargetObjectiveHealth[])FindObjectsOfType(typeof(TargetObjectiveHealth));
		Targets = new List<Transform>();
		if (targetObjectives != null && targetObjectives.Length > 0) {
			foreach (var objective in targetObjectives) {
				Targets.Add(objective.transform);
			}
		}
		if (Targets != null && Targets.Count > 0) {
			moveScript.Target = FindClosestTarget().position;
		}
	}

	/// <summary>
	/// Puts the agent and rigidbody back into navigation mode, so a later spawn starts clean; if
	/// disabled mid-spawn, the spawner still gets its OnSpawn call.
	/// </summary>
	private void OnDisable() {
		MeleeHit = false;
		Agent.enabled = true;
		rigidbody.isKinematic = true;
		Agent.updatePosition = true;
		Agent.updateRotation = true;
		playerSeenOnLastFrame = false;
		Agent.speed = moveSpeed;
		isReloading = false;
		reloadTimer = 0;
		if (activeSpawner != null) {
			activeSpawner.OnSpawn();
		}
	}

	private void OnDestroy() {
		// Unsubscribes so the events no longer call into a destroyed enemy.
		HealthScript.onEnemyRespawn -= Spawn;
		EnemySpawnManager.Instance.onEnemyLevelUp -= AddBurstLength;
	}
	#endregion
	
	#region ------FUNCTIONS-------
	public override void Update() {
		base.Update();
		
		if (PlayerManager.State != GameState.Play) {
			return;
		}
		
		// The GameObject, and so Update, only becomes active inside EnterState_Spawn, after
		// stateMethod has been set.
		stateMethod();
	}

	public override void Spawn() {
		if (!CanRespawn) {
			return;
		}
		// Repeated respawn events within RespawnDelay don't queue extra calls; the method name is
		// a string, so renaming it breaks both Invoke calls.
		if (!IsInvoking("SetStateToSpawn")) {
			Invoke("SetStateToSpawn", RespawnDelay);
		}
	}

	private void SetStateToSpawn() {
		stateMethod = EnterState_Spawn;
		stateMethod();
	}

	private FState GetDefaultState() {
		if (DefaultState == EnemyState.Follow) {
			return EnterState_FollowPlayer;
		}
		if (DefaultState == EnemyState.Wander) {
			return EnterState_Wander;
		}
		if (DefaultState == EnemyState.Move) {
			return EnterState_Move;
		}
		return EnterState_Spawn;
	}

	/// <summary>
	/// Used as a one-frame state after spawning: it replaces itself with the default Enter method,
	/// which runs on the next frame.
	/// </summary>
	private void SetDefaultState() {
		stateMethod = GetDefaultState();
	}
	
	#endregion
	#region ----------STATES----------
	
	//-----------------FSM_STATES---------------------------
	
	#region ----Wander----
	private void EnterState_Wander() {
		State = EnemyState.Wander;
		stateMethod = State_Wander;
		moveScript.enabled = false;
		wanderScript.enabled = true;
	}
	private void State_Wander() {
		wanderScript.Wander();
		
		// Seeing the player or taking a hit broadcasts the position to other enemies and picks
		// attack or chase by range.
		if (visionScript.TargetVisible || HealthScript.IsHit) {
			LastKnownPlayerPosition = playerManager.transform.position;
			hearingScript.NotifyEnemies(LastKnownPlayerPosition);
			// Measures distance to the player, not to the current move target.
			if (Vector3.Distance(LastKnownPlayerPosition, myTransform.position) <= AttackDistance) {
				ExitState_Wander(EnterState_AttackPlayer);
			}
			else {
				ExitState_Wander(EnterState_FollowPlayer);
			}
		}
		// Checked last, so a critical hit overrides any transition chosen above in the same frame.
		if (HealthScript.IsCriticalHit) {
			ExitState_Wander(EnterState_Hit);
		}
	}
	private void ExitState_Wander(FState targetState) {
		wanderScript.CancelNavigationRequest();
		stateMethod = targetState;
	}
	#endregion
	
	#region ----Follow Player----
	private void EnterState_FollowPlayer() {
		State = EnemyState.Follow;
		stateMethod = State_FollowPlayer;
		moveScript.CancelNavigationRequest();
		
		wanderScript.enabled = false;
		moveScript.enabled = true;
		// Heads for the remembered position, not the live player; it is refreshed only when the
		// player is seen or the enemy is hit.
		moveScript.Target = LastKnownPlayerPosition;
		CurrentTarget = playerManager.transform;
	}
	private void State_FollowPlayer() {
		moveScript.MoveToTarget();
		
		if (visionScript.TargetVisible || HealthScript.IsHit) {
			LastKnownPlayerPosition = playerManager.transform.position;
			moveScript.Target = LastKnownPlayerPosition;
		}
		
		if (HealthScript.IsCriticalHit) {
			ExitState_FollowPlayer(EnterState_Hit);
			return;
		}
		
		// On reaching the target without sight of the player, wandering enemies give up, while
		// others retarget the player's live position even though it is unseen.
		if (Vector3.Distance(moveScript.Target, myTransform.position) <= AttackDistance) {
			if (!visionScript.TargetVisible) {
				hearingScript.TargetHeard = false;
				if (DefaultState == EnemyState.Wander) {
					ExitState_FollowPlayer(EnterState_Wander);
				}
				else {
					LastKnownPlayerPosition = playerManager.transform.position;
					moveScript.Target = LastKnownPlayerPosition;
				}
			}
			else {
				ExitState_FollowPlayer(EnterState_AttackPlayer);	
			}
		}
	}
	private void ExitState_FollowPlayer(FState targetState) {
		moveScript.CancelNavigationRequest();
		stateMethod = targetState;
	}
	#endregion

	#region ---Move---
	private void EnterState_Move() {
		State = EnemyState.Move;
		stateMethod = State_Move;
		moveScript.CancelNavigationRequest();
		
		wanderScript.enabled = false;
		moveScript.enabled = true;
		// Picks the nearest objective on entry; with none at all the enemy chases the player
		// instead.
		if (Targets != null && Targets.Count > 0) {
			moveScript.Target = FindClosestTarget().position;
		}
		else {
			ExitState_Move(EnterState_FollowPlayer);
		}
	}
	private void State_Move() {
		moveScript.MoveToTarget();
		
		if (HealthScript.IsHit) {
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_Move(EnterState_FollowPlayer);
		}
		
		if (HealthScript.IsCriticalHit) {
			ExitState_Move(EnterState_Hit);
			return;
		}

		// Chases the player if visible and nearer than the objective, for example player 10 units
		// away and objective 30.
		if (visionScript.TargetVisible &&
		         Vector3.Distance(myTransform.position, moveScript.Target) > 
		        Vector3.Distance(myTransform.position, playerManager.transform.position)) {
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_Move(EnterState_FollowPlayer);
		}
		
		// Evaluated after the checks above, so within TargetAttackDistance of the objective this
		// transition wins.
		if (Vector3.Distance(myTransform.position, moveScript.Target) <= TargetAttackDistance) {
			ExitState_Move(EnterState_AttackTarget);
		}
	}
	private void ExitState_Move(FState targetState) {
		moveScript.CancelNavigationRequest();
		stateMethod = targetState;
	}
	#endregion

	#region ----Attack Player----
	private void EnterState_AttackPlayer() {
		State = EnemyState.Attack;
		stateMethod = State_AttackPlayer;
		moveScript.CancelNavigationRequest();
		
		wanderScript.enabled = false;
		moveScript.enabled = false;
		
		ActiveWeapon.ResetSpread();
		
		CurrentTarget = playerManager.transform;
		
		playerSeenOnLastFrame = false;
		
		// Starts a firing window; after AttackTime seconds the enemy stops to reload.
		reloadTimer = AttackTime;
		
		Agent.speed = AttackSpeed;


		// Rotation is handled by hand below so the enemy can face the player while the agent
		// moves.
		Agent.updateRotation = false;
	}

	private void State_AttackPlayer() {
		if (HealthScript.IsCriticalHit) {
			ExitState_AttackPlayer(EnterState_Hit);
			return;
		}
		
		// With AttackTime 5 and ReloadDelay 3 the enemy fires for about 5 seconds, reloads for 3,
		// and repeats.
		reloadTimer -= Time.deltaTime;

		
		if (!isReloading) {
			if (Agent.remainingDistance < StopAttackDistance) {
				Agent.Stop();
			} else {
				Agent.SetDestination(LastKnownPlayerPosition);
			}

			if (reloadTimer < 0) {
				Agent.Stop();
				reloadTimer = ReloadDelay;
				playerSeenOnLastFrame = false;
				isReloading = true;
				ActiveWeapon.ResetSpread();
			
			}
		}
		else {
			if (reloadTimer < 0) {
				reloadTimer = AttackTime;
				playerSeenOnLastFrame = false;
				isReloading = false;
			}
			
			animationScript.MeshTransform.animation.Play(ReloadAnimation);
			return;
		}
		
		// The height difference is zeroed so the enemy only turns about the vertical axis.
		var rotation = Quaternion.LookRotation(new Vector3(LastKnownPlayerPosition.x - myTransform.position.x, 
		                                       0,
		                                       LastKnownPlayerPosition.z - myTransform.position.z));
		transform.rotation = Quaternion.Slerp(myTransform.rotation, rotation, 8 * Time.deltaTime);

		// There is no return here, so the enemy may still fire on the frame it leaves.
		if (Vector3.Distance(playerManager.transform.position, myTransform.position) > AttackDistance) {
			ExitState_AttackPlayer(EnterState_FollowPlayer);
		}

		if (!visionScript.TargetVisible) {
			if (!playerSeenOnLastFrame) {
				ExitState_AttackPlayer(EnterState_FollowPlayer);
			}
		}
		else {
			LastKnownPlayerPosition = playerManager.transform.position;
			if (!playerSeenOnLastFrame) {
				playerSeenOnLastFrame = true;
			}
		}

		if (playerSeenOnLastFrame) {
			ActiveWeapon.FireWeapon();
		}

		// When the linecast to the player hits something on this enemy's layer, a sidestep target
		// is chosen.
		if (CheckShootingCone()) {
			MoveToFirePosition();
		}
	}

	/// <summary>
	/// Undoes the speed and rotation changes made on entering the attack and clears the reload
	/// cycle.
	/// </summary>
	private void ExitState_AttackPlayer(FState targetState) {
		reloadTimer = 0;
		isReloading = false;
		playerSeenOnLastFrame = false;
		
		Agent.updateRotation = true;
		
		Agent.speed = moveSpeed;
		stateMethod = targetState;
	}
	#endregion

	#region ----Attack Target----
	private void EnterState_AttackTarget() {
		State = EnemyState.Attack;
		stateMethod = State_AttackTarget;
		moveScript.CancelNavigationRequest();
		
		wanderScript.enabled = false;
		moveScript.enabled = false;
	}
	private void State_AttackTarget() {
		if (HealthScript.IsCriticalHit) {
			ExitState_AttackTarget(EnterState_Hit);
			return;
		}
		
		// Any sighting or hit switches to chasing the player, though the weapon still fires this
		// frame.
		if (visionScript.TargetVisible || HealthScript.IsHit) {
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_AttackTarget(EnterState_FollowPlayer);
		}
		
		// Aims in full 3D at CurrentTarget, which FindClosestTarget set to the chosen objective.
		var rotation = Quaternion.LookRotation(CurrentTarget.position - myTransform.position);
		transform.rotation = Quaternion.Slerp(myTransform.rotation, rotation, 8 * Time.deltaTime);
		
		ActiveWeapon.FireWeapon();
	}
	
	private void ExitState_AttackTarget(FState targetState) {
		stateMethod = targetState;
	}
	#endregion

	#region -----Hit-----
	private void EnterState_Hit() {
		State = EnemyState.Hit;
		stateMethod = State_Hit;
		wanderScript.enabled = false;
		moveScript.CancelNavigationRequest(); 
	}
	private void State_Hit() {
		if (!MeleeHit) {
			// A non-melee hit with force of at least 7 pushes the agent 3 units per second along
			// the force direction; weaker hits don't move it.
			if (HealthScript.HitForce.magnitude >= 7) {
				Agent.Move(HealthScript.HitForce.normalized * 3 * Time.deltaTime);
			}
		}
		else {
			
			// The kinematic check makes the switch to physics and the explosion force happen only
			// once per hit.
			if (rigidbody.isKinematic) {
				Agent.enabled = false;
				rigidbody.isKinematic = false;
				Agent.updatePosition = false;
				Agent.updateRotation = false;
				rigidbody.AddExplosionForce(3500, playerManager.transform.position, 200, 0.3f);
			}
			
		}
		
		
		
		// The enemy stays in Hit until the health script clears IsCriticalHit, then returns to
		// moving toward objectives.
		if (!HealthScript.IsCriticalHit) {
			LastKnownPlayerPosition = playerManager.transform.position;
			ExitState_Hit(EnterState_Move);
		}
	}
	private void ExitState_Hit(FState targetState) {
		MeleeHit = false;
		isReloading = false;
		reloadTimer = 0;
		Agent.enabled = true;
		Agent.updatePosition = true;
		Agent.updateRotation = true;
		rigidbody.isKinematic = true;
		stateMethod = targetState;
	}
	#endregion

	#region ----Spawn----
	private void EnterState_Spawn() {
		State = EnemyState.Spawn;
		// Avoidance is off during the walk out of the spawner and is restored in ExitState_Spawn.
		Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		activeSpawner = EnemySpawnManager.Instance.RequestRespawn();
		// With no free spawner the enemy stays inactive and retries after RespawnDelay.
		if (activeSpawner == null) {
			Debug.Log(myTransform.name + " no spawner found! t: " + Time.time);
			Invoke("SetStateToSpawn", RespawnDelay); return;
		}
		
		myTransform.position = activeSpawner.transform.position;

		GameObj.SetActive(true);
		HealthScript.IsHit = false;
		HealthScript.IsCriticalHit = false;
		HealthScript.CurHealth = HealthScript.MaxHealth;
		wanderScript.enabled = false;
		moveScript.enabled = true;
		moveScript.CancelNavigationRequest();
		moveScript.Target = activeSpawner.MoveTarget.position;
		// Faces the spawner's move target immediately so the walk starts facing forward.
		var targetRotation = Quaternion.LookRotation(moveScript.Target - myTransform.position);
		myTransform.rotation = targetRotation;
		stateMethod = State_Spawn;
	}
	private void State_Spawn() {
		moveScript.MoveToTarget();
		
		// Arrival means being within 1 unit of the spawner's move target.
		if (Vector3.Distance(Agent.transform.position, activeSpawner.MoveTarget.position) < 1) {
			ExitState_Spawn(SetDefaultState);
		}
	}
	private void ExitState_Spawn(FState targetState) {
		// Releases the spawner and clears the reference so OnDisable will not notify it again.
		activeSpawner.OnSpawn();
		activeSpawner = null;
		Agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		stateMethod = targetState;
	}
	#endregion

	#endregion
	
	/// <summary>
	/// Throttled: with a rate of 0.3 a linecast runs about every 0.3 seconds, and the frames in
	/// between return false.
	/// </summary>
	private bool CheckShootingCone() {
		if (shootingConeUpdateTimer <= 0f) {
			shootingConeUpdateTimer = shootingConeUpdateRate;
			if (Physics.Linecast(myTransform.position, playerManager.transform.position, shootingConeMask)) {
				return true;
			}
		}

		shootingConeUpdateTimer -= Time.deltaTime;
		
		return false;
	}


	/// <summary>
	/// Tries a spot 4 units to the right, then 4 to the left, each only if a 4-unit ray that way
	/// hits nothing, and otherwise 2 units forward.
	/// </summary>
	private void MoveToFirePosition(){
		
		if (!Physics.Raycast(new Ray(myTransform.position, myTransform.right), 4f)) {
			moveScript.Target = myTransform.position + myTransform.right * 4f;
		}
		else if(!Physics.Raycast(new Ray(myTransform.position, -myTransform.right), 4f)) {
			moveScript.Target = myTransform.position - myTransform.right * 4f;
		}
		else {
			moveScript.Target = myTransform.position + myTransform.forward * 2f;

		}
	}

	/// <summary>
	/// Same side checks as MoveToFirePosition, but if both sides are blocked the move target is
	/// left unchanged.
	/// </summary>
	private void Evade() {
		if (!Physics.Raycast(new Ray(myTransform.position, myTransform.right), 4f)) {
			moveScript.Target = myTransform.position + myTransform.right * 4f;
		}
		else if(!Physics.Raycast(new Ray(myTransform.position, -myTransform.right), 4f)) {
			moveScript.Target = myTransform.position - myTransform.right * 4f;
		}
	}

	/// <summary>
	/// Scans all objectives for the nearest one, keeping the earlier entry on ties, and also stores
	/// it as CurrentTarget.
	/// </summary>
	public Transform FindClosestTarget() {
		
		
		var closest = Targets[0];

		if (Targets.Count == 1) {
			CurrentTarget = closest;
			return closest;
		}

		if (Targets == null || Targets.Count == 0) {
			CurrentTarget = playerManager.transform;
			return closest;
		}
		
		foreach (var target in Targets) {
			if (Vector3.Distance(myTransform.position, target.position) < Vector3.Distance(myTransform.position, closest.position)) {
				closest = target;
			}
		}

		CurrentTarget = closest;
		return closest;
	}

	/// <summary>
	/// Runs on each level-up event and accumulates, so 5 seconds becomes 7 and then 9; the new
	/// length applies from the next firing window.
	/// </summary>
	private void AddBurstLength() {
		AttackTime += AddAttackTimeOnLevelup;
	}
}
