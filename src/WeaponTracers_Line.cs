using UnityEngine;

/// <summary>
/// Weapon tracers_ line - script for weapon tracer lines if using LineRenderer
/// </summary>
public class WeaponTracers_Line : MonoBehaviour
{
	// Start and end color of the tracers
	public Color StartColor = Color.white;
	private Color endColor = Color.clear;
	private Color tracerColor;
	
	// Timer for fading
	private float fadeTimer;
	
	// Fade speed
	public float FadeSpeed = 0.5f;
	
	// LineRenderer component
	private LineRenderer lr;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		lr = GetComponent<LineRenderer>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		lr.enabled = false;
		tracerColor = StartColor;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if(lr.enabled)
		{
			// Colorize the material
			tracerColor = Color.Lerp(endColor, StartColor, fadeTimer);
			lr.SetColors(tracerColor, tracerColor);
			fadeTimer -= Time.deltaTime;
			
			if(fadeTimer < 0)
			{
				lr.enabled = false;
				tracerColor = StartColor;
				lr.SetColors(tracerColor, tracerColor);
			}
		}
	}
	
	/// <summary>
	/// Draws the tracer.
	/// </summary>
	/// <param name='startPoint'>
	/// Start point.
	/// </param>
	/// <param name='endPoint'>
	/// End point.
	/// </param>
	public void DrawTracer(Vector3 startPoint, Vector3 endPoint)
	{
		// Calling again while visible restarts the fade and moves the line.
		fadeTimer = FadeSpeed;
		lr.enabled = true;
		lr.SetPosition(0, startPoint);
		lr.SetPosition(1, endPoint);
	}
}
