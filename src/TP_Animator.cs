/*
 * Drives the character's animation from movement. TP_Controller calls DetermineMoveDirection each
 * frame, which sorts the motor's input vector into one of nine directions. TP_Motor also reads
 * that direction to pick a speed. Update maps the direction to an animation state, but only while
 * the character is grounded, then crossfades the matching clip and scales its playback speed by
 * the controller's actual velocity. A coroutine cycles through idle variants while standing still.
 * LateUpdate points the head at a locked enemy or at the targeting hit point.
 */
using System.Collections;
using UnityEngine;

public class TP_Animator : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// Written by DetermineMoveDirection, and read here and by TP_Motor.MoveSpeed.
    /// </summary>
    public Direction MoveDirection { get; set; }
    /// <summary>
    /// Changes only while grounded, so in the air the last state keeps playing.
    /// </summary>
    public AnimationState State { get; set; }
    #endregion


    #region Fields and Components
    public TP_Motor motorScript;
    public TP_Controller controllerScript;
    public PlayerManager playerManager;
    public Targeting targetingScript;

    public enum AnimationState
    {
        Idle,
        WalkForward,
        WalkBackward,
        WalkLeft,
        WalkRight,
        WalkLeftForward,
        WalkRightForward,
        WalkLeftBackward,
        WalkRightBackward,
    }
    public enum Direction { Stationary, Forward, Backward, Left, Right, LeftForward, RightForward, LeftBackward, RightBackward }

    private enum IdleStates { idle1, idle2, idle3 }
    /// <summary>
    /// Changed only by the SetIdleState coroutine and read by Idle.
    /// </summary>
    private IdleStates idleState = IdleStates.idle1;
    /// <summary>
    /// Guards against starting more than one SetIdleState coroutine.
    /// </summary>
    private bool setIdleRunning;
    private HeadLookController headLookController;

    public Transform MeshTransform;

    public Transform LeftShoulder;
    public Transform RightShoulder;
    #endregion


    #region MonoBehaviour Methods
    private void Awake()
    {
        if (motorScript == null) { motorScript = GetComponent<TP_Motor>(); }
        if (controllerScript == null) { controllerScript = GetComponent<TP_Controller>(); }
        if (playerManager == null) { playerManager = GetComponent<PlayerManager>(); }
        if (targetingScript == null) { targetingScript = GetComponent<Targeting>(); }

        headLookController = GetComponent<HeadLookController>();

        // Limits the switchWeapon clip to the right shoulder and its children, so it can play over
        // the locomotion clips.
        MeshTransform.animation["switchWeapon"].AddMixingTransform(RightShoulder);
    }

    private void Update()
    {
        DetermineCurrentState();
        ProcessCurrentState();

        // Stops the idle cycle as soon as the state leaves Idle. This works because Idle starts
        // the coroutine by name.
        if (State != AnimationState.Idle && setIdleRunning) { StopCoroutine("SetIdleState"); setIdleRunning = false; }
    }
    
    private void LateUpdate()
    {
        // Looks at the locked enemy only outside aim mode. Otherwise the head follows the
        // targeting hit point.
        if (!playerManager.Controller.AimMode && targetingScript.TargetEnemy != null) { headLookController.target = targetingScript.targetTransform.position; }
        else { headLookController.target = targetingScript.HitPosition; }
    }
    #endregion


    #region Move Directions
    /// <summary>
    /// Runs before TP_Motor transforms MoveVector, so it reads local input where z is forward and x
    /// is right. Forward or backward wins whenever z is nonzero. A diagonal is chosen only if the
    /// normalized x exceeds 0.3 in magnitude. Example: (0.2,0,0.9) has a normalized x of about
    /// 0.22, giving Forward. (0.5,0,0.5) has about 0.71, giving RightForward. Pure left or right
    /// needs z to be exactly 0.
    /// </summary>
    public void DetermineMoveDirection()
    {
        bool goingForward = false;
        bool goingBackward = false;
        bool goingLeft = false;
        bool goingRight = false;

        if (motorScript.MoveVector.z > 0) { goingForward = true; }
        if (motorScript.MoveVector.z < 0) { goingBackward = true; }
        if (motorScript.MoveVector.x > 0) { goingRight = true; }
        if (motorScript.MoveVector.x < 0) { goingLeft = true; }

        if (goingForward)
        {
            if (goingLeft && motorScript.MoveVector.normalized.x < -0.3f)
            {
                MoveDirection = Direction.LeftForward;
            }
            else if (goingRight && motorScript.MoveVector.normalized.x > 0.3f)
            {
                MoveDirection = Direction.RightForward;
            }
            else
            {
                MoveDirection = Direction.Forward;
            }
        }
        else if (goingBackward)
        {
            if (goingLeft && motorScript.MoveVector.normalized.x < -0.3f)
            {
                MoveDirection = Direction.LeftBackward;
            }
            else if (goingRight && motorScript.MoveVector.normalized.x > 0.3f)
            {
                MoveDirection = Direction.RightBackward;
            }
            else
            {
                MoveDirection = Direction.Backward;
            }
        }
        else if (goingLeft)
        {
            MoveDirection = Direction.Left;
        }
        else if (goingRight)
        {
            MoveDirection = Direction.Right;
        }
        else
        {
            // No input gives Stationary, which also makes MoveSpeed return only SpeedModifier.
            MoveDirection = Direction.Stationary;
        }
    }
    #endregion


    #region State Machines
    /// <summary>
    /// Each of the nine directions maps to one state. When not grounded the state is left
    /// unchanged.
    /// </summary>
    private void DetermineCurrentState()
    {
        if (controllerScript.controller.isGrounded)
        {
            switch (MoveDirection)
            {
                case Direction.Stationary:
                    State = AnimationState.Idle;
                    break;
                case Direction.Forward:
                    State = AnimationState.WalkForward;
                    break;

                case Direction.Backward:
                    State = AnimationState.WalkBackward;
                    break;

                case Direction.Left:
                    State = AnimationState.WalkLeft;
                    break;

                case Direction.Right:
                    State = AnimationState.WalkRight;
                    break;

                case Direction.LeftForward:
                    State = AnimationState.WalkLeftForward;
                    break;

                case Direction.RightForward:
                    State = AnimationState.WalkRightForward;
                    break;

                case Direction.LeftBackward:
                    State = AnimationState.WalkLeftBackward;
                    break;

                case Direction.RightBackward:
                    State = AnimationState.WalkRightBackward;
                    break;
            }
        }
    }

    private void ProcessCurrentState()
    {
        switch (State)
        {
            case AnimationState.Idle:
                Idle();
                break;

            case AnimationState.WalkForward:
                WalkForward();
                break;

            case AnimationState.WalkBackward:
                WalkBackward();
                break;

            case AnimationState.WalkLeft:
                WalkLeft();
                break;

            case AnimationState.WalkRight:
                WalkRight();
                break;

            case AnimationState.WalkLeftForward:
                WalkLeftForward();
                break;

            case AnimationState.WalkRightForward:
                WalkRightForward();
                break;

            case AnimationState.WalkLeftBackward:
                WalkRightForward();
                break;

            case AnimationState.WalkRightBackward:
                WalkLeftForward();
                break;
        }
    }

    /// <summary>
    /// Starts the idle cycle once. Calling CrossFade every frame on the same clip keeps it playing.
    /// </summary>
    private void Idle()
    {
        if (!setIdleRunning) { StartCoroutine("SetIdleState"); }

        if (idleState == IdleStates.idle2)
        {
            MeshTransform.animation.CrossFade("idle2");
        }
        else if (idleState == IdleStates.idle3)
        {
            MeshTransform.animation.CrossFade("idle3");
        }
        else
        {
            MeshTransform.animation.CrossFade("idle");
        }
    }

    private void WalkForward()
    {
        // Below 4 units per second the walk clip plays, otherwise the run clip. The factors give
        // similar rates: 3/10×5 = 1.5, and 8/10×2 = 1.6 with ForwardSpeed 10.
        if (controllerScript.controller.velocity.magnitude < 4)
        {
            MeshTransform.animation.CrossFade("walkForward");
            MeshTransform.animation["walkForward"].speed = ((controllerScript.controller.velocity.magnitude / motorScript.ForwardSpeed) * 5f);
        }
        else
        {
            MeshTransform.animation.CrossFade("runForward");
            MeshTransform.animation["runForward"].speed = ((controllerScript.controller.velocity.magnitude / motorScript.ForwardSpeed) * 2f);
        }
    }

    private void WalkBackward()
    {
        if (controllerScript.controller.velocity.magnitude < 4)
        {
            MeshTransform.animation.CrossFade("walkBackward");
            // Scaled against BackwardSpeed. With the default 5, a velocity of 3 gives 3/5×5 = 3.
            MeshTransform.animation["walkBackward"].speed = ((controllerScript.controller.velocity.magnitude / motorScript.BackwardSpeed) * 5f);
        }
        else
        {
            MeshTransform.animation.CrossFade("runBackward");
            MeshTransform.animation["runBackward"].speed = ((controllerScript.controller.velocity.magnitude / motorScript.BackwardSpeed) * 2f);
        }
    }

    private void WalkLeft()
    {
        MeshTransform.animation.CrossFade("strafeLeft");
        // With StrafeSpeed 7, moving at 7 plays the clip at 4× speed.
        MeshTransform.animation["strafeLeft"].speed = ((controllerScript.controller.velocity.magnitude / motorScript.StrafeSpeed) * 4f);
    }

    private void WalkRight()
    {
        MeshTransform.animation.CrossFade("strafeRight");
        MeshTransform.animation["strafeRight"].speed = ((controllerScript.controller.velocity.magnitude / motorScript.StrafeSpeed) * 4f);
    }

    private void WalkLeftForward()
    {
        MeshTransform.animation.CrossFade("strafeLeftForward");
        // Scaled against StrafeSpeed with a factor of 2. Moving at 10 with StrafeSpeed 7 gives
        // about 2.86.
        MeshTransform.animation["strafeLeftForward"].speed = ((controllerScript.controller.velocity.magnitude / motorScript.StrafeSpeed) * 2f);
    }

    private void WalkRightForward()
    {
        MeshTransform.animation.CrossFade("strafeRightForward");
        MeshTransform.animation["strafeRightForward"].speed = ((controllerScript.controller.velocity.magnitude / motorScript.StrafeSpeed) * 2f);
    }
    #endregion

    /// <summary>
    /// Each cycle runs idle1 for 5–10 seconds, idle2 for 3, idle1 for 5–10, then idle3 for 2. The
    /// loop condition is checked once per full cycle, so leaving Idle mid-cycle relies on Update
    /// stopping the coroutine.
    /// </summary>
    private IEnumerator SetIdleState()
    {
        setIdleRunning = true;

        while (State == AnimationState.Idle)
        {
            idleState = IdleStates.idle1;
            yield return new WaitForSeconds(5f + 5f * UnityEngine.Random.value);
            idleState = IdleStates.idle2;
            yield return new WaitForSeconds(3f);
            idleState = IdleStates.idle1;
            yield return new WaitForSeconds(5f + 5f * UnityEngine.Random.value);
            idleState = IdleStates.idle3;
            yield return new WaitForSeconds(2f);
            idleState = IdleStates.idle1;

        }

        // Reached only when the loop ends by itself. When Update stops the coroutine, it clears
        // the flag instead.
        setIdleRunning = false;
    }
}
