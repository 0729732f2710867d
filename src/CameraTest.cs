using UnityEngine;

/// <summary>
/// The third-person camera on the main camera. A swipe on the right half of the screen turns its
/// yaw X; it keeps behind and above the player at that yaw and looks at the player, and TP_Motor
/// turns the player toward X.
/// </summary>
public class CameraTest : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// The camera's yaw in degrees.
    /// </summary>
    public float X { get { return x; } set { x = value; } }
    #endregion


    #region Fields and Components
    public TP_Controller ControllerScript;

    public float Distance = 4f;
    public float Height = 2f;
    /// <summary>
    /// The height above the player's feet that the camera looks at.
    /// </summary>
    public float TargetHeight = 1.5f;
    /// <summary>
    /// Degrees of yaw per pixel of swipe.
    /// </summary>
    public float XSpeed = 0.3f;

    private float x;
    private Transform myTransform;
    private Transform target;
    #endregion


    #region MonoBehaviour Methods
    private void Awake()
    {
        myTransform = transform;
    }

    private void Start()
    {
        // The player is looked up in Start, when every object of the level has woken up.
        if (!ControllerScript) { ControllerScript = GameObject.FindWithTag("Player").GetComponent<TP_Controller>(); }
        target = ControllerScript.transform;
        x = target.eulerAngles.y;
    }

    /// <summary>
    /// Runs after the player has moved in Update, so the camera follows this frame's position.
    /// </summary>
    private void LateUpdate()
    {
        if (target == null)
            return;

        if (PlayerManager.State == GameState.Play && SwipeLook.Instance != null)
        {
            x += SwipeLook.Instance.SwipeDirection.x * XSpeed;
        }

        myTransform.position = target.position + Quaternion.Euler(0, x, 0) * new Vector3(0, Height, -Distance);
        myTransform.LookAt(target.position + Vector3.up * TargetHeight);
    }
    #endregion
}
