/*
 * Keeps a sprite over an objective in NGUI space. Each LateUpdate during play projects a point 3
 * units above the objective to screen pixels, moves the origin to the screen centre and scales by
 * UIRoot's manual height. If the objective lies within 0.6 times the camera's field of view from
 * its forward direction, the sprite follows that point. Otherwise it is pinned to the right or
 * left screen edge, on the objective's side. Its colour follows the objective's HealthBarColor
 * with alpha ColorAlpha.
 */
using UnityEngine;
using System.Collections;

public class HUD_ObjectiveIcon : MonoBehaviour
{
    public TargetObjectiveHealth Objective = null;
    public UISprite gui;
    public float ColorAlpha = 0.25f;
    public float PositionUpdateSpeed = 12f;
    private Color startColor;
    private Vector2 startSize;
    private Vector3 oldPos;
    private Camera _mainCam;
    private float _hScreenW;
    private float _hScreenH;
    private bool isVisible = true;
    private Transform _myTransform;
    private UIRoot _root;
    private float _rootOffset;

    void Awake()
    {
        _mainCam = Camera.main;
        startColor = gui.color;
        _myTransform = transform;
        _root = _myTransform.root.GetComponent<UIRoot>();
        // Converts pixels to UIRoot units: a manualHeight of 720 on a 1080-pixel screen gives
        // 0.667, so a 300-pixel offset becomes 200.
        _rootOffset = (float)_root.manualHeight / (float)Screen.height;
        // Integer division: a 1081-pixel height gives 540.
        _hScreenH = Screen.height / 2;
        _hScreenW = Screen.width / 2;
    }


    IEnumerator Start()
    {
        oldPos = Camera.main.WorldToScreenPoint(Objective.transform.position);
        yield return new WaitForSeconds(4f);
    }



    void LateUpdate()
    {
        if (PlayerManager.State != GameState.Play)
            return;

        // Checks the current Camera.main, while the projection below uses the camera cached in
        // Awake.
        if (Camera.main.enabled == false)
        {
            return;
        }

        Vector3 newPos = _mainCam.WorldToScreenPoint(Objective.transform.position + (Vector3.up * 3));
        newPos.x -= _hScreenW;
        newPos.y -= _hScreenH;
        newPos *= _rootOffset;

        // The angle is measured to the objective itself, not the raised point, and fieldOfView is
        // Unity's vertical angle in degrees; at 60 the threshold is 36 degrees.
        if (Vector3.Angle(_mainCam.transform.forward, (Objective.transform.position - _mainCam.transform.position)) < _mainCam.fieldOfView * 0.6f)
        {
            gui.transform.localPosition = new Vector3(newPos.x, newPos.y, gui.transform.localPosition.z);
        }
        else if (Vector3.Dot(_mainCam.transform.right, (Objective.transform.position - _mainCam.transform.position).normalized) > 0f)
        {
            // (Screen.width - half width) equals half the width, so this is the right edge in UI
            // units; the y position stays where it last was.
            gui.transform.localPosition = new Vector3((Screen.width - _hScreenW) * _rootOffset, gui.transform.localPosition.y, gui.transform.localPosition.z);
        }
        else
        {
            // The left edge, the negative of half the width; as on the right, y keeps its last
            // value.
            gui.transform.localPosition = new Vector3((0 - _hScreenW) * _rootOffset, gui.transform.localPosition.y, gui.transform.localPosition.z);
        }

        gui.color = Objective.HealthBarColor;
        // Keeps the health-bar hue but replaces its alpha with ColorAlpha.
        gui.color = new Color(gui.color.r, gui.color.g, gui.color.b, ColorAlpha);
        oldPos.Set(newPos.x, newPos.y, newPos.z);
    }
}
