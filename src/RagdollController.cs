using UnityEngine;

/// <summary>
/// Ragdoll controller - controls death animation of enemy.
/// </summary>
public class RagdollController : MonoBehaviour 
{
	/// <summary>
	/// The active instances.
	/// </summary>
	public static int ActiveInstances = 0;
	
	// Death sounds
	public AudioClip[] DieSoundClips;
	
	// Time before ragdoll will be deactivated
	public float killTimer;
	public float dissolveTimeFromEnd = 1.5f;

	public Transform modelMesh;
	public SkinnedMeshRenderer modelRenderer;
	
	public Vector2 forceMultiplier = new Vector2(10f, 20f);
	
	Vector3 _hitPos;
	Vector3 _hitDir;
	float _timer;
	bool _forceAdded;
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Prevent ragdoll from following character
		transform.parent = null;
	}
	
	/// <summary>
	/// Enables the ragdoll.
	/// </summary>
	public void EnableRagdoll()
	{
		// Check kill timer
		if( killTimer < dissolveTimeFromEnd) killTimer = dissolveTimeFromEnd;
		
		// Activate the gameObject
		gameObject.SetActive(true);
		
		// Increase active instances
		ActiveInstances++;
		
		// Play death sound clips
		if(audio)
		{
			// When an AudioSource exists, DieSoundClips must not be empty.
			audio.clip = DieSoundClips[Random.Range(0, DieSoundClips.Length)];
			audio.loop = false;
			audio.Play();
		}
		
		// Alpha is reset because a reused ragdoll may have faded to 0 on its last run.
		modelRenderer.material.SetFloat("_Alpha", 1f);
		
		// The impulse is applied on the next Update from the values given to SetForceAtPos, so
		// that call can come before or after this one in the same frame.
		_forceAdded = false;
		_timer = killTimer;
	}
	
	/// <summary>
	/// This method copies a full transform of meshes hidden in the enemy character.
	/// This creates much more true to life deaths.
	/// </summary>
	/// <param name='src'>
	/// Source.
	/// </param>
	/// <param name='dst'>
	/// Dst.
	/// </param>
	/// <param name='velocity'>
	/// Velocity.
	/// </param>
	public void CopyTransformsRecursive (Transform src, Transform dst, Vector3 velocity) 
	{
		Rigidbody rigidbody = dst.rigidbody;
		if (rigidbody != null) 
		{
			// The body is made kinematic while it is teleported, so the jump is not treated as
			// physics motion. It then gets back the given velocity and gravity.
			rigidbody.isKinematic = true;
		}
		
		dst.position = src.position;
		dst.rotation = src.rotation;
		
		if (rigidbody != null) 
		{
			rigidbody.isKinematic = false;
			rigidbody.velocity = velocity;
			rigidbody.useGravity = true;
		}
		
		// Bones are matched to source children by name. A child with no same-named source is left
		// where it was.
		foreach (Transform child in dst) 
		{
			Transform curSrc = src.Find(child.name);
			if (curSrc) 
			{
				CopyTransformsRecursive(curSrc, child, velocity);
			}
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
		if(!_forceAdded)
		{
			AddForceAtPos(_hitPos, _hitDir);
			_forceAdded = true;
		}

		// Alpha falls linearly over the final dissolveTimeFromEnd seconds. Example: with 1.5 and
		// 0.75 s left, alpha is 1 - (1 - 0.75 / 1.5) = 0.5.
		if(_timer <= dissolveTimeFromEnd) modelRenderer.material.SetFloat("_Alpha", Mathf.Lerp(1f, 0f, 1f - _timer / dissolveTimeFromEnd));
		if(_timer <= 0f) DisableRagdoll();
		_timer -= Time.deltaTime;
	}
	
	/// <summary>
	/// Disables the ragdoll.
	/// </summary>
	void DisableRagdoll()
	{
		ActiveInstances--;
		// The counter is clamped so it never goes below 0.
		if(ActiveInstances < 0) ActiveInstances = 0;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Adds the force at position.
	/// </summary>
	/// <param name='pos'>
	/// Position.
	/// </param>
	/// <param name='direction'>
	/// Direction.
	/// </param>
	void AddForceAtPos(Vector3 pos, Vector3 direction)
	{
		// Cast a ray from hit position
		Ray ray = new Ray(pos, direction);
		RaycastHit hit;
		
		// Raycast against colliders
		if(Physics.Raycast(ray, out hit, 2f))
		{
			// If we hit a rigidbody
			if(hit.rigidbody)
			{
				// Scaling by mass gives every body hit the same velocity change, along the hit
				// direction tilted upward.
				hit.rigidbody.AddForce((direction + Vector3.up) * hit.rigidbody.mass * Random.Range(forceMultiplier.x, forceMultiplier.y), ForceMode.Impulse);
			}
		}
		// We haven't hit anything, add explosion force to current position
		else
		{
			// If nothing lies within 2 units along the ray, bodies within 1 unit of the hit point
			// get an explosion of radius 5 instead.
			Collider[] colliders = Physics.OverlapSphere(pos, 1f);
			foreach(Collider c in colliders)
			{
				if(c.rigidbody)
				{
					c.rigidbody.AddExplosionForce(10f * c.rigidbody.mass * Random.Range(forceMultiplier.x, forceMultiplier.y), pos, 5f);
				}
			}
		}
	}
	
	public void SetForceAtPos(Vector3 pos, Vector3 direction)
	{
		_hitPos = pos;
		_hitDir = direction;
	}
}
