/*
 * Moves the player's CharacterController each frame when TP_Controller calls UpdateMotor. The
 * player first turns toward the camera's yaw. The local input vector is then turned into a
 * world-space velocity, clamped to unit length, and scaled by a speed that depends on direction
 * and aim mode. Finally the carried vertical velocity is restored with gravity applied. MoveVector
 * is shared with TP_Controller: the controller writes local input, this class overwrites it with
 * the final velocity, and the controller reads its y next frame.
 */
using UnityEngine;

public class TP_Motor : MonoBehaviour
{
    #region Properties
    public Vector3 MoveVector { get; set; }
    public float VerticalVelocity;
    /// <summary>
    /// Added to every directional speed, including Stationary. Start sets it to 0.
    /// </summary>
    public float SpeedModifier { get; set; }
    #endregion


    #region Fields and Components
    public CameraTest CameraScript;
    public TP_Animator AnimationScript;
    public TP_Controller ControllerScript;

    public float ForwardSpeed = 10;
    public float BackwardSpeed = 5;
    public float StrafeSpeed = 7;
    public float AimForwardSpeed = 5;
    public float AimBackwardSpeed = 2;
    public float AimStrafeSpeed = 4;
    /// <summary>
    /// Units per second squared, subtracted from vertical velocity each frame.
    /// </summary>
    public float Gravity = 21;
    /// <summary>
    /// Gravity stops being applied once vertical velocity reaches this speed downward.
    /// </summary>
    public float TerminalVelocity = 20;

    private Transform myTransform;
    private Transform mainCamTransform;
    private bool isAiming;
    #endregion


    private void Awake()
    {
        if (!CameraScript) { CameraScript = Camera.main.GetComponent<CameraTest>(); }
        if (!AnimationScript) { AnimationScript = GetComponent<TP_Animator>(); }
        if (!ControllerScript) { ControllerScript = GetComponent<TP_Controller>(); }

        myTransform = transform;
        mainCamTransform = Camera.main.transform;
    }

    private void Start()
    {
        SpeedModifier = 0f;
    }

    public void UpdateMotor()
    {
        // Rotating first means TransformDirection uses this frame's facing.
        SnapAlignWithCamera();
        ProcessMotion();
    }


    private void ProcessMotion()
    {
        MoveVector = myTransform.TransformDirection(MoveVector);

        // Clamps diagonal input so it is not faster: (1,0,1) has magnitude 1.414 and becomes
        // length 1.
        if (MoveVector.magnitude > 1) { MoveVector = Vector3.Normalize(MoveVector); }

        MoveVector *= MoveSpeed();
        // Replaces y with the carried vertical velocity, so input never moves the player
        // vertically.
        MoveVector = new Vector3(MoveVector.x, VerticalVelocity, MoveVector.z);
        ApplyGravity();
        
        // Move expects a displacement, so velocity is multiplied by frame time.
        ControllerScript.controller.Move(MoveVector * Time.deltaTime);
    }

    private void SnapAlignWithCamera()
    {
        // Keeps pitch and roll and takes yaw from the camera script. A factor of deltaTime×10
        // covers about 17% of the gap per frame at 60 fps.
        Quaternion targetRotation = Quaternion.Euler(myTransform.eulerAngles.x, CameraScript.X, myTransform.eulerAngles.z);
        myTransform.rotation = Quaternion.Slerp(myTransform.rotation, targetRotation, Time.deltaTime * 10);
    }

    private void ApplyGravity()
    {
        // At 60 fps this subtracts 0.35 per frame, but only while the fall speed is still under
        // TerminalVelocity.
        if (MoveVector.y > -TerminalVelocity) { MoveVector = new Vector3(MoveVector.x, MoveVector.y - Gravity * Time.deltaTime, MoveVector.z); }

        // While grounded, the downward speed is held at 1, so the controller stays pressed to the
        // ground without building up fall speed.
        if (ControllerScript.controller.isGrounded && MoveVector.y < -1) { MoveVector = new Vector3(MoveVector.x, -1, MoveVector.z); }
    }

    /// <summary>
    /// Aim mode picks the slower speed set. Diagonals use the forward or backward speed rather than
    /// the strafe speed.
    /// </summary>
    private float MoveSpeed()
    {
        float moveSpeed = 0;

        switch (AnimationScript.MoveDirection)
        {
            case TP_Animator.Direction.Stationary:
                moveSpeed = 0;
                break;
            
            case TP_Animator.Direction.Forward:
                if (ControllerScript.AimMode) { moveSpeed = AimForwardSpeed; }
                else { moveSpeed = ForwardSpeed; }
                break;
            
            case TP_Animator.Direction.Backward:
                if (ControllerScript.AimMode) { moveSpeed = AimBackwardSpeed; }
                else { moveSpeed = BackwardSpeed; }
                break;
            
            case TP_Animator.Direction.Left:
                if (ControllerScript.AimMode) { moveSpeed = AimStrafeSpeed; }
                else { moveSpeed = StrafeSpeed; }
                break;
            
            case TP_Animator.Direction.Right:
                if (ControllerScript.AimMode) { moveSpeed = AimStrafeSpeed; }
                else { moveSpeed = StrafeSpeed; }
                break;
            
            case TP_Animator.Direction.LeftForward:
                if (ControllerScript.AimMode) { moveSpeed = AimForwardSpeed; }
                else { moveSpeed = ForwardSpeed; }
                break;
            
            case TP_Animator.Direction.RightForward:
                if (ControllerScript.AimMode) { moveSpeed = AimForwardSpeed; }
                else { moveSpeed = ForwardSpeed; }
                break;
            
            case TP_Animator.Direction.LeftBackward:
                if (ControllerScript.AimMode) { moveSpeed = AimBackwardSpeed; }
                else { moveSpeed = BackwardSpeed; }
                break;
            
            case TP_Animator.Direction.RightBackward:
                if (ControllerScript.AimMode) { moveSpeed = AimBackwardSpeed; }
                else { moveSpeed = BackwardSpeed; }
                break;
        }

        moveSpeed = moveSpeed + SpeedModifier;

        return moveSpeed;
    }
}
