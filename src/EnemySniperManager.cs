/*
 * Manages a fixed set of snipers. All are hidden at start and spawned together three seconds
 * later, and a killed sniper is respawned ten seconds after OnSniperKilled. Each time the spawn
 * manager completes an event, every sniper missing from EnemyManager's list is added back; the
 * subscription is made in Start and removed in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class EnemySniperManager : MonoBehaviour 
{
	public static EnemySniperManager Instance;

	public EnemyController[] Snipers;

	public EnemySniperManager()
	{

	}

	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{
		foreach(EnemyController e in Snipers)
		{
			e.gameObject.SetActive(false);
		}

		StartCoroutine(SpawnSnipers(3f));
		EnemySpawnManager.Instance.onEventCompleted += CheckEnemyList;
	}

	void OnDestroy()
	{
		EnemySpawnManager.Instance.onEventCompleted -= CheckEnemyList;
	}

	public void OnSniperKilled(EnemyController_SwatSniper sniper)
	{
		StartCoroutine(SpawnSniper(10f, sniper));
	}

	IEnumerator SpawnSnipers(float delay)
	{
		yield return new WaitForSeconds(delay);

		foreach(EnemyController s in Snipers)
		{
			s.Spawn();
		}
	}

	IEnumerator SpawnSniper(float delay, EnemyController_SwatSniper sniper)
	{
		yield return new WaitForSeconds(delay);
		sniper.Spawn();
	}
	
	private void CheckEnemyList()
	{
		foreach(EnemyController e in Snipers)
		{
			if(!EnemyManager.Instance.EnemyList.Contains(e))
			{
				EnemyManager.Instance.EnemyList.Add(e);
			}
		}
	}
}
