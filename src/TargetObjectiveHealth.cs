/*
 * Models a defended objective. Each frame its health drains by DamagePerEnemy per second for every
 * enemy collider within Radius, and if Repairable it refills at HealRate per second while the
 * player is within Radius. Health is clamped to 0..MaxHealth and shown as the fill of HealthBar,
 * whose colour follows the health fraction. Reaching 0 raises the static onDestroyEvent once,
 * which the cutscene scripts listen to. The NavMeshAgent is switched on when the renderer becomes
 * visible and off when it becomes invisible.
 */
using UnityEngine;

public class TargetObjectiveHealth : MonoBehaviour
{
    public bool Repairable = false;
    public float MaxHealth = 1234.5f;
    public float DamagePerEnemy = 1.5f;
    public float HealRate = 20;
    public float Radius = 7;
    public LayerMask EnemyLayers;
    public UISprite HealthBar;
    public Renderer StatueRing;

    private UISprite healthBarSprite;
    private Color healthBarColor;
    private NavMeshAgent agent;

    private Collider[] enemiesInRange;
    private float curHealth;
    private Transform player;

    private bool eventCalled = false;
    public delegate void EventHandler();
    /// <summary>
    /// The setter writes the field directly, bypassing the clamping and colour update in
    /// AdjustCurrentHealth.
    /// </summary>
    public float CurHealth { get { return curHealth; } set { curHealth = value; } }
    public Color HealthBarColor { get { return healthBarColor; } set { healthBarColor = value; } }

    public static event EventHandler onDestroyEvent;

    private void Awake()
    {
        player = GameObject.FindWithTag("Player").transform;
        agent = GetComponent<NavMeshAgent>();
        healthBarSprite = HealthBar.GetComponentInChildren<UISprite>();
    }

    private void OnBecameVisible()
    {
        agent.enabled = true;
    }

    private void OnBecameInvisible()
    {
        agent.enabled = false;
    }

    private void Start()
    {
        curHealth = MaxHealth;
        healthBarColor = Color.green;
        healthBarSprite.color = healthBarColor;
    }

    private void Update()
    {
        if (PlayerManager.State != GameState.Play)
            return;

        enemiesInRange = Physics.OverlapSphere(transform.position, Radius, EnemyLayers);

        // Example: three enemies in range at 1.5 each over a 0.02 s frame remove 0.09 health.
        if (enemiesInRange.Length > 0)
            AdjustCurrentHealth(-DamagePerEnemy * enemiesInRange.Length * Time.deltaTime);

        if (Repairable)
        {
            if (Vector3.Distance(transform.position, player.position) < Radius)
                AdjustCurrentHealth((HealRate * Time.deltaTime));
        }

        if (curHealth <= 0 && !eventCalled)
        {
            OnDestroyEvent();
            // eventCalled is never cleared, so the event fires at most once per instance even if
            // healing lifts health above 0 again.
            eventCalled = true;
        }

        HealthBar.fillAmount = curHealth / MaxHealth;
    }

    public void AdjustCurrentHealth(float amount)
    {
        curHealth += amount;

        // The colour comes from the unclamped value: above 60% is green, below 30% is red,
        // otherwise yellow. The clamps below only fix the stored number.
        if (curHealth / MaxHealth > 0.6f)
            healthBarColor = Color.green;
        else if (curHealth / MaxHealth < 0.3f)
            healthBarColor = Color.red;
        else
            healthBarColor = Color.yellow;

        healthBarSprite.color = healthBarColor;

        if (curHealth < 0)
            curHealth = 0;

        if (curHealth > MaxHealth)
            curHealth = MaxHealth;
    }

    public void OnDestroyEvent()
    {
        if (onDestroyEvent != null)
            onDestroyEvent();
    }

}
