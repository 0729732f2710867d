using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared list of enemies. Awake replaces it with an empty list.
/// </summary>
public class EnemyManager : MonoBehaviour 
{
	public static EnemyManager Instance;
	public List<IEnemy> EnemyList;
	
	void Awake ()
	{
		Instance = this;
		EnemyList = new List<IEnemy>();
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
