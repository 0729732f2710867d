/*
 * Sends a NavMeshAgent to a fixed point, calling SetDestination only once per approach.
 * MoveToTarget sets the destination and a flag; every 0.3 seconds, Update checks whether the
 * remaining path is within stopping distance and clears the flag, so the next call sends the
 * destination again.
 */
using UnityEngine;

public class EnemySteering_MoveToPos : MonoBehaviour 
{
	public NavMeshAgent Agent;
	public Vector3 Target;

	float updateRate = 0.3f;

	float updateTimer;

	bool _destinationSet;
	
	void Awake () 
	{
		if(!Agent) { Agent = gameObject.GetComponent<NavMeshAgent>(); }
		// A zero Target counts as unset and takes the player's position at wake time.
		if(Target == Vector3.zero) { Target = GameObject.FindWithTag("Player").transform.position; }
	}
	
	void OnEnable () 
	{
	}

	void Update ()
	{
		if(updateTimer < 0)
		{
			if(Agent.remainingDistance <= Agent.stoppingDistance)
			{
				_destinationSet = false;
			}

			updateTimer = updateRate;
		}
		updateTimer -= Time.deltaTime;
	}
	
	public void MoveToTarget()
	{
		if(!_destinationSet)
		{
			Agent.SetDestination(Target);
			_destinationSet = true;
		}
	}

	public void CancelNavigationRequest()
	{
		_destinationSet = false;
		Agent.Stop();
	}
}
