/*
 * Sends a NavMeshAgent toward a Transform, which defaults to the player. Every 0.3 seconds, the
 * arrival check measures straight-line distance to the target's current position. MoveToTarget
 * therefore refreshes the destination only after the agent has come within stopping distance of
 * the target.
 */
using UnityEngine;

public class EnemySteering_MoveToTarget : MonoBehaviour 
{
	public NavMeshAgent Agent;
	public Transform Target;
	public EnemyHealth HealthScript;

	float updateRate = 0.3f;
	
	float updateTimer;
	
	bool _destinationSet;

	void Awake () 
	{
		if(!Agent) { Agent = gameObject.GetComponent<NavMeshAgent>(); }
		if(!HealthScript) { HealthScript = gameObject.GetComponent<EnemyHealth>(); }
		if(!Target) { Target = GameObject.FindWithTag("Player").transform; }
	}

	void OnEnable () 
	{
	}

	void Update ()
	{
		if(updateTimer < 0)
		{
			if(Vector3.Distance(transform.position, Target.position) <= Agent.stoppingDistance)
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
			Agent.SetDestination(Target.position);
			_destinationSet = true;
		}
	}

	public void CancelNavigationRequest()
	{
		_destinationSet = false;
		Agent.Stop();
	}
}
