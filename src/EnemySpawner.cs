/*
 * Models a spawn door through which a spawner is reserved. OnRequestSpawn marks it occupied and
 * plays each door's open tween and the open sound; OnSpawn closes the doors and frees it again.
 * During game over, OnSpawn returns early, so the spawner stays occupied.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour 
{

	bool occupied;

	public bool Occupied
	{
		get {return occupied;}
		set {occupied = value;}
	}
	
	public Transform MoveTarget;
	public GameObject[] Doors;
	public AudioClip OpenSound;
	public AudioClip CloseSound;
	
	void Awake () 
	{
		if(!MoveTarget) { MoveTarget = transform.GetChild(0); }
	}
	
	void Start () 
	{
		occupied = false;
	}
	
	public void OnRequestSpawn()
	{
		occupied = true;

		foreach (GameObject d in Doors) {
			iTweenEvent.GetEvent(d, "open").Play();
		}

		if(audio)
		{
			audio.clip = OpenSound;
			audio.Play();
		}
	}

	public void OnSpawn()
	{
		if(PlayerManager.State == GameState.GameOver) { return; }

		foreach (GameObject d in Doors) {
			iTweenEvent.GetEvent (d, "close").Play ();
		}
		
		if(audio)
		{
			audio.clip = CloseSound;
			audio.Play();
		}
		occupied = false;
	}
}
