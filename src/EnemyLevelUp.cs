/*
 * Picks an enemy's level from the player's rank at start and applies that level's health, critical
 * threshold, score, agent speed and weapon to EnemyHealth and the NavMeshAgent. Awake hides every
 * level's weapon and caches its IEnemyWeapon cast. Start chooses the level, and SetLevelAttribs
 * activates only the matching weapon.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelUp
{
	public int Level;
	public MonoBehaviour WeaponScript;
	public IEnemyWeapon Weapon;
	public int maxHealth;
	public int critTreshold;
	public float speed;
	public int score;
}

public class EnemyLevelUp : MonoBehaviour 
{
	public EnemyHealth healthScript;
	public NavMeshAgent agent;
	public LevelUp[] levelUps;

	LevelUp activeLevelUp;
	PlayerManager _playerManager;

	public int CurrentLevel { get; set; }

	void Awake()
	{
		if(!healthScript) { healthScript = gameObject.GetComponent<EnemyHealth>(); }
		if(!agent) { agent = gameObject.GetComponent<NavMeshAgent>(); }

		foreach(LevelUp l in levelUps)
		{
			l.WeaponScript.gameObject.SetActive(false);
			l.Weapon = l.WeaponScript as IEnemyWeapon;
		}

		_playerManager = EnemySpawnManager.Instance.playerManager;
	}

	void Start()
	{
		// Expects levelUps sorted by ascending Level and keeps the last one not above the rank:
		// levels 1, 2 and 5 with rank 3 select level 2.
		foreach(LevelUp l in levelUps)
		{
			if(l.Level > _playerManager.rank) { break; }
			
			activeLevelUp = l;
			CurrentLevel = l.Level;
		}
		
		SetLevelAttribs();
	}

	void SetLevelAttribs()
	{
		healthScript.MaxHealth = activeLevelUp.maxHealth;
		healthScript.CriticalHitTreshold = activeLevelUp.critTreshold;
		healthScript.PointsForKillingMe = activeLevelUp.score;
		agent.speed = activeLevelUp.speed;

		for(int i = 0; i < levelUps.Length; i++)
		{
			if(levelUps[i].Level == CurrentLevel) { SelectWeapon(i); }
		}
	}

	void SelectWeapon(int index)
	{
		if(activeLevelUp != null)
		{
			activeLevelUp.WeaponScript.gameObject.SetActive(false);
		}

		activeLevelUp = levelUps[index];
		activeLevelUp.WeaponScript.gameObject.SetActive(true);
		activeLevelUp.Weapon.SelectWeapon();
	}

}
