using UnityEngine;

/// <summary>
/// Base of the enemy controllers. Awake fills in the shared components and adds the enemy to
/// EnemyManager.EnemyList, the list that the player's weapons, Targeting and the kill zones search.
/// </summary>
public class EnemyController : MonoBehaviour, IEnemy
{
    /// <summary>
    /// Wander is the default: the sniper never sets State, and an enemy in Spawn is skipped by the
    /// kill zones and the revive.
    /// </summary>
    public enum EnemyState
    {
        Wander,
        Follow,
        Move,
        Attack,
        Hit,
        Spawn
    }

    #region Properties
    public EnemyState State { get; set; }
    public NavMeshAgent Agent { get; set; }
    public EnemyHealth HealthScript { get; set; }
    public GameObject GameObj { get; set; }
    public EnemyController ControllerScript { get { return this; } }
    public bool MeleeHit { get; set; }
    public bool CanRespawn { get; set; }
    public Transform CurrentTarget { get; set; }
    public IEnemyWeapon ActiveWeapon { get; set; }
    #endregion

    private bool registered;
    private bool weaponsSelected;


    #region MonoBehaviour Methods
    public virtual void Awake()
    {
        GameObj = gameObject;
        HealthScript = GetComponent<EnemyHealth>();
        Agent = GetComponent<NavMeshAgent>();

        registered = false;
        Register();
    }

    public virtual void Update()
    {
        // An enemy that woke before the EnemyManager is added on its first update instead.
        if (!registered) { Register(); }

        // No controller picks its gun: once every weapon under the enemy is awake, each is offered the
        // selection (a gun takes ActiveWeapon; the melee hand takes it by itself when the player is near).
        if (!weaponsSelected)
        {
            weaponsSelected = true;
            foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
            {
                IEnemyWeapon w = b as IEnemyWeapon;
                if (w != null) { w.SelectWeapon(); }
            }
        }
    }
    #endregion


    public virtual void Spawn()
    {
    }

    private void Register()
    {
        if (EnemyManager.Instance == null) { return; }

        EnemyManager.Instance.EnemyList.Add(this);
        registered = true;
    }
}
