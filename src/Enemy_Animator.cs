using UnityEngine;

/// <summary>
/// Enemy animator - this script controls the animation of the enemy
/// </summary>
public class Enemy_Animator : MonoBehaviour 
{
	// Animation names
	public string[] BulletHit;
	public string MeleeHit;
	
	// Enemies can use different sets of walking animations depending of their overall stats
	public bool CanWalk = false;
	
	// References
	public Transform MeshTransform;
	public Transform BottomSpine;
	private Rigidbody myRigidbody;	
	private Transform myTransform;
	private NavMeshAgent agent;
	private EnemyHealth healthScript;
	private EnemyController controllerScript;
	
	// Animation switcher
	private string currentHitAnim;
	
	// Animation switcher
	private bool hitAnimationRunning;
	
	// Firing animation layer
	private string activeShootAnimation;

	// Movement direction of the character
	public enum Direction 
	{ 
		Stationary = 0,
		Forward = 1, 
		Backward = 2, 
		Left = 3, 
		Right = 4, 
		LeftForward = 5, 
		RightForward = 6,
		LeftBackward = 7,
		RightBackward = 8
	}
	
	public Direction MoveDirection {get; set;}
	
	// Available movement states
	public enum MovementState 
	{ 
		Idle = 0, 
		WalkForward = 1, 
		WalkBackward = 2, 
		WalkLeft = 3, 
		WalkRight = 4, 
		WalkLeftForward = 5, 
		WalkRightForward = 6,
		WalkLeftBackward = 7,
		WalkRightBackward = 8
	}
	
	public MovementState State {get; set;}
	
	// Currently equipped weapon
	public IEnemyWeapon ActiveWeapon {get; set;}
	
	// Shooting status
	public bool IsShooting {get; set;}

	/// <summary>
	/// Awake this instance
	/// </summary>
	void Awake()
	{
		myRigidbody = rigidbody;
		myTransform = transform;
		// This needs MeshTransform to be assigned and to carry an Animation component by Awake.
		SetMixingTransforms();
		healthScript = GetComponent<EnemyHealth>();
		agent = GetComponent<NavMeshAgent>();
		if(!controllerScript) controllerScript = GetComponent<EnemyController>();
	}
	
	/// <summary>
	/// Start this instance
	/// </summary>
	void Start()
	{
		// BulletHit must hold at least one name, or this index and the random pick below throw.
		currentHitAnim = BulletHit[0];
	}
	
	/// <summary>
	/// Update this instance
	/// </summary>
	void Update()
	{
		// Celebration after player is dead
		if(PlayerManager.State == GameState.GameOver)
		{
			// During game over the cheer clip loops and the early return skips movement, hit and
			// fire handling for the rest of the frame.
			if(!MeshTransform.animation.IsPlaying("cheer1"))
			{
				MeshTransform.animation.Play("cheer1");
			}
			return;
		}
		
		// Determine movement direction by using NavMeshAgent components velocity relative to enemy character's transform rotation
		DetermineMoveDirection();
		
		// Determine current state by checking move direction
		DetermineCurrentState();
		
		// Control Basic Movements
		ProcessCurrentState();

		// Hit animation
		if(healthScript.IsCriticalHit)
		{
			if(!hitAnimationRunning)
			{
				// A reaction clip is picked once per hit and kept while IsCriticalHit stays true.
				// Random.Range with ints excludes the upper bound, so every entry of BulletHit can
				// be chosen.
				currentHitAnim = BulletHit[Random.Range(0, BulletHit.Length)];
				hitAnimationRunning = true;
			}
			if(controllerScript.MeleeHit)
			{
				MeshTransform.animation.CrossFade(MeleeHit);
				// The melee reaction sits on layer 9 and is masked to BottomSpine, so the legs can
				// run backward underneath it.
				MeshTransform.animation.CrossFade("runBackward");
				// Playback speed follows how fast the body moves compared with the agent's top
				// speed. Example: velocity 3, agent.speed 6 gives 3 / 6 * 2 = 1.0. agent.speed
				// must be nonzero.
				MeshTransform.animation["runBackward"].speed = rigidbody.velocity.magnitude / agent.speed * 2f;
				if(rigidbody.velocity.magnitude <= 0f) MeshTransform.animation.CrossFade("idle");
			}
			else
			{
				MeshTransform.animation.CrossFade(currentHitAnim);
			}
		}
		else
		{
			hitAnimationRunning = false;
			// Only the clip chosen for the last hit is stopped, which is the only reaction this
			// script plays from BulletHit.
			if(MeshTransform.animation.IsPlaying(currentHitAnim)) MeshTransform.animation.Stop(currentHitAnim);
			
			if(MeshTransform.animation.IsPlaying(MeleeHit)) MeshTransform.animation.Stop(MeleeHit);
		}

		// Shoot active weapon
		if(IsShooting)
		{			
			FireWeapon(ActiveWeapon.ShootAnimationName);
		}
		
		// The IsInvoking check schedules FireToIdle only once, instead of stacking a call every
		// frame after shooting stops. FireWeapon cancels it if firing resumes within 0.5 s.
		if(!IsShooting && MeshTransform.animation.IsPlaying(activeShootAnimation) && !IsInvoking("FireToIdle"))
		{
			Invoke("FireToIdle", 0.5f);
		}
	}

	/// <summary>
	/// Sets the mixing transforms.
	/// </summary>
	void SetMixingTransforms()
	{
		// Add any animation which needs it
		if( MeshTransform.animation["fire1hand"]) MeshTransform.animation["fire1hand"].AddMixingTransform(BottomSpine);
		if( MeshTransform.animation["melee1"]) MeshTransform.animation["melee1"].AddMixingTransform(BottomSpine);
		if( MeshTransform.animation["melee2"]) MeshTransform.animation["melee2"].AddMixingTransform(BottomSpine);
		if( MeshTransform.animation["fireSPAS"]) MeshTransform.animation["fireSPAS"].AddMixingTransform(BottomSpine);
		if( MeshTransform.animation["fireSweeper"]) MeshTransform.animation["fireSweeper"].AddMixingTransform(BottomSpine);
		if( MeshTransform.animation["fireRifle"]) MeshTransform.animation["fireRifle"].AddMixingTransform(BottomSpine);
		if( MeshTransform.animation["fireAA12M14"]) MeshTransform.animation["fireAA12M14"].AddMixingTransform(BottomSpine);
		if( MeshTransform.animation["reloadRifle"]) MeshTransform.animation["reloadRifle"].AddMixingTransform(BottomSpine);
		
		// Reaction animations
		foreach(string hitAnimation in BulletHit)
		{
			if( MeshTransform.animation[hitAnimation])
			{
				MeshTransform.animation[hitAnimation].AddMixingTransform(BottomSpine);
				// Layer 9 puts reactions above locomotion on layer 0 and below firing, which uses
				// layer 10.
				MeshTransform.animation[hitAnimation].layer = 9;
			}
		}
		if( MeshTransform.animation[MeleeHit])
		{
			MeshTransform.animation[MeleeHit].AddMixingTransform(BottomSpine);
			MeshTransform.animation[MeleeHit].layer = 9;
		}
	}
	
	/// <summary>
	/// Determine movement direction by using NavMeshAgent components velocity relative to enemy character's transform rotation
	/// </summary>
	public void DetermineMoveDirection()
	{
		// Direction check
		bool moveForward = false;
		bool moveBackward = false;
		bool moveLeft = false;
		bool moveRight = false;
		
		// LocalDirection vector to make calculations more readable
		Vector3 localDirection = myTransform.InverseTransformDirection(agent.velocity.normalized);
		
		// Check if velocity of the agent is more than one
		if(agent.velocity.magnitude > 1f)
		{
			if(localDirection.z > 0.1f) moveForward = true;
			if(localDirection.z < -0.1f) moveBackward = true;
			if(localDirection.x > 0.1f) moveRight = true;
			if(localDirection.x < -0.1f) moveLeft = true;
		}
		
		// Assign direction
		if(moveForward)
		{
			// A diagonal needs more sideways share than the 0.1 that set the flag. Example: local
			// direction (0.2, 0, 0.98) sets both forward and right, but 0.2 is not above 0.3, so
			// it stays Forward.
			if(moveLeft && localDirection.x < -0.3f)
			{
				MoveDirection = Direction.LeftForward;	
			}
			else if(moveRight && localDirection.x > 0.3f)
			{
				MoveDirection = Direction.RightForward;
			}
			else
			{
				MoveDirection = Direction.Forward;
			}
		}
		else if(moveBackward)
		{
			if(moveLeft && localDirection.x < -0.3f)
			{
				MoveDirection = Direction.LeftBackward;	
			}
			else if(moveRight && localDirection.x > 0.3f)
			{
				MoveDirection = Direction.RightBackward;
			}
			else
			{
				MoveDirection = Direction.Backward;
			}
		}
		else if(moveLeft)
		{
			MoveDirection = Direction.Left;
		}
		else if(moveRight)
		{
			MoveDirection = Direction.Right;
		}
		else
		{
			MoveDirection = Direction.Stationary;
		}
	}
	
	/// <summary>
	/// Determines state of enemy by using move-direction data
	/// </summary>
	void DetermineCurrentState()
	{
		// Determine state by using move direction
		switch(MoveDirection)
		{
			case Direction.Stationary:
			{
				State = MovementState.Idle;
				break;
			}
			case Direction.Forward:
			{
				State = MovementState.WalkForward;
				break;
			}
			case Direction.Backward:
			{
				State = MovementState.WalkBackward;
				break;
			}
			case Direction.Left:
			{
				State = MovementState.WalkLeft;
				break;
			}
			case Direction.Right:
			{
				State = MovementState.WalkRight;
				break;
			}
			case Direction.LeftForward:
			{
				State = MovementState.WalkLeftForward;
				break;
			}
			case Direction.RightForward:
			{
				State = MovementState.WalkRightForward;
				break;
			}
			case Direction.LeftBackward:
			{
				State = MovementState.WalkLeftBackward;
				break;
			}
			case Direction.RightBackward:
			{
				State = MovementState.WalkRightBackward;
				break;
			}
		}
	}
	
	/// <summary>
	/// Processes state of the character
	/// </summary>
	void ProcessCurrentState()
	{
		switch(State)
		{
			case MovementState.Idle:
			{
				Idle();
				break;
			}
			case MovementState.WalkForward:
			{
				WalkForward();
				break;
			}
			case MovementState.WalkBackward:
			{
				WalkBackward();
				break;
			}
			case MovementState.WalkLeft:
			{
				WalkLeft();
				break;
			}
			case MovementState.WalkRight:
			{
				WalkRight();
				break;
			}
			case MovementState.WalkLeftForward:
			{
				WalkLeftForward();
				break;
			}
			case MovementState.WalkRightForward:
			{
				WalkRightForward();
				break;
			}
			case MovementState.WalkLeftBackward:
			{
				// The right-forward clip played backwards carries the feet to the left and back.
				WalkRightForward();
				MeshTransform.animation["strafeRightForward"].speed = -MeshTransform.animation["strafeRightForward"].speed;
				break;
			}
			case MovementState.WalkRightBackward:
			{
				WalkLeftForward();
				MeshTransform.animation["strafeLeftForward"].speed = -MeshTransform.animation["strafeLeftForward"].speed;
				break;
			}
		}
	}
	
	/// <summary>
	/// State : Idle 
	/// Plays idle animation
	/// </summary>
	void Idle()
	{
		MeshTransform.animation.CrossFade("idle");
	}
	
	/// <summary>
	/// State: Forward walking state 
	/// Plays forward animations
	/// </summary>
	void WalkForward()
	{
		// The walk clip is used only when CanWalk is set and speed is below 4; otherwise the run
		// clip plays, scaled the same way.
		if(agent.velocity.magnitude < 4f && CanWalk)
		{
			MeshTransform.animation.CrossFade("walkForward");
			MeshTransform.animation["walkForward"].speed = agent.velocity.magnitude / agent.speed * 2f;
		}
		else
		{
			MeshTransform.animation.CrossFade("runForward");
			MeshTransform.animation["runForward"].speed = agent.velocity.magnitude / agent.speed * 2f;
		}
	}
	
	/// <summary>
	/// State: Backward walking state 
	/// Plays backward animations
	/// </summary>
	void WalkBackward()
	{
		if(agent.velocity.magnitude < 4f && CanWalk)
		{
			MeshTransform.animation.CrossFade("walkBackward");
			MeshTransform.animation["walkBackward"].speed = agent.velocity.magnitude / agent.speed * 2f;
		}
		else
		{
			MeshTransform.animation.CrossFade("runBackward");
			MeshTransform.animation["runBackward"].speed = agent.velocity.magnitude / agent.speed * 2f;
		}
	}

	/// <summary>
	/// State : Left state 
	/// Plays left strafe animations
	/// </summary>
	void WalkLeft()
	{
		MeshTransform.animation.CrossFade("strafeLeft");
		MeshTransform.animation["strafeLeft"].speed = agent.velocity.magnitude / agent.speed * 2f;
	}
	
	/// <summary>
	/// State: Right state 
	/// Plays right strafe animations
	/// </summary>
	void WalkRight()
	{
		MeshTransform.animation.CrossFade("strafeRight");
		MeshTransform.animation["strafeRight"].speed = agent.velocity.magnitude / agent.speed * 2f;
	}
	
	/// <summary>
	/// State: Forward-left state 
	/// Plays forward-left strafe animations
	/// </summary>
	void WalkLeftForward()
	{
		MeshTransform.animation.CrossFade("strafeLeftForward");
		MeshTransform.animation["strafeLeftForward"].speed = agent.velocity.magnitude / agent.speed * 2f;
	}
	
	/// <summary>
	/// State: Forward-right state 
	/// Plays forward-right strafe animations
	/// </summary>
	void WalkRightForward()
	{
		MeshTransform.animation.CrossFade("strafeRightForward");
		MeshTransform.animation["strafeRightForward"].speed = agent.velocity.magnitude / agent.speed * 2f;
	}
	
	/// <summary>
	/// Fires the weapon.
	/// </summary>
	/// <param name='animationName'>
	/// Animation name.
	/// </param>
	public void FireWeapon(string animationName)
	{
		if(IsInvoking("FireToIdle"))
		{
			CancelInvoke("FireToIdle");
		}
		
		activeShootAnimation = animationName;
		// Rewind happens only on the first call, before the wrap mode becomes Loop, so calling
		// this every frame does not restart the clip.
		if(MeshTransform.animation[animationName].wrapMode != WrapMode.Loop)
		{
			MeshTransform.animation.Rewind(animationName);
		}
		MeshTransform.animation[animationName].wrapMode = WrapMode.Loop;
		// Layer 10 puts firing above the hit reactions on layer 9.
		MeshTransform.animation[animationName].layer = 10;
		
		MeshTransform.animation.CrossFade(animationName);
		
		if(MeshTransform.animation[animationName].time >= MeshTransform.animation[animationName].length)
		{
			IsShooting = false;
		}
	}
	
	/// <summary>
	/// Fires to idle.
	/// </summary>
	void FireToIdle()
	{
		// Dropping the clip to layer 0 removes its override, so the idle crossfade can fade it
		// out.
		MeshTransform.animation[activeShootAnimation].layer = 0;
		MeshTransform.animation.CrossFade("idle");
	}
}
