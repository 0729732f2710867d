/*
 * Handles the player's health in the tutorial. Damage goes to armor until the armor is depleted
 * and then to health, and armor recharges only while no hit has landed within Armor.RechargeDelay
 * seconds. Starting health is maxHealth times 1 + rank. At 0 health it clears targeting, swaps the
 * player for a ragdoll watched by the death camera, switches to GameOver and hides the HUD. It
 * then shows the revive menu, or after a delay the tutorial end popup in place of the regular
 * game-over.
 */
using UnityEngine;

public class Tutorial_PlayerHealth : PlayerHealth {


    public Tutorial_Manager tutorialManager;

    private bool isHit = false;
    private bool isSpawnPlaneRunning;
    private Color healthColor;
    private bool fadingHitColor = false;
    private Transform myTransform;
    private Transform deathCamTarget;
    private AudioListener MainCamAudio;
    private AudioListener DeathCamAudio;
    private Targeting targetingScript;
    private void Awake()
    {
        // Takes over the shared PlayerHealth.Instance, so scripts that damage the player through
        // it reach this object.
        PlayerHealth.Instance = this;
        MainCamAudio = gameObject.GetComponent<AudioListener>();
        targetingScript = GetComponent<Targeting>();

        if (!Armor)
            Armor = GetComponent<PlayerArmor>();

        if (!ManagerScript)
            ManagerScript = GetComponent<PlayerManager>();

        if (!MainCam)
            MainCam = Camera.main;
    }

    private void Start()
    {
        YouDied.enabled = false;

        // Example: a base of 100 with rank 5 gives 600.
        maxHealth *= (1 + ManagerScript.rank);

        curHealth = maxHealth;

        myTransform = transform;

        healthColor = new Color(0.1f, 1, 0, 0.5f);

        deathCamera.DisableCamera();
    }

    private void Update()
    {
        healthBar.sliderValue = ((float)curHealth / (float)maxHealth);

        if (Armor.CurArmor < Armor.MaxArmor && !isHit)
        {
            Armor.Recharge();
        }

        // The reset is scheduled once per hit, and each new hit cancels it in AdjustCurrentHealth,
        // so the delay restarts from the latest hit.
        if (isHit && !IsInvoking("ResetIsHit"))
        {
            Invoke("ResetIsHit", Armor.RechargeDelay);
        }
    }

    public override void AdjustCurrentHealth(int amount)
    {
        // The hit taunt plays on every call, including heals with a positive amount.
        Audio_TauntManager.Instance.PlayPlayerHit();

        // While the armor holds, the whole amount is passed to the armor and health is left
        // unchanged.
        if (Armor.Depleted)
        {
            curHealth += amount;
        }
        else
        {
            Armor.AdjustCurrentArmor(amount);
        }

        if (amount < 0)
        {
            isHit = true;
            OnHit();
            LastHitAmount = amount;

            if (IsInvoking("ResetIsHit"))
                CancelInvoke("ResetIsHit");
        }

        // The clamp comes after the change, so a heal of 50 at 580 of 600 ends at 600.
        if (curHealth > maxHealth)
            curHealth = maxHealth;

        // Death comes once health reaches zero or drops below it.
        if (curHealth <= 0)
        {
            curHealth = 0;
            Kill();
        }
    }

    private void Kill()
    {
        Kill(5f);
    }

    /// <summary>
    /// gameOverDelay only matters when there is no ReviveScript; the private Kill() passes 5
    /// seconds.
    /// </summary>
    public override void Kill(float gameOverDelay)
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

        if (ReviveScript != null)
            ReviveScript.ShowReviveMenu();
        else
        {
            if (!IsInvoking("EnterGameOver"))
                Invoke("EnterGameOver", gameOverDelay);
        }

    }

    public override void SpawnRagdoll()
    {
        if (Ragdoll != null)
        {
            // The ragdoll is placed at the player, given the player's bones and controller
            // velocity, enabled, then pushed along the player's up direction plus the
            // killer-to-hit direction.
            Ragdoll.transform.position = transform.position;
            Ragdoll.transform.rotation = transform.rotation;

            Ragdoll.CopyTransformsRecursive(boneMeshParent, Ragdoll.modelMesh, controller.controller.velocity);

            Ragdoll.EnableRagdoll();
            //Add somem force to the ragdoll
            Ragdoll.SetForceAtPos(myTransform.position, myTransform.up + (HitPosition - KillerPosition).normalized);
        }

        // Deactivation comes after the ragdoll call has read the player's bones and velocity.
        gameObject.SetActive(false);

        deathCamera.EnableCamera(Camera.main.transform);
        // Without a ragdoll the camera looks at where the player fell.
        deathCamera.target = Ragdoll != null ? Ragdoll.transform : myTransform;

    }

    private void ResetLevel()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    public override void EnterGameOver()
    {
        // OnDeath runs here, after the delay, and not at the moment health reaches 0.
        OnDeath();
        YouDied.enabled = false;
        tutorialManager.ShowPopup();
    }

    private void ResetIsHit()
    {
        isHit = false;
    }
}
