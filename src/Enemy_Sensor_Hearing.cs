using UnityEngine;
using System.Collections;

/// <summary>
/// Enemy sensor hearing - detects player actions to hunt him down
/// </summary>
public class Enemy_Sensor_Hearing : MonoBehaviour 
{
	// Layers to detect
	public LayerMask EnemyLayers;
	public float Range = 40f;
	
	// Listening states
	bool targetHeard;
	public bool TargetHeard
	{
		get
		{
			return targetHeard;
		}
		set
		{
			targetHeard = value;
		}
	}
	
	// Hostile target position
	public Vector3 TargetPos {get; set;}

	/// <summary>
	/// Start this instance
	/// </summary>
	void Start () 
	{
		targetHeard = false;
	}
	
	/// <summary>
	/// Notifies enemies if other hears the player. 
	/// Detects enemies and sends a message to them with player position.
	/// </summary>
	/// <param name='targetPosition'>
	/// Target position.
	/// </param>
	public void NotifyEnemies(Vector3 targetPosition)
	{
		// targetHeard becomes true even when nobody is in range. Later calls broadcast nothing
		// until TargetHeard is reset from outside.
		if(!targetHeard)
		{
			Collider[] enemies = Physics.OverlapSphere(transform.position, Range, EnemyLayers);
			if(enemies != null && enemies.Length > 0)
			{
				StartCoroutine(SendMessages(enemies, targetPosition));		
			}
			
			// Set the heard state
			targetHeard = true;
		}
	}
	
	/// <summary>
	/// Sends the target position.
	/// </summary>
	/// <param name='pos'>
	/// Position.
	/// </param>
	void SendTargetPos(Vector3 pos)
	{
		// Receivers are marked as having heard, so their own NotifyEnemies does not broadcast
		// again. This stops notifications from chaining.
		targetHeard = true;
		TargetPos = pos;
	}
	
	/// <summary>
	/// Sends the messages.
	/// </summary>
	/// <returns>
	/// The messages.
	/// </returns>
	/// <param name='enemies'>
	/// Enemies.
	/// </param>
	/// <param name='targetPosition'>
	/// Target position.
	/// </param>
	IEnumerator SendMessages(Collider[] enemies, Vector3 targetPosition)
	{
		foreach(Collider e in enemies)
		{
			e.SendMessage("SendTargetPos", targetPosition, SendMessageOptions.DontRequireReceiver);
			// Notifications are staggered by 0.3 s. With 5 colliders, the last one is told 1.2 s
			// after the first. Deactivating this object stops the coroutine partway through.
			yield return new WaitForSeconds(0.3f);
		}
	}
}
