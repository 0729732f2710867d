/*
 * Drives the player mesh's legacy Animation for firing, aiming and weapon switching. Its inputs
 * are the weapon's IsShooting flag, the controller's AimMode and WeaponSelection.IsSwitching. Fire
 * and aim clips play on layer 10 and are mixed onto the right shoulder hierarchy. Going back to
 * idle drops a clip to layer 0 and cross-fades to "idle". Weapon must be assigned from outside
 * before Update does anything.
 */
using UnityEngine;

public class WeaponAnimator : MonoBehaviour 
{
	
	#region PUBLIC VARIABLES
	
	public Transform PlayerMeshTransform;
	public Transform PlayerRightShoulder;

	public string NormalFireAnimation;
	public string AimFireAnimation;
    /// <summary>
    /// Update passes this value to FireWeapon, so it selects which fire clip plays while shooting.
    /// </summary>
    public string CurrentFireAnimation
    {
        get { return currentFireAnimation; }
        set { currentFireAnimation = value; }
    }

	public IWeapon Weapon;
	
	public TP_Controller ControllerScript;
	public WeaponSelection weaponSelection;
	
	#endregion
	
	
	#region PRIVATE VARIABLES
	
	private string shootAnimationName;
	private string reloadAnimationName;
	private string currentFireAnimation;
	
	private bool _inSwitchWeapon = false;
	#endregion
	
	// Use this for initialization
	void Awake () 
	{
		if (!PlayerMeshTransform)
            PlayerMeshTransform = GameObject.FindWithTag("Player").GetComponent<TP_Animator>().MeshTransform;
		if (!PlayerRightShoulder)
			PlayerRightShoulder = GameObject.FindWithTag("Player").GetComponent<TP_Animator>().RightShoulder;
		
		if (!ControllerScript)
			ControllerScript = GameObject.FindWithTag("Player").GetComponent<TP_Controller>();
        if (!weaponSelection)
            weaponSelection = GameObject.FindWithTag("Player").GetComponent<WeaponSelection>();
		
		// shootAnimationName remembers the last fire clip started, so FireToIdle and the checks in
		// Update know which clip to stop.
		shootAnimationName = NormalFireAnimation;
		// Awake fills any missing references from the object tagged "Player" before this
		// subscription, which needs ControllerScript.
		ControllerScript.OnAimButtonEvent += AimMode;
	}
	
	void Start()
	{
		SetMixingTransforms();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Weapon == null)
			return;

        // FireWeapon runs every frame while shooting; it rewinds the clip only on the first frame,
        // because later frames find it already looping.
        if (Weapon.IsShooting)
            FireWeapon(currentFireAnimation);
        
        // _inSwitchWeapon makes the switch animation start once per switch instead of every frame;
        // it is cleared when the switch is over.
        if (weaponSelection.IsSwitching && !_inSwitchWeapon)
        {
            SwitchWeapon();
        }
        else if (!weaponSelection.IsSwitching)
            _inSwitchWeapon = false;
		
		if (!weaponSelection.IsSwitching)
		{
	        // Once switching is over, a switch clip that is still playing is dropped to layer 0
	        // and faded to idle.
	        if (PlayerMeshTransform.animation.IsPlaying("switchWeapon"))
	        {
	            PlayerMeshTransform.animation["switchWeapon"].layer = 0;
	            PlayerMeshTransform.animation.CrossFade("idle");
	        }
		}
        
        if (ControllerScript.AimMode)
        {
            if (!Weapon.IsShooting)
            {
                PlayerMeshTransform.animation[AimFireAnimation].wrapMode = WrapMode.ClampForever;
                PlayerMeshTransform.animation[AimFireAnimation].layer = 10;
					
                // Setting time to the clip's length with ClampForever holds the aim pose at its
                // last frame instead of replaying it.
                PlayerMeshTransform.animation[AimFireAnimation].time = PlayerMeshTransform.animation[AimFireAnimation].length;				

				PlayerMeshTransform.animation.CrossFade(AimFireAnimation);
            }
        }
		else		
        {
            if (!Weapon.IsShooting && PlayerMeshTransform.animation.IsPlaying(AimFireAnimation))
            {
                AimToIdle(AimFireAnimation);
            }

			// When shooting stops, the fire clip is clamped on its last frame and FireToIdle is
			// scheduled once, 0.5 s later; a new shot cancels it in FireWeapon.
			if (!Weapon.IsShooting && PlayerMeshTransform.animation.IsPlaying(shootAnimationName))
			{
				PlayerMeshTransform.animation[shootAnimationName].wrapMode = WrapMode.ClampForever;

	            if (!IsInvoking("FireToIdle"))
	                Invoke("FireToIdle", 0.5f);
			}
		} 
	}

	private void SetMixingTransforms()
	{
		// Mix in the animation on the shoulders
		PlayerMeshTransform.animation[NormalFireAnimation].AddMixingTransform(PlayerRightShoulder);
		PlayerMeshTransform.animation[AimFireAnimation].AddMixingTransform(PlayerRightShoulder);
	}
	
	public void FireWeapon(string animationName)
	{
		if (IsInvoking ("FireToIdle"))
			CancelInvoke("FireToIdle");
		
		shootAnimationName = animationName;
		
		if (PlayerMeshTransform.animation[animationName].wrapMode != WrapMode.Loop)
            PlayerMeshTransform.animation.Rewind(animationName);
		PlayerMeshTransform.animation[animationName].wrapMode = WrapMode.Loop;
		PlayerMeshTransform.animation[animationName].layer = 10;
		
        // This speed makes one loop last 2.5 × FireRate seconds whatever the clip length, e.g. a 1
        // s clip with FireRate 0.2 plays at speed 2 and loops every 0.5 s.
        PlayerMeshTransform.animation[animationName].speed = PlayerMeshTransform.animation[animationName].length * 0.4f / Weapon.FireRate;		

		PlayerMeshTransform.animation.CrossFade(animationName);
		
        if (PlayerMeshTransform.animation[animationName].time >= PlayerMeshTransform.animation[animationName].length)
            Weapon.IsShooting = false;
	}

    /// <summary>
    /// Handles the controller's aim event. Entering aim starts the aim clip on layer 10 unless it
    /// is already playing; leaving aim drops it to layer 0 and fades to idle.
    /// </summary>
    public void AimMode()
    {
        if (ControllerScript.AimMode)
        {
            if (!PlayerMeshTransform.animation.IsPlaying(AimFireAnimation))
            {
                PlayerMeshTransform.animation[AimFireAnimation].wrapMode = WrapMode.ClampForever;
				PlayerMeshTransform.animation[AimFireAnimation].layer = 10;
				
                PlayerMeshTransform.animation.CrossFade(AimFireAnimation);
            }
        }
        else
        {
			PlayerMeshTransform.animation[AimFireAnimation].layer = 0;
			
            PlayerMeshTransform.animation.CrossFade("idle");
        }
    }
	
	public void AimToIdle(string animName)
	{
		PlayerMeshTransform.animation[animName].layer = 0;
		PlayerMeshTransform.animation.CrossFade("idle");
	}
	
	public void FireToIdle()
	{
		PlayerMeshTransform.animation[shootAnimationName].layer = 0;
		PlayerMeshTransform.animation.CrossFade("idle");
	}
	
	/// <summary>
	/// Stops shooting and sends any playing fire or aim clip back to idle first, so the switch clip
	/// at 2.5× speed on layer 10 is not layered under them.
	/// </summary>
	public void SwitchWeapon()
	{
		Weapon.IsShooting = false;
		if (PlayerMeshTransform.animation.IsPlaying(shootAnimationName))
		{
			FireToIdle();
		}
		if (PlayerMeshTransform.animation.IsPlaying(AimFireAnimation))
		{
			AimToIdle(AimFireAnimation);
		}
		
        PlayerMeshTransform.animation["switchWeapon"].layer = 10;
        PlayerMeshTransform.animation["switchWeapon"].speed = 2.5f;
        PlayerMeshTransform.animation.CrossFade("switchWeapon");		
		_inSwitchWeapon = true;
	}
}
