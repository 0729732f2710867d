/*
 * Drives enemy waves as a queue of event prefabs chosen by player rank. Start waits three seconds
 * and until the game state is Play, then fills the queue and instantiates the first event; each
 * SetNextEvent raises onEventCompleted and instantiates the next. The queue holds every regular
 * event for the rank in order, plus one random boss event last. Once the queue is empty, the next
 * request raises the player's rank and refills it. RequestRespawn hands out free spawners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnManager : MonoBehaviour 
{

	[Serializable]
	public class RankedSpawnEvent
	{
		public int minRank;
		public int maxRank;
		public GameObject[] eventPrefabs;
		public GameObject[] bossEventPrefabs;
	}

	public static EnemySpawnManager Instance;
	public PlayerManager playerManager;
	public EnemySpawner[] SpawnPoints;
	public RankedSpawnEvent[] spawnEvents;

	public delegate void EventHandler();

	public event EventHandler onEnemyLevelUp;
	public event EventHandler onEventCompleted;

	public EnemyEventSpawn activeEvent;
	public HUD_EnemyWaveMessage waveMesssage;
	public HUD_EnemyWaveMessage bossWaveMessage;

	Queue<GameObject> _eventPrefabs;

	public int eventCount = 5;
	bool _bossEvent;

	int activeEventID;

	public int Round { get; set; }

	public bool bossEvent
	{
		get {return _bossEvent;}
	}

	public virtual void Awake()
	{
		Instance = this;
		Round = 0;
	}

	// Use this for initialization
	public virtual IEnumerator Start () 
	{
		if(SpawnPoints == null || SpawnPoints.Length <= 0)
		{
			SpawnPoints = FindObjectsOfType(typeof(EnemySpawner)) as EnemySpawner[];
		}

		yield return new WaitForSeconds(3);

		while(PlayerManager.State != GameState.Play) { yield return null; }

		SetStartEvent();
	}

	void SetStartEvent()
	{
		activeEventID = 0;
		PopulateRandomEvents(playerManager.rank);
		activeEvent = InstantiateEvent();
		activeEvent.enabled = true;
	}

	public virtual void SetNextEvent()
	{
		// Listeners run before activeEventID advances and the next event is created.
		OnEventCompleted();

		activeEventID++;
		activeEvent = InstantiateEvent();
	}

	/// <summary>
	/// Requests the spawn.
	/// </summary>
	/// <returns>A free spawner, or <c>null</c> if none was found.</returns>
	public EnemySpawner RequestRespawn()
	{
		EnemySpawner e;

		for(int i = 0 ; i < SpawnPoints.Length; i++)
		{
			// Makes SpawnPoints.Length random picks with replacement, so it can return null even
			// while some spawner is free; the chosen spawner is marked occupied at once.
			e = SpawnPoints[UnityEngine.Random.Range(0, SpawnPoints.Length)];
			
			if(!e.Occupied)
			{
				//Say to the Spawner I want to spawn
				e.OnRequestSpawn();
				return e;
			}
		}
		
		return null;
	}
	
	private EnemyEventSpawn InstantiateEvent()
	{
		//Start a new round when a cycle is completed
		if(_eventPrefabs.Count <= 0)
		{
			activeEventID = 0;
			playerManager.rank++;
			PopulateRandomEvents(playerManager.rank);
		}

		GameObject prefab = _eventPrefabs.Dequeue();
		GameObject eventObject = Instantiate(prefab, transform.position, transform.rotation) as GameObject;

		eventObject.name = prefab.name + "_" + activeEventID.ToString();
		
		// The boss event is always last in the queue, so dequeuing it leaves the queue empty and
		// shows the boss message.
		if(_eventPrefabs.Count == 0)
		{
			bossWaveMessage.ShowGUI();
			_bossEvent = true;
		}
		else
		{
			waveMesssage.ShowGUI();
			_bossEvent = false;
		}
		
		return eventObject.GetComponent<EnemyEventSpawn>();
	}
	
	private void PopulateRandomEvents(int playerRank)
	{
		_eventPrefabs = new Queue<GameObject>();
		List<GameObject> eventPrefabsLocal = new List<GameObject>();
		List<GameObject> bossEventPrefabsLocal = new List<GameObject>();

		foreach (RankedSpawnEvent spawnEvent in spawnEvents) {
			// Rank bounds are inclusive and matching entries are merged: rank 2 takes prefabs from
			// both 1..3 and 2..5.
			if (playerRank <= spawnEvent.maxRank && playerRank >= spawnEvent.minRank) {
				foreach (GameObject o in spawnEvent.eventPrefabs)
					eventPrefabsLocal.Add (o);
				foreach (GameObject o in spawnEvent.bossEventPrefabs)
					bossEventPrefabsLocal.Add (o);
			}
		}

		for (int i = 0; i < eventPrefabsLocal.Count; i++) {
			_eventPrefabs.Enqueue (eventPrefabsLocal [i]);
		}
		
		// Random.Range with integers excludes the upper bound, so any boss prefab in the merged
		// list can be chosen.
		_eventPrefabs.Enqueue (bossEventPrefabsLocal [UnityEngine.Random.Range(0, bossEventPrefabsLocal.Count)]);
		bossEventPrefabsLocal.Clear();

		eventPrefabsLocal.Clear();
	}

	protected void OnEnemyLevelUp()
	{
		if (onEnemyLevelUp != null)
			onEnemyLevelUp();
	}

	protected void OnEventCompleted()
	{
		if (onEventCompleted != null)
			onEventCompleted();
	}

}
