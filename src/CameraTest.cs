using UnityEngine;

/// <summary>
/// The third-person camera on the main camera. A swipe on the right half of the screen turns its
/// yaw X and pitch Y (SwipeLook inverts the swipe's y by the setting), scaled by the saved look
/// sensitivity; it keeps behind and above the player at that yaw and looks at the player, and
/// TP_Motor turns the player toward X.
/// </summary>
public class CameraTest : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// The camera's yaw in degrees.
    /// </summary>
    public float X { get { return x; } set { x = value; } }
    /// <summary>
    /// The camera's pitch in degrees, kept between MinY and MaxY.
    /// </summary>
    public float Y { get { return y; } }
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
    public float YSpeed = 0.2f;
    public float MinY = -20f;
    public float MaxY = 40f;
    /// <summary>
    /// The key SettingsMenu_Sensitivity saves under (its object's name); 5 is the default setting.
    /// </summary>
    public string SensitivityKey = "Sensitivity";

    private float x;
    private float y;
    private float sensitivity = 1f;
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
        sensitivity = PlayerPrefs.GetInt(SensitivityKey, 5) / 5f;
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
            x += SwipeLook.Instance.SwipeDirection.x * XSpeed * sensitivity;
            y = Mathf.Clamp(y - SwipeLook.Instance.SwipeDirection.y * YSpeed * sensitivity, MinY, MaxY);
        }

        myTransform.position = target.position + Quaternion.Euler(y, x, 0) * new Vector3(0, Height, -Distance);
        myTransform.LookAt(target.position + Vector3.up * TargetHeight);
    }
    #endregion
}
