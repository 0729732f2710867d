/*
 * Starts the iTweenEvent named "play" on SwipeArrow each time this object becomes enabled.
 */
using UnityEngine;

public class MainMenu_Shop_Arrow : MonoBehaviour 
{
    public GameObject SwipeArrow;

    private void OnEnable()
    {
        iTweenEvent.GetEvent(SwipeArrow, "play").Play();
    }
}
