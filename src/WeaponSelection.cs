/*
 * Changes the active weapon slot at start and from the mouse wheel on desktop. Selecting a slot
 * starts one coroutine per slot: the chosen slot is activated and notified after half of
 * SwitchTime, and every other slot is deactivated after the same delay. IsSwitching is raised when
 * a switch begins and lowered when an off coroutine ends.
 */
using UnityEngine;
using System.Collections;

public class WeaponSelection : MonoBehaviour 
{
	
	#region PUBLIC VARIABLES
	
	public WeaponSlot[] weaponSlots;
	public PlayerManager playerManager;
	
	public TP_Animator animatorScript;
    public bool IsSwitching { get; set; }	
	public float SwitchTime = 1;
	
	private bool MouseEnabled;	
	
	private int weaponSlotID;	
	public int WeaponSlotID
	{
		get { return weaponSlotID; }
        set { weaponSlotID = value; }	
	}	
	
	#endregion
	
	void Awake()
	{
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            MouseEnabled = true;
        }
        else
        {
            MouseEnabled = false;
        }

        if (!playerManager)
            playerManager = GetComponent<PlayerManager>();
        if (!animatorScript)
            animatorScript = GetComponent<TP_Animator>();
	}
	
	// Use this for initialization
	IEnumerator Start () 
	{
        // Waiting one frame lets each WeaponSlot's Start spawn its weapon as a child before
        // childCount is checked.
        yield return null;
		
		weaponSlotID = 0;
		if (weaponSlots[weaponSlotID].transform.childCount > 0)
			SelectWeapon(weaponSlotID);
	}

	void Update()
	{
		if (MouseEnabled)
        {
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                // The wheel wraps around, e.g. with 3 slots, scrolling down from slot 0 gives slot
                // 2. The id moves even onto an empty slot, but then no switch happens.
                weaponSlotID--;
                if (weaponSlotID < 0)
                    weaponSlotID = weaponSlots.Length - 1;
				if (weaponSlots[weaponSlotID].transform.childCount > 0)
					SelectWeapon(weaponSlotID);
            }

            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                weaponSlotID++;
                if (weaponSlotID > weaponSlots.Length - 1)
                    weaponSlotID = 0;
				if (weaponSlots[weaponSlotID].transform.childCount > 0)
					SelectWeapon(weaponSlotID);
            }
        }
	}
	
	public void SelectWeapon(int index)
	{		
		for (int i = 0; i < weaponSlots.Length; i++)
		{
			if (i == index)
			{
				StartCoroutine(SwitchOnAnimation(weaponSlots[i], SwitchTime * 0.5f));
			}
			else 
			{
				StartCoroutine(SwitchOffAnimation(weaponSlots[i], SwitchTime * 0.5f));
			}
		}
	}
	
	IEnumerator SwitchOnAnimation(WeaponSlot slot, float animationTime)
	{
        if (!IsSwitching)
            IsSwitching = true;

        yield return new WaitForSeconds(animationTime);

        HUD_WeaponIcon.Instance.SwitchOnWeapon();
        slot.gameObject.SetActive(true);
		slot.Weapon.OnSwitchWeapon();
	}
	
	IEnumerator SwitchOffAnimation(WeaponSlot slot, float animationTime)
	{
		// Each slot being turned off switches the HUD icon off at once, while the on coroutine
		// switches it back on only after the delay.
		HUD_WeaponIcon.Instance.SwitchOffWeapon();
        yield return new WaitForSeconds(animationTime);

        slot.gameObject.SetActive(false);
        if (IsSwitching)
            IsSwitching = false;		
	}
}
