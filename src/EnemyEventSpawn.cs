/*
 * Runs one enemy wave: after spawnDelay it creates one enemy per prefab, one per frame, and lets
 * each respawn. Kill reports count towards CompleteKills. Once the remaining kills fit within the
 * live enemies, respawning stops; reaching the count destroys the enemies one per frame, then
 * moves EnemySpawnManager on to its next event and removes this object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class EnemyEventSpawn : MonoBehaviour
{
	public float CompleteTime = 60.0f;
	public int CompleteKills = 20;
	public float spawnDelay = 3.0f;
	
	float timer;
	
	int currentKills;
	public bool Completed
	{
		get { return completed; }
		set { completed = value; }
	}
	bool completed;
	bool lastEnemies;
	
	public GameObject[] EnemyPrefabs;
	
	List<EnemyController> _enemyControllers;
	bool _enemiesSpawned;
	
	void Awake()
	{
	}
	
	public int CurrentKills
	{
		get { return currentKills; }
	}
	
	public List<EnemyController> enemyControllers
	{
		get { return _enemyControllers; }
	}
	
	void Start ()
	{
		timer = CompleteTime;
		StartEvent();
	}
	
	public void StartEvent()
	{
		currentKills = 0;
		completed = false;
		_enemiesSpawned = false;
		StartCoroutine( SpawnEnemies());
	}
	
	IEnumerator SpawnEnemies()
	{
		yield return new WaitForSeconds(spawnDelay);
		_enemyControllers = new List<EnemyController>();
		
		for ( int i = 0; i < EnemyPrefabs.Length; i++ )
		{
			var instance = Instantiate(EnemyPrefabs[i], transform.position, transform.rotation) as GameObject;
			// Appending the loop index keeps names distinct when a prefab appears more than once.
			instance.name = EnemyPrefabs[i].name + i;
			_enemyControllers.Add(instance.GetComponent<EnemyController>());
			yield return null;
		}
		
		foreach ( var enemy in _enemyControllers)
		{
			enemy.CanRespawn = true;
			// Enemies that hid themselves in Start are sent through Spawn, which now passes its
			// CanRespawn check.
			if ( !enemy.gameObject.activeSelf )
			{
				enemy.Spawn();
			}
		}
		
		_enemiesSpawned = true;
	}
	
	public void DestroyEvent()
	{
		Queue<GameObject> Enemies = new Queue<GameObject>();
		foreach ( var enemy in _enemyControllers )
		{
			Enemies.Enqueue(enemy.GameObj);
		}
		
		EnemyManager.Instance.EnemyList.Clear();
		StartCoroutine(DestroyEnemies(Enemies));
	}
	
	IEnumerator DestroyEnemies(Queue<GameObject> enemies)
	{
		yield return null;
		
		// Destroying one enemy per frame spreads the cost over several frames.
		while(enemies.Count > 0)
		{
			yield return null;
			Destroy(enemies.Dequeue());
		}
		
		yield return null;
		
		EnemySpawnManager.Instance.SetNextEvent();
		Destroy(gameObject);
		GC.Collect();
	}
	
	void OnCompleted()
	{
		completed = true;
		lastEnemies = false;
		DestroyEvent();
	}
	
	public void AddCurrentKills()
	{
		currentKills++;
		
		// Respawning stops once the enemies alive can supply the remaining kills. For example,
		// with 20 required kills and 5 enemies, the 15th kill leaves 5 ≤ 5, so those five finish
		// the event.
		if (CompleteKills - currentKills <= _enemyControllers.Count && !lastEnemies)
		{
			foreach ( EnemyController enemy in _enemyControllers )
			{
				enemy.CanRespawn = false;
			}
			
			lastEnemies = true;
		}
		
		if ( currentKills >= CompleteKills )
		{
			OnCompleted();
		}
	}
}
