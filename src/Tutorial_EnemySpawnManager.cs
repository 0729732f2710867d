/*
 * Runs the tutorial's enemy waves on top of EnemySpawnManager. After a three-second wait, and once
 * the game is in Play, it fixes the player's rank to fakePlayerRank and queues every event prefab
 * from spawnEvents whose rank range holds that rank, followed by one random boss event. It then
 * instantiates the first of them. Each SetNextEvent call instantiates the next queued prefab, with
 * the boss message for the last one. Once activeEventID has reached eventCount, it hides the HUD
 * and shows the tutorial's end popup three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial_EnemySpawnManager : EnemySpawnManager {

    public Tutorial_Manager tutorialManager;

    public int fakePlayerRank = 5;

    private Queue<GameObject> _eventPrefabs;
    private bool _bossEvent;
    private int activeEventID;

    public override void Awake()
    {
        // Registers this subclass as the shared spawn manager instance and starts the round count
        // at 0.
        EnemySpawnManager.Instance = this;
        Round = 0;
    }

    public override IEnumerator Start()
    {
        if (SpawnPoints == null || SpawnPoints.Length <= 0)
        {
            // Falls back to every EnemySpawner in the scene when none are assigned.
            SpawnPoints = FindObjectsOfType(typeof(EnemySpawner)) as EnemySpawner[];
        }

        //wait some seconds, to give players time to recognize the environment.
        yield return new WaitForSeconds(3);

        while (PlayerManager.State != GameState.Play)
            yield return null;

        playerManager.rank = fakePlayerRank;
        SetStartEvent();
    }

    private void SetStartEvent()
    {
        activeEventID = 0;

        PopulateRandomEvents(fakePlayerRank);
        this.activeEvent = InstantiateEvent();
        activeEvent.enabled = true;
    }

    public override void SetNextEvent()
    {
        OnEventCompleted();

        // If the queue is already empty, InstantiateEvent returns null and activeEvent becomes
        // null.
        if (activeEventID < this.eventCount)
        {
            this.activeEventID++;
            this.activeEvent = InstantiateEvent();
        }
        else
        {
            foreach (HUD_IngameAnchor anchor in HUD_IngameAnchor.anchorList)
            {
                anchor.DisableAnchor();
            }

            Invoke("LoadMainMenu", 3);
        }
    }

    public EnemySpawner RequestRespawn()
    {
        // Makes as many random picks as there are spawn points, and picks may repeat, so null
        // means no free point came up in those tries.
        for (int i = 0; i < SpawnPoints.Length; i++)
        {
            EnemySpawner sp = SpawnPoints[Random.Range(0, SpawnPoints.Length)];

            if (sp.Occupied == false)
            {
                sp.OnRequestSpawn();
                return sp;
            }
        }
        return null;
    }

    private EnemyEventSpawn InstantiateEvent()
    {
        if (this._eventPrefabs.Count <= 0)
            return null;

        GameObject prefab = this._eventPrefabs.Dequeue();
        GameObject eventObject = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
        eventObject.name = prefab.name + "_" + activeEventID;
        // The queue empties on the last dequeue, which is the boss event placed at the end, so the
        // boss message shows for it and the wave message for every event before it.
        if (this._eventPrefabs.Count == 0)
        {
            bossWaveMessage.ShowGUI();
            this._bossEvent = true;
        }
        else
        {
            waveMesssage.ShowGUI();
            this._bossEvent = false;
        }
        return eventObject.GetComponent<EnemyEventSpawn>();
    }

    private void PopulateRandomEvents(int playerRank)
    {
        this._eventPrefabs = new Queue<GameObject>();

        List<GameObject> _events = new List<GameObject>();
        List<GameObject> _bossEvents = new List<GameObject>();
        foreach (RankedSpawnEvent _se in this.spawnEvents)
        {
            // Rank bounds are inclusive, so rank 5 matches a range of 3..5.
            if (playerRank <= _se.maxRank && playerRank >= _se.minRank)
            {
                foreach (GameObject ev in _se.eventPrefabs)
                {
                    _events.Add(ev);
                }
                foreach (GameObject be in _se.bossEventPrefabs)
                {
                    _bossEvents.Add(be);
                }
            }
        }

        for (int i = 0; i < _events.Count; i++)
        {
            this._eventPrefabs.Enqueue(_events[i]); //queuing list of events
        }
        // One boss prefab goes last; the int form of Random.Range excludes the upper bound, so
        // every index of _bossEvents can be picked.
        this._eventPrefabs.Enqueue(_bossEvents[Random.Range(0, _bossEvents.Count)]); //queuing 1 random boss event

        _bossEvents.Clear();
        _events.Clear();
    }

    private void LoadMainMenu()
    {
        tutorialManager.ShowPopup();
    }
}
