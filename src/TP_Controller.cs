/*
 * Reads movement input each frame into TP_Motor.MoveVector. On desktop this comes from the
 * keyboard axes with a dead zone and a right-click aim toggle. Elsewhere it comes from the
 * on-screen joystick. It also adds to LevelStats.DistanceTravelled and lets TP_Animator classify
 * the direction. The motor runs only after that, because its speed depends on the direction.
 */
using UnityEngine;

public class TP_Controller : MonoBehaviour
{
    #region Events
    public event aimButtonDelegate OnAimButtonEvent;
    #endregion


    #region Fields and Components
    public TP_Animator animationScript;
    public TP_Motor motorScript;
    public PlayerManager playerManager;

    public bool AimMode;
    public float deadZone = 0.1f;

    public Joystick moveJoystick;

    public CharacterController controller;

    public delegate void aimButtonDelegate();

    private bool debug_mouseEnabled;
    #endregion


    #region Monobehaviour Methods
    private void Awake()
    {
        if (!controller) { controller = GetComponent<CharacterController>(); }
        if (!animationScript) { animationScript = GetComponent<TP_Animator>(); }
        if (!motorScript) { motorScript = GetComponent<TP_Motor>(); }
        if (!playerManager) { playerManager = GetComponent<PlayerManager>(); }

        GetComponent<NavMeshAgent>().updatePosition = false; //Disabling NavMeshAgent from updating position.

        // Registers itself with PlayerManager. TP_Animator reads AimMode through that reference.
        playerManager.Controller = this;

        // Only desktop devices use keyboard and mouse input.
        if (SystemInfo.deviceType == DeviceType.Desktop) { debug_mouseEnabled = true; }
        else { debug_mouseEnabled = false; }
    }

    private void Update()
    {
        // Skips the frame when there is no main camera.
        if (Camera.main == null) { return; }

        GetLocomotionInput();
        motorScript.UpdateMotor();
    }
    #endregion


    private void GetLocomotionInput()
    {
        // Carries over last frame's vertical velocity, which ProcessMotion left in MoveVector.y,
        // before the vector is cleared for new input.
        motorScript.VerticalVelocity = motorScript.MoveVector.y;
        motorScript.MoveVector = Vector3.zero;

        if (!debug_mouseEnabled)
        {
            motorScript.MoveVector += new Vector3(moveJoystick.GetAxis().x, 0, moveJoystick.GetAxis().y);
        }
        else
        {
            // Axis values within ±deadZone are ignored, so 0.05 counts as no input when deadZone
            // is 0.1.
            if (Input.GetAxis("Vertical") > deadZone || Input.GetAxis("Vertical") < -deadZone)
            {
                motorScript.MoveVector += new Vector3(0, 0, Input.GetAxis("Vertical"));
            }
            if (Input.GetAxis("Horizontal") > deadZone || Input.GetAxis("Horizontal") < -deadZone)
            {
                motorScript.MoveVector += new Vector3(Input.GetAxis("Horizontal"), 0, 0);
            }
        }

        if (debug_mouseEnabled && Input.GetMouseButtonDown(1))
        {
            AimMode = !AimMode;
            OnAimButton();
        }


        // Scaled by the frame time, so the distance follows the real travel at any frame rate.
        LevelStats.DistanceTravelled += (controller.velocity.magnitude * Time.deltaTime * 0.5f);
        // Classifies the local-space input here, before UpdateMotor converts it to world space.
        animationScript.DetermineMoveDirection();
    }

    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    public void OnAimButton() { if (OnAimButtonEvent != null) OnAimButtonEvent(); }
}
