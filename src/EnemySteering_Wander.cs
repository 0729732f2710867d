/*
 * Makes an agent roam around StartPoint. Wander picks a random point near it, snaps the point to
 * the NavMesh and sets it as the destination. It keeps that choice until the agent has arrived and
 * waited out a random delay.
 */
using System;
using UnityEngine;

public class EnemySteering_Wander : MonoBehaviour 
{
	public NavMeshAgent Agent;
	public Transform StartPoint;
	public float DelayTime = 5;
	public float DelayRandomModifier = 3;
	public float WanderRadius = 5f;

	Vector3 dest;
	
	float delayTimer;
	
	bool _destinationSet;

	void Awake () 
	{
		if(!Agent) { Agent = gameObject.GetComponent<NavMeshAgent>(); }
		if(!StartPoint) { StartPoint = transform; }
		
		delayTimer = -1;
	}

	void Start () 
	{

	}

	void OnEnable () 
	{
		Wander();
	}

	void Update()
	{
		if(Agent.remainingDistance <= Agent.stoppingDistance)
		{
			if (delayTimer < 0) {
				_destinationSet = false;
			}
			delayTimer -= Time.deltaTime;
		}

		// An unreachable or partly reachable destination calls Wander, which picks a new point
		// only once the flag has been cleared.
		switch (Agent.pathStatus) {
		case NavMeshPathStatus.PathInvalid: 
			Wander ();
			break;
		case NavMeshPathStatus.PathPartial: 
			Wander ();
			break;
		}
	}

	public void Wander()
	{
		if(!_destinationSet)
		{
			GetDest();
			
			Agent.SetDestination(dest);
			
			// Random.Range with floats includes both ends, so the wait runs from DelayTime to
			// DelayTime plus DelayRandomModifier seconds, 5 to 8 by default.
			delayTimer = DelayTime + UnityEngine.Random.Range(0, DelayRandomModifier);
			_destinationSet = true;
		}
	}
	
	void GetDest()
	{
		// The x and z offsets come from two separate insideUnitCircle samples, so the point lies
		// within a square of half-width WanderRadius around StartPoint.
		dest.Set(StartPoint.position.x + UnityEngine.Random.insideUnitCircle.x * WanderRadius, StartPoint.position.y, StartPoint.position.z + UnityEngine.Random.insideUnitCircle.y * WanderRadius);
		
		NavMeshHit hit;
		
		// If no NavMesh point lies within 3 units, the unsnapped point is kept.
		if (NavMesh.SamplePosition(dest, out hit, 3, NavMesh.AllAreas))
		{
			dest = hit.position;
		}
	}

	public void CancelNavigationRequest()
	{
		Agent.Stop();
		_destinationSet = false;
	}
}
