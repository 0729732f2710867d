using UnityEngine;

/// <summary>
/// Enemy sensor vision - detects player in view
/// </summary>
public class Enemy_Sensor_Vision : MonoBehaviour 
{
	/// <summary>
	/// The target.
	/// </summary>
	public Transform Target;
	
	/// <summary>
	/// The angle of view
	/// </summary>
	public float Angle = 90f;
	
	/// <summary>
	/// The layers checked.
	/// </summary>
	public LayerMask LayersChecked;
	
	/// <summary>
	/// The update rate.
	/// </summary>
	public float UpdateRate = 0.5f;
	
	/// <summary>
	/// The always visible distance.
	/// </summary>
	public float AlwaysVisibleDistance = 8f;
	
	// Visibility state
	bool targetVisible;
	public bool TargetVisible
	{
		get
		{
			return targetVisible;
		}
		set
		{
			targetVisible = value;
		}
	}
	
	float timer;
	
	/// <summary>
	/// Awake this instance
	/// </summary>
	void Awake()
	{
		// An object tagged Player must exist when this Awake runs.
		if(!Target) Target = GameObject.FindWithTag("Player").transform;
	}
	
	/// <summary>
	/// Start this instance
	/// </summary>
	void Start () 
	{
		timer = 0f;
		targetVisible = false;
	}
	
	/// <summary>
	/// Update this instance
	/// </summary>
	void Update () 
	{
		// Check at given rate
		if(timer < 0f)
		{
			// The timer starts at 0 and must drop below it first, so the first check runs on the
			// second frame. TargetVisible then holds its value for UpdateRate seconds between
			// checks.
			targetVisible = CheckTargetVisible();
			timer = UpdateRate;
		}
		
		timer -= Time.deltaTime;
	}
	
	/// <summary>
	/// Checks if the target is visible.
	/// </summary>
	/// <returns>
	/// The target visible.
	/// </returns>
	bool CheckTargetVisible()
	{
		// Check direct line of sight within given angle
		if( !Physics.Linecast(transform.position, Target.position, LayersChecked) && Vector3.Angle(transform.forward, Target.position - transform.position) < Angle * 0.5f )
		{
			return true;
		}
		else if(Vector3.Distance(transform.position, Target.position) < AlwaysVisibleDistance)
		{
			return true;
		}
		
		return false;
	}
}
