/*
 * Applies a weapon's first UpgradeLevel upgrades and chooses its HUD icons. Init first runs
 * SetWeaponIcons, then spawns each unlocked upgrade prefab as a child, binds it to this weapon
 * with GetWeapon and lets SetValues change the weapon's stats. One frame later a coroutine
 * destroys the attachments of locked entries. HudInfo is filled in Awake, which must come before
 * Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WeaponUpgrade
{
	public GameObject UpgradeObject;
	public UISprite WeaponIcon;
	
	public IWeaponUpgrade Upgrade;
	public GameObject AttachmentObject;
}

public class WeaponUpgradeController : MonoBehaviour
{
	public WeaponUpgrade[] Upgrades;
	
	public WeaponHUDInfo HudInfo;
	
	public int UpgradeLevel;
	
	public string weaponName;
	
	public GameObject _guiRoot;
	private bool attachmentsEnabled;
	
	public GameObject guiRoot{set{_guiRoot = value;}}
	
	void Awake()
	{
		HudInfo = GetComponent<WeaponHUDInfo>();
	}

	public void Init()
	{
		SetWeaponIcons();
		
		attachmentsEnabled = false;
		// Entries 0 through UpgradeLevel-1 are applied in order, and UpgradeLevel 0 applies none.
		// UpgradeLevel must not exceed Upgrades.Length.
		for(int i = 1; i <= UpgradeLevel; i++)
		{
			GameObject upgradeInstance = Instantiate(Upgrades[i-1].UpgradeObject) as GameObject;
			// The first MonoBehaviour found on the prefab root is taken as the upgrade, so the
			// IWeaponUpgrade script has to be that component.
			Upgrades[i-1].Upgrade = upgradeInstance.GetComponent<MonoBehaviour>() as IWeaponUpgrade;
			
			upgradeInstance.transform.position = transform.position;
			upgradeInstance.transform.parent = transform;
			
			Upgrades[i-1].Upgrade.GetWeapon(gameObject);
			Upgrades[i-1].Upgrade.SetValues();
		}
		
		StartCoroutine(DestroyAttachments());
	}
	
	private IEnumerator DestroyAttachments()
	{
		yield return null;
		
		if(!attachmentsEnabled)
		{
			for(int i = 0; i < Upgrades.Length; i++)
			{
				// For example, with three upgrades and UpgradeLevel 1, the attachments of entries
				// 1 and 2 are destroyed.
				if(i > UpgradeLevel-1)
				{
					Destroy(Upgrades[i].AttachmentObject);
				}
			}
			attachmentsEnabled = true;
		}
	}
	
	public void SetWeaponIcons()
	{
		List<UISprite> tSpriteList = new List<UISprite>();
		foreach(UISprite weaponSprite in HUD_WeaponIcon.Instance.weaponIcons)
		{
			if(weaponSprite.spriteName.Contains(weaponName))
			{
				tSpriteList.Add(weaponSprite);
			}
		}
		HudInfo.weaponIcons = new UISprite[tSpriteList.Count];
		
		if(tSpriteList.Count == 1)
		{
			HudInfo.weaponIcons[0] = tSpriteList[0];
			for(int i = 0; i < Upgrades.Length; i++)
			{
				Upgrades[i].WeaponIcon = tSpriteList[0];
			}
			HudInfo.activeIcon = HudInfo.weaponIcons[0];
		}
		else
		{
			for(int i = 0; i < tSpriteList.Count; i++)
			{
				UISprite tSprite = tSpriteList.Find(x => x.spriteName == "HUD_" + weaponName + "_" + i);
				if(tSprite != null)
				{
					HudInfo.weaponIcons[i] = tSprite;
					// Sprite HUD_<name>_i fills HUD slot i. It also becomes upgrade i-1's icon,
					// but only when there is exactly one more sprite than upgrades, such as four
					// sprites for three upgrades.
					if(i > 0 && tSpriteList.Count == Upgrades.Length + 1)
					{
						Upgrades[i-1].WeaponIcon = tSprite;
					}
				}
			}
			HudInfo.activeIcon = HudInfo.weaponIcons[UpgradeLevel];
		}
	}
}
