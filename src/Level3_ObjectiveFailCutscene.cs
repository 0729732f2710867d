/*
 * Plays the same failure cutscene flow as level 1, driven by TargetObjectiveHealth's static
 * destroy event, but it does not touch the statue ring or make the destroyed models kinematic at
 * start. Cameras listed in Cutscenes are switched off in Start, and the first objective found at 0
 * health or below gets its camera switched on.
 */
using UnityEngine;
using System.Collections;

public class Level3_ObjectiveFailCutscene : MonoBehaviour
{
    public CutsceneCamera[] Cutscenes;
    public UISprite ObjectiveFailed;

    private void Awake()
    {
        TargetObjectiveHealth.onDestroyEvent += CheckIfDestroyed;
    }

    private void OnDestroy()
    {
        TargetObjectiveHealth.onDestroyEvent -= CheckIfDestroyed;
    }

    private void Start()
    {
        ObjectiveFailed.enabled = false;

        foreach (CutsceneCamera cutscene in Cutscenes)
        {
            cutscene.Cam.enabled = false;
        }
    }

    private void CheckIfDestroyed()
    {
        if (PlayerManager.State != GameState.Play)
            return;

        foreach (CutsceneCamera cutscene in Cutscenes)
        {
            if (cutscene.Objective.CurHealth <= 0)
            {
                StartCoroutine(PlayCutscene(cutscene));
                break;
            }
        }
    }

    private IEnumerator PlayCutscene(CutsceneCamera activeCutscene)
    {
        // The state change makes CheckIfDestroyed ignore later events, so a second objective
        // falling does not start another cutscene.
        PlayerManager.State = GameState.GameOver;

        foreach (HUD_IngameAnchor anchors in HUD_IngameAnchor.anchorList)
        {
            anchors.DisableAnchor();
        }

        yield return null;

        //change camera
        Camera.main.enabled = false;
        activeCutscene.Cam.enabled = true;

        //change bullseye
        activeCutscene.DestroyedObjective.rigidbody.isKinematic = false;

        ObjectiveFailed.enabled = true;

        yield return new WaitForSeconds(5);

        ObjectiveFailed.enabled = false;

        // Unlike level 1, the end opens GameOver_Menu directly instead of going through
        // PlayerHealth.
        GameOver_Menu.Instance.ShowMenu();
        
    }
}
