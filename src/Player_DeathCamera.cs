using UnityEngine;

public class Player_DeathCamera : MonoBehaviour
{
    #region Fields and Components
    public Transform target;

    private Camera _cam;
    private Transform _transform;
    private AudioListener _audioListener;
    #endregion


    #region MonoBehaviour Methods
    private void Awake()
    {
        _transform = transform;
        _cam = camera;
        _audioListener = GetComponent<AudioListener>();
    }
    #endregion


    #region Public Methods
    /// <summary>
    /// Starts from the main camera's pose so the switch to the death camera has no visible jump.
    /// </summary>
    public void EnableCamera(Transform mainCamTransform)
    {
        _transform.position = mainCamTransform.position;
        _transform.rotation = mainCamTransform.rotation;
        
        _cam.enabled = true;
        _audioListener.enabled = true;
    }

    public void DisableCamera()
    {
        _cam.enabled = false;
        _audioListener.enabled = false;
    }
    #endregion


    /// <summary>
    /// Keeps the camera pointed at target every frame. PlayerHealth sets target to the ragdoll, or
    /// to the player when there is none.
    /// </summary>
    private void Update()
    {
        _transform.LookAt(target);
    }
}
