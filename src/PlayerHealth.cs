/*
 * Tracks the player's health, with armor taking damage first, and runs the death sequence. Each
 * frame Update fills the health bar and recharges armor unless the player was hit recently. Damage
 * sets the shared isHit flag, and a delayed ResetIsHit clears it, so recharge waits until
 * Armor.RechargeDelay seconds have passed with no new hit. When health reaches zero, Kill clears
 * targeting, swaps the player for a ragdoll watched by the death camera, and sets the game state
 * to GameOver. It then opens a revive menu if one is assigned, or otherwise calls EnterGameOver
 * after a delay.
 */
using System;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    #region Events
    public event EventHandler HitEvent;
    public event EventHandler onDeath;
    #endregion


    #region Properties
    /// <summary>
    /// Assigned in Awake, so this holds whichever PlayerHealth woke last.
    /// </summary>
    public static PlayerHealth Instance;
    public Vector3 HitPosition { get; set; }
    public Vector3 HitDirection { get; set; }
    public Vector3 KillerPosition { get; set; }
    public IEnemyWeapon AttackerWeapon { get; set; }
    public int LastHitAmount { get; set; }

    public bool SpawnPlaneRunning { get { return isSpawnPlaneRunning; } }

    /// <summary>
    /// While true, Update skips armor recharge.
    /// </summary>
    public bool IsHit
    {
        get { return isHit; }
        set { isHit = value; }
    }
    #endregion


    #region Fields and Components
    public TP_Controller controller;

    public int curHealth;
    public int maxHealth;

    public UISlider healthBar;
    public UISprite YouDied;

    public Transform Mesh;
    public Transform boneMeshParent;

    public RagdollController Ragdoll;

    public Camera MainCam;
    public Player_DeathCamera deathCamera;

    public PlayerArmor Armor;
    public PlayerManager ManagerScript;
    public HUD_RevivePlayer ReviveScript;

    public Material PlayerMaterial;

    /// <summary>
    /// Set by AdjustCurrentHealth on damage and cleared by ResetIsHit after Armor.RechargeDelay
    /// seconds.
    /// </summary>
    private bool isHit;
    private bool isSpawnPlaneRunning;

    private Color healthColor;
    private bool fadingHitColor;

    private Transform myTransform;
    private Transform deathCamTarget;

    private AudioListener MainCamAudio;
    private AudioListener DeathCamAudio;

    private Targeting targetingScript;
    #endregion


    #region MonoBehaviour Methods
    private void Awake()
    {
        Instance = this;

        MainCamAudio = gameObject.GetComponent<AudioListener>();
        targetingScript = GetComponent<Targeting>();

        if (Armor == null) { Armor = GetComponent<PlayerArmor>(); }
        if (ManagerScript == null) { ManagerScript = GetComponent<PlayerManager>(); }
        if (MainCam == null) { MainCam = Camera.main; }
    }

    private void Start()
    {
        YouDied.enabled = false;

        // Scales base health by rank, so rank 2 with maxHealth 100 gives 300. The player then
        // starts at full health.
        maxHealth *= 1 + ManagerScript.rank;
        curHealth = maxHealth;

        myTransform = transform;
        healthColor = new Color(0.1f, 1.0f, 0.0f, 0.5f);

        // The death camera's camera and audio listener stay off until SpawnRagdoll enables them.
        deathCamera.DisableCamera();
    }

    private void Update()
    {
        // Fill fraction, for example 75 of 300 gives 0.25.
        healthBar.sliderValue = (float)curHealth / (float)maxHealth;

        if (Armor.CurArmor < Armor.MaxArmor && !isHit)
        {
            Armor.Recharge();
        }

        // The IsInvoking check keeps a single pending reset. A new hit cancels it in
        // AdjustCurrentHealth, so it is rescheduled here on the next frame and the delay runs from
        // the latest hit.
        if (isHit && !IsInvoking("ResetIsHit")) { Invoke("ResetIsHit", Armor.RechargeDelay); }
    }
    #endregion


    #region Public Methods
    /// <summary>
    /// Negative amounts deal damage and positive amounts heal. Either kind goes to armor until
    /// Armor.Depleted, and only then to health. Example: with armor depleted, curHealth 10 and
    /// amount -25 gives -15, which is clamped to 0 and triggers Kill.
    /// </summary>
    public virtual void AdjustCurrentHealth(int amount)
    {
        Audio_TauntManager.Instance.PlayPlayerHit();

        if (Armor.Depleted)
        {
            curHealth += amount;
        }
        else
        {
            Armor.AdjustCurrentArmor(amount);
        }

        // Only damage marks a hit and raises HitEvent. Healing does neither.
        if (amount < 0)
        {
            isHit = true;
            OnHit();
            LastHitAmount = amount;

            if (IsInvoking("ResetIsHit")) { CancelInvoke("ResetIsHit"); }
        }

        // Keeps healing from raising health above maxHealth.
        if (curHealth > maxHealth) { curHealth = maxHealth; }
        // Kill runs once health reaches zero or drops below it.
        if (curHealth <= 0) { curHealth = 0; Kill(); }
    }

    /// <summary>
    /// The internal death path waits 5 seconds before game over.
    /// </summary>
    private void Kill() { Kill(5f); }
    /// <summary>
    /// Clears targeting before the ragdoll spawns so no enemy stays locked. The GameOver state
    /// stops PlayerManager from adding game time.
    /// </summary>
    public virtual void Kill(float gameOverDelay)
    {
        targetingScript.TargetEnemy = null;
        targetingScript.targetTransform = null;
        targetingScript.TargetEnemyList.Clear();
        SpawnRagdoll();

        PlayerManager.State = GameState.GameOver;
        YouDied.enabled = true;

        foreach (HUD_IngameAnchor anchor in HUD_IngameAnchor.anchorList)
        {
            anchor.DisableAnchor();
        }

        // When a revive script exists, EnterGameOver is not scheduled here. The IsInvoking check
        // stops a second Kill from queuing it twice.
        if (ReviveScript != null) { ReviveScript.ShowReviveMenu(); }
        else if (!IsInvoking("EnterGameOver")) { Invoke("EnterGameOver", gameOverDelay); }
    }

    /// <summary>
    /// Places the ragdoll at the player's pose and copies the bone transforms and the controller's
    /// velocity onto it. It then pushes the ragdoll along the player's up vector plus the direction
    /// from the killer to the hit point. Example: a killer at the origin and a hit at (0,0,5) add
    /// (0,0,1).
    /// </summary>
    public virtual void SpawnRagdoll()
    {
        if (Ragdoll != null)
        {
            Ragdoll.transform.position = transform.position;
            Ragdoll.transform.rotation = transform.rotation;
            Ragdoll.CopyTransformsRecursive(boneMeshParent, Ragdoll.modelMesh, controller.controller.velocity);
            Ragdoll.EnableRagdoll();
            Ragdoll.SetForceAtPos(myTransform.position, myTransform.up + (HitPosition - KillerPosition).normalized);
        }

        // Deactivates the player object and starts the death camera from the main camera's pose.
        gameObject.SetActive(false);
        deathCamera.EnableCamera(Camera.main.transform);
        // Falls back to the player's own transform when no ragdoll is assigned.
        deathCamera.target = Ragdoll != null ? Ragdoll.transform : myTransform;
    }
    #endregion


    /// <summary>
    /// Reloads the currently loaded level by its index.
    /// </summary>
    private void ResetLevel()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Raises onDeath, hides the "you died" sprite, then shows the game-over menu.
    /// </summary>
    public virtual void EnterGameOver()
    {
        OnDeath();
        YouDied.enabled = false;
        GameOver_Menu.Instance.ShowMenu();
    }

    private void ResetIsHit()
    {
        isHit = false;
    }

    #region Events Invakers
    /// <summary>
    /// The null checks skip the raise when no handler is subscribed.
    /// </summary>
    protected void OnHit() { if (HitEvent != null) HitEvent(); }
    protected void OnDeath() { if (onDeath != null) onDeath(); }
    #endregion
}
