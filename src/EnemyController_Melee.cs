/*
 * Runs a melee enemy's behaviour as a state machine driven by a delegate. stateMethod holds the
 * method to run on each Update while the game is in Play. Exit methods only store the next Enter
 * method, which runs on the following frame and swaps in its own per-frame State method, so each
 * change of state spans frames. If several checks in one frame call an Exit method, the last one
 * decides the next state. The Spawn event handler starts the cycle after RespawnDelay: a spawner
 * is claimed, the enemy walks to its MoveTarget, and then the enemy moves into DefaultState's
 * behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController_Melee : EnemyController {
  public List<Transform> Targets;

  /// <summary>
  /// Picks the behaviour entered after spawning. Values other than Follow, Wander or Move fall back
  /// to the spawn state.
  /// </summary>
  public EnemyController.EnemyState DefaultState;

  public float AttackDistance = 2f;
  public float MeleeAttackDistance = 2f;
  public float TargetAttackDistance = 5f;
  public float RespawnDelay = 5f;
  /// <summary>
  /// Never read by this class.
  /// </summary>
  private float startWanderDistance = 20f;
  /// <summary>
  /// Written only from the player's current position when the player is seen, when the enemy is
  /// hit, or on some state changes. EnterState_FollowPlayer then uses it as the path target.
  /// </summary>
  private Vector3 LastKnownPlayerPosition;

  private EnemySteering_MoveToPos moveScript;
  private EnemySteering_Wander wanderScript;

  private Enemy_Sensor_Vision visionScript;
  private Enemy_Sensor_Hearing hearingScript;

  private PlayerManager playerManager;
  private EnemySpawner activeSpawner;
  private FState stateMethod;

  private Transform _myTransform;

  /// <summary>
  /// Each component reference is fetched only if it is not already set. The player is found by the
  /// "Player" tag, so an object with that tag and a PlayerManager must exist when this runs.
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
    if (!playerManager) {
      playerManager = GameObject.FindWithTag("Player").GetComponent<PlayerManager>();
    }

    _myTransform = transform;
  }

  void Start() {
    // The handler is removed in OnDestroy, so the subscription lasts for this object's lifetime.
    HealthScript.onEnemyRespawn += Spawn;

    activeSpawner = null;
    GameObj.SetActive(false);

    // Gathers every TargetObjectiveHealth in the scene once. Targets is rebuilt here, so entries
    // set in the Inspector are replaced.
    TargetObjectiveHealth[] _Targets = (TargetObjectiveHealth[])FindObjectsOfType(typeof(TargetObjectiveHealth));
    Targets = new List<Transform>();
    if (_Targets != null && _Targets.Length > 0) {
      foreach (TargetObjectiveHealth t in _Targets) {
        Targets.Add(t.transform);
      }
    }

    if (Targets != null && Targets.Count > 0) {
      moveScript.Target = FindClosestTarget().position;
    }
  }

  /// <summary>
  /// Hands control back to the NavMeshAgent with a kinematic rigidbody, undoing what State_Hit sets
  /// up for melee knockback. Any spawner still claimed is reported through OnSpawn.
  /// </summary>
  void OnDisable(){
    MeleeHit = false;

    Agent.enabled = true;
    rigidbody.isKinematic = true;

    Agent.updatePosition = true;
    Agent.updateRotation = true;
    rigidbody.isKinematic = true;

    if (activeSpawner != null) {
      activeSpawner.OnSpawn();
    }
  }

  void OnDestroy() {
    HealthScript.onEnemyRespawn -= Spawn;
  }

  private delegate void FState();

  public override void Update() {
    base.Update();

    // The state machine is frozen whenever the game is not in its Play state.
    if (PlayerManager.State != GameState.Play) {
      return;
    }

    stateMethod();
  }

  /// <summary>
  /// Repeated respawn events while a call is pending add no further Invoke, so only one
  /// SetStateToSpawn runs per delay.
  /// </summary>
  public override void Spawn() {
    if (!CanRespawn) {
      return;
    }

    if (!IsInvoking("SetStateToSpawn")) {
      Invoke("SetStateToSpawn", RespawnDelay);
    }

    MeleeHit = false;

    Agent.enabled = true;

    Agent.updatePosition = true;
    Agent.updateRotation = true;
    rigidbody.isKinematic = true;
  }

  /// <summary>
  /// Unlike the Exit methods, this runs the spawn Enter method at once rather than on the next
  /// frame.
  /// </summary>
  void SetStateToSpawn() {
    stateMethod = new FState(EnterState_Spawn);
    stateMethod();
  }

  FState GetDefaultState() {
    if (DefaultState == EnemyState.Follow) {
      return new FState(EnterState_FollowPlayer);
    } else if (DefaultState == EnemyState.Wander) {
      return new FState(EnterState_Wander);
    } else if (DefaultState == EnemyState.Move) {
      return new FState(EnterState_Move);
    } else {
      return new FState(EnterState_Spawn);
    }
  }

  void SetDefaultState() {
    stateMethod = GetDefaultState();
  }

  //-------------WANDER STATE-------------//
  void EnterState_Wander() {
    State = EnemyState.Wander;
    stateMethod = new FState(State_Wander);
    moveScript.enabled = false;
    wanderScript.enabled = true;
  }

  void State_Wander() {
    wanderScript.Wander();

    // Seeing the player or taking a hit both set the alert. Other enemies are told the player's
    // position, then the enemy either attacks or chases depending on AttackDistance.
    if (visionScript.TargetVisible || HealthScript.IsHit) {
      LastKnownPlayerPosition = playerManager.transform.position;
      hearingScript.NotifyEnemies(LastKnownPlayerPosition);

      if (Vector3.Distance(LastKnownPlayerPosition, transform.position) <= AttackDistance) {
        ExitState_Wander(new FState(EnterState_AttackPlayer));
      } else {
        ExitState_Wander(new FState(EnterState_FollowPlayer));
      }
    }

    // Checked after the alert, so a critical hit in the same frame wins over attack or follow.
    if (HealthScript.IsCriticalHit) {
      ExitState_Wander(new FState(EnterState_Hit));
    }
  }

  void ExitState_Wander(FState targetState) {
    wanderScript.CancelNavigationRequest();
    stateMethod = new FState(targetState);
  }

  //-------------FOLLOW STATE-------------//
  void EnterState_FollowPlayer() {
    State = EnemyState.Follow;
    stateMethod = new FState(State_FollowPlayer);
    moveScript.CancelNavigationRequest();
    wanderScript.enabled = false;
    moveScript.enabled = true;

    moveScript.Target = LastKnownPlayerPosition;
    CurrentTarget = playerManager.transform;
  }

  void State_FollowPlayer() {
    moveScript.MoveToTarget();

    if (visionScript.TargetVisible || HealthScript.IsHit) {
      LastKnownPlayerPosition = playerManager.transform.position;
      moveScript.Target = LastKnownPlayerPosition;
    }

    // This runs after the visibility check, so a critical hit overrides the follow target set
    // above and returns at once: no later check in this frame replaces it.
    if (HealthScript.IsCriticalHit) {
      ExitState_FollowPlayer(new FState(EnterState_Hit));
      return;
    }

    // moveScript.Target is the last known player position, so this tests whether the enemy reached
    // where it thinks the player is. If the player is not seen there, the trail is dropped unless
    // following is the default. A player who is seen but not looking at the enemy is attacked.
    if (Vector3.Distance(moveScript.Target, _myTransform.position) <= AttackDistance) {
      if (!visionScript.TargetVisible) {
        hearingScript.TargetHeard = false;

        if (DefaultState != EnemyState.Follow) {
          ExitState_FollowPlayer(GetDefaultState());
        } else {
          LastKnownPlayerPosition = playerManager.transform.position;
          moveScript.Target = LastKnownPlayerPosition;
        }
      } else if (!VisibleToPlayer()) {
        ExitState_FollowPlayer(new FState(EnterState_AttackPlayer));
      }
    }

    // Runs last, so when the path's remaining distance is within MeleeAttackDistance, melee
    // replaces any state chosen above.
    if (moveScript.Agent.remainingDistance <= MeleeAttackDistance) {
      ExitState_FollowPlayer(new FState(EnterState_MeleeAttack));
    }
  }

  void ExitState_FollowPlayer(FState targetState) {
    moveScript.CancelNavigationRequest();
    stateMethod = new FState(targetState);
  }

  //-------------MOVE STATE-------------//
  void EnterState_Move() {
    State = EnemyState.Move;
    stateMethod = new FState(State_Move);
    moveScript.CancelNavigationRequest();
    wanderScript.enabled = false;
    moveScript.enabled = true;

    // FindClosestTarget also sets CurrentTarget, which State_AttackTarget later aims at.
    if (Targets != null && Targets.Count > 0) {
      moveScript.Target = FindClosestTarget().position;
    } else {
      ExitState_Move(new FState(EnterState_FollowPlayer));
    }
  }

  void State_Move() {
    moveScript.MoveToTarget();

    // A plain hit turns the enemy toward the player. A critical hit in the same frame overrides it
    // and returns.
    if (HealthScript.IsHit) {
      LastKnownPlayerPosition = playerManager.transform.position;
      ExitState_Move(new FState(EnterState_FollowPlayer));
    }

    if (HealthScript.IsCriticalHit) {
      ExitState_Move(new FState(EnterState_Hit));
      return;
    }

    // The enemy chases the player only when the player is seen and nearer than the objective. For
    // example, with the objective 30 units away and the player 10, it switches to follow.
    if (visionScript.TargetVisible && Vector3.Distance(transform.position, moveScript.Target) > Vector3.Distance(transform.position, playerManager.transform.position)) {
      LastKnownPlayerPosition = playerManager.transform.position;
      ExitState_Move(new FState(EnterState_FollowPlayer));
    }

    // The default TargetAttackDistance of 5 makes the enemy stop and attack once the objective is
    // within 5 units.
    if (Vector3.Distance(_myTransform.position, moveScript.Target) <= TargetAttackDistance) {
      ExitState_Move(new FState(EnterState_AttackTarget));
    }
  }

  void ExitState_Move(FState targetState) {
    moveScript.CancelNavigationRequest();
    stateMethod = new FState(targetState);
  }

  //-------------ATTACK STATE - PLAYER-------------//
  void EnterState_AttackPlayer() {
    State = EnemyState.Attack;
    stateMethod = new FState(State_AttackPlayer);
    moveScript.CancelNavigationRequest();
    wanderScript.enabled = false;
    moveScript.enabled = false;
    CurrentTarget = playerManager.transform;
  }

  void State_AttackPlayer() {
    if (HealthScript.IsCriticalHit) {
      ExitState_AttackPlayer(new FState(EnterState_Hit));
      return;
    }

    Quaternion targetRotation = Quaternion.LookRotation(CurrentTarget.position - transform.position);
    // Covers a fraction of the remaining turn each frame: 8 × deltaTime, about 0.13 at 60 frames
    // per second.
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 8 * Time.deltaTime);

    // Each check below only overwrites the next state, so the last true one wins. Closing to
    // within MeleeAttackDistance therefore goes to melee even if an earlier check chose follow.
    if (Vector3.Distance(CurrentTarget.position, transform.position) > AttackDistance) {
      ExitState_AttackPlayer(new FState(EnterState_FollowPlayer));
    }

    if (!visionScript.TargetVisible) {
      ExitState_AttackPlayer(new FState(EnterState_FollowPlayer));
    } else {
      ActiveWeapon.FireWeapon();
    }

    // Ranged attacks hold only while the player is not looking at the enemy.
    if (VisibleToPlayer()) {
      ExitState_AttackPlayer(new FState(EnterState_FollowPlayer));
    }

    if (Vector3.Distance(CurrentTarget.position, transform.position) <= MeleeAttackDistance) {
      ExitState_AttackPlayer(new FState(EnterState_MeleeAttack));
    }
  }

  void ExitState_AttackPlayer(FState targetState) {
    stateMethod = new FState(targetState);
  }

  //-------------ATTACK STATE - TARGET-------------//
  void EnterState_AttackTarget() {
    State = EnemyState.Attack;
    stateMethod = new FState(State_AttackTarget);
    moveScript.CancelNavigationRequest();
    Agent.velocity = Vector3.zero;
    wanderScript.enabled = false;
    moveScript.enabled = false;
  }

  void State_AttackTarget() {
    if (HealthScript.IsCriticalHit) {
      ExitState_AttackTarget(new FState(EnterState_Hit));
      return;
    }

    // The weapon still fires once in the frame this switch is made, since the method does not
    // return here.
    if (visionScript.TargetVisible || HealthScript.IsHit) {
      LastKnownPlayerPosition = playerManager.transform.position;
      ExitState_AttackTarget(new FState(EnterState_FollowPlayer));
    }

    Quaternion targetRotation = Quaternion.LookRotation(CurrentTarget.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 8 * Time.deltaTime);

    ActiveWeapon.FireWeapon();
  }

  void ExitState_AttackTarget(FState targetState) {
    stateMethod = new FState(targetState);
  }

  //-------------ATTACK STATE - MELEE-------------//
  void EnterState_MeleeAttack() {
    State = EnemyState.Attack;
    stateMethod = new FState(State_MeleeAttack);
    moveScript.CancelNavigationRequest();
    wanderScript.enabled = false;
    moveScript.enabled = false;
    CurrentTarget = playerManager.transform;
  }

  void State_MeleeAttack() {
    if (HealthScript.IsCriticalHit) {
      ExitState_MeleeAttack(new FState(EnterState_Hit));
      return;
    }

    Quaternion targetRotation = Quaternion.LookRotation(CurrentTarget.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 8 * Time.deltaTime);

    if (Vector3.Distance(CurrentTarget.position, transform.position) > MeleeAttackDistance) {
      ExitState_MeleeAttack(new FState(EnterState_FollowPlayer));
    }

    if (!visionScript.TargetVisible) {
      ExitState_MeleeAttack(new FState(EnterState_FollowPlayer));
    } else {
      ActiveWeapon.FireWeapon();
    }
  }

  void ExitState_MeleeAttack(FState targetState) {
    stateMethod = new FState(targetState);
  }

  //-------------HIT STATE-------------//
  void EnterState_Hit() {
    State = EnemyState.Hit;
    stateMethod = new FState(State_Hit);
    wanderScript.enabled = false;
    moveScript.enabled = false;
    // Halts agent movement. A claimed spawner is released here too, so a critical hit during the
    // walk out of the spawner does not keep it held.
    Agent.Stop();

    if (activeSpawner != null) {
      activeSpawner.OnSpawn();
      activeSpawner = null;
    }
  }

  void State_Hit() {
    if (!MeleeHit) {
      // Forces below magnitude 7 cause no knockback. A stronger force pushes the agent 3 units per
      // second along its direction, about 0.05 units per frame at 60 frames per second.
      if (HealthScript.HitForce.magnitude >= 7) {
        Agent.Move(HealthScript.HitForce.normalized * 3 * Time.deltaTime);
      }
    } else {
      // isKinematic acts as a once-only guard: physics takes over on the first melee-hit frame and
      // the explosion force is applied just once.
      if (rigidbody.isKinematic) {
        Agent.enabled = false;
        rigidbody.isKinematic = false;

        Agent.updatePosition = false;
      Agent.updateRotation = false;
        rigidbody.AddExplosionForce(3500f, playerManager.transform.position, 200f, 0.3f);
      }
    }

    // The enemy stays in this state until the hit flag is cleared outside this class, then chases
    // the player.
    if (!HealthScript.IsHit) {
      LastKnownPlayerPosition = playerManager.transform.position;
      ExitState_Hit(new FState(EnterState_FollowPlayer));
    }
  }

  /// <summary>
  /// Restores agent-driven movement in case the melee branch of State_Hit handed the body to
  /// physics.
  /// </summary>
  void ExitState_Hit(FState targetState) {
    MeleeHit = false;

    Agent.enabled = true;

    Agent.updatePosition = true;
    Agent.updateRotation = true;
    rigidbody.isKinematic = true;

    stateMethod = new FState(targetState);
  }

  //-------------SPAWN STATE-------------//
  void EnterState_Spawn() {
    State = EnemyState.Spawn;

    // The returned spawner stays claimed until OnSpawn is called on it by ExitState_Spawn,
    // EnterState_Hit or OnDisable.
    activeSpawner = EnemySpawnManager.Instance.RequestRespawn();

    if (activeSpawner == null) {
      Debug.Log(transform.name + " no spawner found! t: " + Time.time);
      // The picks are random and may miss a free spawner: the request is made again next frame.
      Invoke("SetStateToSpawn", 0f);
      return;
    }

    // Obstacle avoidance stays off during the walk from the spawner. ExitState_Spawn sets it back
    // to medium quality.
    Agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;

    transform.position = activeSpawner.transform.position;
    GameObj.SetActive(true);

    // Clears hit flags and refills health, so leftover damage state from the last life cannot
    // trigger the hit state on arrival.
    HealthScript.IsHit = false;
    HealthScript.IsCriticalHit = false;
    HealthScript.CurHealth = HealthScript.MaxHealth;

    wanderScript.enabled = false;
    moveScript.enabled = true;
    moveScript.CancelNavigationRequest();
    moveScript.Target = activeSpawner.MoveTarget.position;

    Quaternion targetRotation = Quaternion.LookRotation(moveScript.Target - transform.position);
    transform.rotation = targetRotation;

    stateMethod = new FState(State_Spawn);
  }

  void State_Spawn() {
    moveScript.MoveToTarget();

    // Arrival means being within 1 unit of the spawner's MoveTarget.
    if (Vector3.Distance(Agent.transform.position, activeSpawner.MoveTarget.position) < 1f) {
      // SetDefaultState itself becomes the state for one frame. It swaps in the default Enter
      // method, which runs on the frame after.
      ExitState_Spawn(new FState(SetDefaultState));
    }
  }

  void ExitState_Spawn(FState targetState) {
    activeSpawner.OnSpawn();
    activeSpawner = null;

    Agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;

    stateMethod = new FState(targetState);
  }

  /// <summary>
  /// Tests only the angle against half the camera's vertical field of view, with no occlusion
  /// check. With fov 60, an enemy within 30° of the camera's forward counts as seen.
  /// </summary>
  bool VisibleToPlayer() {
    if (Camera.main == null) {
      return false;
    }

    if (Vector3.Angle(Camera.main.transform.forward, transform.position - Camera.main.transform.position) < Camera.main.fov * 0.5f) {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Also sets CurrentTarget as a side effect. The scan uses a strict less-than, so for equal
  /// distances the earlier list entry is kept.
  /// </summary>
  public Transform FindClosestTarget() {
    Transform closest = Targets[0];

    if (Targets.Count == 1) {
      CurrentTarget = closest;
      return closest;
    } else if (Targets == null || Targets.Count == 0) {
      CurrentTarget = playerManager.transform;
      return closest;
    } else {
      foreach (Transform target in Targets) {
        if (Vector3.Distance(transform.position, target.position) < Vector3.Distance(transform.position, closest.position)) {
          closest = target;
        }
      }
    }

    CurrentTarget = closest;
    return closest;
  }
}
