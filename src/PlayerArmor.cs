using UnityEngine;

/// <summary>
/// The player's armor. While it is not depleted PlayerHealth sends all damage here; at zero it is
/// depleted and damage goes to health until Recharge brings it above zero again.
/// </summary>
public class PlayerArmor : MonoBehaviour
{
    #region Properties
    public bool Depleted { get { return depleted; } }
    #endregion


    #region Fields and Components
    public float CurArmor;
    public int MaxArmor = 100;
    /// <summary>
    /// Armor points regained per second.
    /// </summary>
    public float RechargeRate = 20f;
    /// <summary>
    /// Seconds without a hit before the armor recharges (PlayerHealth waits this long).
    /// </summary>
    public float RechargeDelay = 3f;

    public UISlider ArmorBar;
    public AudioClip ArmorDepletedSound;

    private bool depleted;
    #endregion


    #region MonoBehaviour Methods
    private void Awake()
    {
        CurArmor = MaxArmor;
        depleted = false;
    }

    private void Start()
    {
        // ArmorSlot sets ArmorBar after Awake has run.
        UpdateArmorBar();
    }
    #endregion


    #region Public Methods
    /// <summary>
    /// Negative amounts are damage, positive ones restore. The armor is kept between 0 and
    /// MaxArmor; reaching 0 depletes it and counts in LevelStats.ArmorDepletedCounter.
    /// </summary>
    public void AdjustCurrentArmor(int amount)
    {
        CurArmor = Mathf.Clamp(CurArmor + amount, 0, MaxArmor);

        if (CurArmor <= 0 && !depleted)
        {
            depleted = true;
            LevelStats.ArmorDepletedCounter++;
            PlayArmorDepleted();
        }

        UpdateArmorBar();
    }

    /// <summary>
    /// Called every frame while the armor is below MaxArmor and the player is not being hit.
    /// </summary>
    public void Recharge()
    {
        CurArmor = Mathf.Min(CurArmor + RechargeRate * Time.deltaTime, MaxArmor);

        if (CurArmor > 0) { depleted = false; }

        UpdateArmorBar();
    }

    public void PlayArmorDepleted()
    {
        if (audio && ArmorDepletedSound != null)
        {
            audio.clip = ArmorDepletedSound;
            audio.Play();
        }
    }
    #endregion


    private void UpdateArmorBar()
    {
        if (ArmorBar != null) { ArmorBar.sliderValue = CurArmor / MaxArmor; }
    }
}
