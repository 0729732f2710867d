/*
 * Decides each frame what the player's weapon points at and exposes it as TargetTransform and
 * TargetEnemy. Outside aim mode it picks the nearest visible enemy inside a cone in front of the
 * player. In aim mode it raycasts along the main camera's view instead. With a target, the weapon
 * turns smoothly toward it; with none, it looks at whatever the camera ray hits. The shared
 * RaycastHit field also feeds HitPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class Targeting : MonoBehaviour 
{
	#region PUBLIC VARIABLES
	
	public CameraTest CameraScript;
	public PlayerManager playerManager;
    public UISprite Crosshair;
	
	public float Sensitivity = 200;
	public float MinRotation = -20;
	public float MaxRotation = 20;
	private bool MouseEnabled;
	
	public Transform WeaponTransform;
	public Transform MuzzleTransform;	
	public LayerMask EnemyLayers;
	public LayerMask AimEnemyLayers;
	public LayerMask VisibilityLayers;

	private IEnemy targetEnemy;
	public IEnemy TargetEnemy 
	{
		get { return targetEnemy; }
		set { targetEnemy = value; }
	}

	public Transform targetTransform;
	public Transform TargetTransform
	{
		get { return targetTransform; }
        set { targetTransform = value; }	
	}
	private List<Transform> targetEnemyList;
	public List<Transform> TargetEnemyList
	{
		get { return targetEnemyList; }
        set { targetEnemyList = value; }	
	}
	
	/// <summary>
	/// Hits more than 10 units away are returned as they are; closer ones are flattened to this
	/// object's height, e.g. a hit at (3, 0.2, 4) with the player at y 1 gives (3, 1, 4). The value
	/// comes from whichever raycast last wrote hit.
	/// </summary>
	public Vector3 HitPosition
	{
		get 
		{
			if (hit.distance > 10)
				return hit.point;
			else
				return new Vector3(hit.point.x, myTransform.position.y, hit.point.z);
		}
	}
    
	private Ray ray;
	private RaycastHit hit;
	private Transform myTransform;
	
	private bool aimMode;
    public bool AimMode
    {
		get { return aimMode; }
        set { aimMode = value; }
    }	
	private float _autoAimSpeed = 5;
	
	#endregion

	
	void Awake() 
	{
		myTransform = transform;
		if (!CameraScript)
			CameraScript = Camera.main.GetComponent<CameraTest>();
		if (!playerManager)
			playerManager = GetComponent<PlayerManager>();

		// Only non-handheld devices get the cursor locked in Update.
		if (SystemInfo.deviceType == DeviceType.Handheld)
	        MouseEnabled = false;
        else
            MouseEnabled = true;
	}
	
	// Use this for initialization
	void Start () 
	{
		// The list is created here, before the first Update uses it.
		targetEnemyList = new List<Transform>();	
		targetTransform = null;
		targetEnemy = null;
	}
	
	void Update()
	{
		if (PlayerManager.State != GameState.Play)
			return;
		
		if (!WeaponTransform)
			return;
	
		aimMode = CameraScript.ControllerScript.AimMode;
		if (!aimMode)
        	CheckShootingCone();
		else
		{
			Crosshair.enabled = true;
			
			// Aim mode drops the cone targets every frame, so the target can only be an enemy on
			// the camera's line of sight within 100 units.
			targetEnemyList.Clear();
            targetTransform = null;
            targetEnemy = null;
			
			if (Physics.Raycast(new Ray(Camera.main.transform.position, Camera.main.transform.forward), out hit, 100, AimEnemyLayers)) 
			{
                WeaponTransform.LookAt(hit.point);
                targetTransform = hit.transform;
				SetTargetEnemy(targetTransform);
			}
		}
        
        if (MouseEnabled)
        {
            if (!Screen.lockCursor)
                Screen.lockCursor = true;
        }
   
        // When the camera is disabled, the ray keeps its value from the last frame.
        if (CameraScript != null && CameraScript.camera.enabled)
            ray = new Ray(CameraScript.camera.transform.position, CameraScript.camera.transform.forward);

        if (targetTransform != null && targetTransform.gameObject.activeInHierarchy)
        {
            // Slerp by 5 × deltaTime covers about 8% of the remaining angle per frame at 60 fps,
            // so the weapon eases toward the target instead of snapping.
            Quaternion Rotation = Quaternion.LookRotation(targetTransform.position - myTransform.position);
            WeaponTransform.rotation = Quaternion.Slerp(WeaponTransform.rotation, Rotation, _autoAimSpeed * Time.deltaTime);
			if (!aimMode)
            	Crosshair.enabled = false;
        }
        else
        {
            // This raycast has no layer mask or distance limit; points 10 units away or nearer are
            // not looked at, but the crosshair is still shown.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.distance > 10) 
                    WeaponTransform.LookAt(hit.point);
                Crosshair.enabled = true;
            }
        }
	}
	
	void CheckShootingCone()
	{
		// OverlapSphere tests collider bounds, so a collider whose transform lies beyond 30 units
		// can be returned; curDist starts at 50, the farthest distance that can become the target.
		Collider[] cols = Physics.OverlapSphere(myTransform.position, 30f, EnemyLayers);
		// Enemies that left the sphere or were destroyed drop off the list.
		targetEnemyList.RemoveAll(t => !System.Array.Exists(cols, c => c.transform == t));
		float curDist = 50f;
		
		if (cols != null && cols.Length > 0)
		{
			foreach (Collider col in cols)
			{
				// An enemy is listed when it lies within half the weapon's AimAngle of the
				// player's forward, e.g. within 30 degrees for an AimAngle of 60, and no
				// VisibilityLayers collider is on the line to it.
				if ((Vector3.Angle(myTransform.forward, col.transform.position - myTransform.position) < playerManager.ActiveWeapon.AimAngle * 0.5f) && !Physics.Linecast(myTransform.position, col.transform.position, VisibilityLayers)) 
				{
					if (!targetEnemyList.Contains(col.transform))
						targetEnemyList.Add(col.transform);
				} 
				else 
				{
					if (targetEnemyList.Contains(col.transform))
	                    targetEnemyList.Remove(col.transform);
				}
			}
			
			if (targetEnemyList != null && targetEnemyList.Count > 0)
			{
				// The nearest listed enemy becomes the target.
				foreach(Transform transf in targetEnemyList)
	            {
	                float enemyDist = Vector3.Distance(myTransform.position, transf.position);
	                // Only a strictly smaller distance wins, so among equally near enemies the
	                // first listed one stays; if no listed enemy is closer than 50, the previous
	                // target is kept.
	                if (enemyDist < curDist)
	                {
	                    curDist = enemyDist;
	                    targetTransform = transf;
						SetTargetEnemy(targetTransform);
	                }
	            }
			} 
			else 
			{
				targetTransform = null;
				targetEnemy = null;
			}
		} 
		else 
		{
			targetTransform = null;
			targetEnemy = null;
		}
	}
	
	/// <summary>
	/// Finds the IEnemy whose GameObj is the target's game object; the last match wins, and with no
	/// match targetEnemy keeps its earlier value.
	/// </summary>
	private void SetTargetEnemy(Transform target)
	{
		foreach (IEnemy		enemy in	EnemyManager.Instance.EnemyList)
	    {
			if (EnemyManager.Instance.EnemyList.Count <= 0)
				break;
			
	        if (enemy.GameObj == target.gameObject)
	        {
	            targetEnemy = enemy;
	        }
	    }
	}
}
