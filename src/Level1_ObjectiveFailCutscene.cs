/*
 * Plays a failure cutscene when a watched objective's health runs out during play. It subscribes
 * to TargetObjectiveHealth's static destroy event in Awake and unsubscribes in OnDestroy. On each
 * event it picks the first entry in Cutscenes whose objective is at 0 health or below. Playing
 * switches to GameOver, hides the HUD anchors, swaps to that entry's camera, releases the
 * destroyed model, shows the failure sprite for five seconds and then hands over to PlayerHealth's
 * game-over.
 */
using UnityEngine;
using System.Collections;

public class Level1_ObjectiveFailCutscene : MonoBehaviour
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
            // Destroyed models stay kinematic until their cutscene releases them to fall.
            cutscene.DestroyedObjective.rigidbody.isKinematic = true;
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
        // Setting GameOver first makes later events return early in CheckIfDestroyed, so only one
        // cutscene plays.
        PlayerManager.State = GameState.GameOver;

        foreach (HUD_IngameAnchor anchors in HUD_IngameAnchor.anchorList)
        {
            anchors.DisableAnchor();
        }

        yield return null;


        activeCutscene.Objective.StatueRing.enabled = false;

        //change camera
        Camera.main.enabled = false;
        activeCutscene.Cam.enabled = true;

        //change bullseye
        activeCutscene.DestroyedObjective.rigidbody.isKinematic = false;

        ObjectiveFailed.enabled = true;

        yield return new WaitForSeconds(5);

        ObjectiveFailed.enabled = false;

        PlayerHealth.Instance.EnterGameOver();

    }
}
