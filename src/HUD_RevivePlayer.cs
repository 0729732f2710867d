/*
 * Offers a paid revive after death. Start reads saved money from the PlayerPrefs key "total_score"
 * and wires both buttons. It registers with PlayerHealth only if "revive_equiped" exists;
 * otherwise it disables this component. ShowReviveMenu hides the in-game anchors, prices the
 * revive and starts a countdown. Reviving charges and saves the money, restores the player, deals
 * with living enemies and shows the anchors again. Cancelling or letting the countdown run out
 * goes to PlayerHealth.EnterGameOver.
 */
using UnityEngine;
using System.Collections;

public class HUD_RevivePlayer : MonoBehaviour
{
    public HUD_IngameButton RevivePlayerButton;
    public HUD_IngameButton CancelReviveButton;
    public UILabel PriceText;
    public UILabel ReviveTimeCounter;
    public UISprite Background;
    public UISprite NotEnoughCash;
    public UILabel NatInafKesh;
    public float ReviveTime = 5f;
    public int RevivePrice = 200;
    /// <summary>
    /// Revives used so far; it sets the price and is exposed through ReviveCount.
    /// </summary>
    private int reviveCount = 0;
    private int _actualRevivePrice;
    /// <summary>
    /// Read once in Start and changed afterwards only by OnPlayerRevive.
    /// </summary>
    private int totalMoney;
    private WeaponSelection weaponSelection;

    public int ReviveCount
    {
        get
        {
            return reviveCount;
        }
    }

    void Awake()
    {
        // Looks up the WeaponSelection on the object tagged Player; OnPlayerRevive uses it to
        // select weapon 0.
        if (!weaponSelection)
        {
            weaponSelection = GameObject.FindWithTag("Player").GetComponent<WeaponSelection>();
        }
    }

    void Start()
    {
        reviveCount = 0;
        HideReviveMenu();
        RevivePlayerButton.onClick += OnPlayerRevive;
        CancelReviveButton.onClick += OnCancelRevive;

        if (PlayerPrefs.HasKey("total_score"))
        {
            totalMoney = PlayerPrefs.GetInt("total_score");
        }
        else
        {
            totalMoney = 0;
        }

        if (PlayerPrefs.HasKey("revive_equiped"))
        {
            // Without the key, the component is switched off and PlayerHealth gets no reference to
            // it from here.
            PlayerHealth.Instance.ReviveScript = this;
        }
        else
        {
            enabled = false;
        }
    }

    void OnDestroy()
    {
        RevivePlayerButton.onClick -= OnPlayerRevive;
        CancelReviveButton.onClick -= OnCancelRevive;
    }

    public void ShowReviveMenu()
    {
        foreach (HUD_IngameAnchor anchor in HUD_IngameAnchor.anchorList)
        {
            anchor.DisableAnchor();
        }

        PlayerHealth.Instance.YouDied.enabled = false;
        Background.enabled = true;
        // This toggles the button component, while SetActive below shows or hides its GameObject.
        CancelReviveButton.enabled = true;
        // The price grows with the square of revives used. With RevivePrice 200, the first revive
        // costs 0, the second 200 and the third 800.
        _actualRevivePrice = RevivePrice * reviveCount * reviveCount;
        PriceText.text = _actualRevivePrice.ToString();
        PriceText.enabled = true;
        ReviveTimeCounter.enabled = true;
        // The countdown starts whether or not the player can afford the revive.
        StartCoroutine(HideMenuAfterDelay());
        // Compared with the money cached at Start minus earlier revives; if too little, only
        // Cancel and the not-enough-cash message show.
        if (_actualRevivePrice <= totalMoney)
        {
            RevivePlayerButton.gameObject.SetActive(true);
            CancelReviveButton.gameObject.SetActive(true);
            NotEnoughCash.enabled = false;
            NatInafKesh.enabled = false;
        }
        else
        {
            RevivePlayerButton.gameObject.SetActive(false);
            CancelReviveButton.gameObject.SetActive(true);
            NotEnoughCash.enabled = true;
            NatInafKesh.enabled = true;
        }
    }

    public void HideReviveMenu()
    {
        Background.enabled = false;
        RevivePlayerButton.gameObject.SetActive(false);
        NotEnoughCash.enabled = false;
        NatInafKesh.enabled = false;
        CancelReviveButton.gameObject.SetActive(false);
        PriceText.enabled = false;
        ReviveTimeCounter.enabled = false;
    }

    private IEnumerator HideMenuAfterDelay()
    {
        float secondsLeft = ReviveTime;
        // The loop runs while secondsLeft is at least zero, so ReviveTime 5 shows 5, 4, 3, 2, 1, 0
        // and waits six seconds before game over. WaitForSeconds counts scaled time, so the
        // countdown only advances while timeScale is above zero.
        while (secondsLeft >= 0f)
        {
            // The cast truncates: with ReviveTime 4.5 the counter shows 4 down to 0.
            ReviveTimeCounter.text = ((int)(secondsLeft)).ToString();
            yield return new WaitForSeconds(1f);
            secondsLeft--;
        }
        HideReviveMenu();
        PlayerHealth.Instance.EnterGameOver();
        yield break;
    }

    void OnPlayerRevive()
    {
        // Stops the countdown so it cannot trigger game over after the revive.
        StopAllCoroutines();
        // Charges the price worked out when the menu was shown and saves it immediately.
        totalMoney -= _actualRevivePrice;
        PlayerPrefs.SetInt("total_score", totalMoney);
        PlayerPrefs.Save();
        // Counted after charging, so the next menu charges more.
        reviveCount++;
        HideReviveMenu();

        PlayerManager.State = GameState.Play;
        PlayerHealth.Instance.YouDied.enabled = false;
        if (PlayerHealth.Instance.Ragdoll != null)
        {
            PlayerHealth.Instance.Ragdoll.gameObject.SetActive(false);
            PlayerHealth.Instance.Ragdoll.enabled = false;
        }
        PlayerHealth.Instance.MainCam.enabled = true;
        PlayerHealth.Instance.deathCamera.DisableCamera();
        PlayerHealth.Instance.MainCam.GetComponent<AudioListener>().enabled = true;
        PlayerHealth.Instance.AdjustCurrentHealth(PlayerHealth.Instance.maxHealth);
        PlayerHealth.Instance.Armor.AdjustCurrentArmor(PlayerHealth.Instance.Armor.MaxArmor);
        PlayerHealth.Instance.Armor.Recharge();
        PlayerHealth.Instance.gameObject.SetActive(true);
        PlayerHealth.Instance.Armor.PlayArmorDepleted();
        weaponSelection.SelectWeapon(0);
        AmmoPickupController.Instance.SpawnRandomPack(PlayerHealth.Instance.transform.position);

        // Loops over a copy, so EnemyList can change while enemies are killed without breaking the
        // loop.
        foreach (IEnemy enemyscript in EnemyManager.Instance.EnemyList.ToArray())
        {
            // Only living enemies past their spawn state are affected: during a boss event they
            // are healed to full, and otherwise they are killed.
            if (enemyscript.HealthScript.CurHealth > 0 && enemyscript.ControllerScript.State != EnemyController.EnemyState.Spawn)
            {
                if (EnemySpawnManager.Instance.bossEvent)
                {
                    enemyscript.HealthScript.AdjustCurrentHealth(enemyscript.HealthScript.MaxHealth);
                }
                else
                {
                    enemyscript.HealthScript.Kill();
                }
            }
        }

        // Shows again the anchors hidden in ShowReviveMenu.
        foreach (HUD_IngameAnchor anchor in HUD_IngameAnchor.anchorList)
        {
            anchor.EnableAnchor();
        }
    }

    void OnCancelRevive()
    {
        StopAllCoroutines();
        HideReviveMenu();
        PlayerHealth.Instance.EnterGameOver();
    }
}
