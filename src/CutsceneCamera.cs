/*
 * Inspector grouping of an objective, its destroyed model and the camera that shows its failure.
 */
using UnityEngine;

[System.Serializable]
public class CutsceneCamera
{
    public TargetObjectiveHealth Objective;
    public GameObject DestroyedObjective;
    public Camera Cam;
}
