/*
 * Asks MainMenu_Manager to switch to TargetState on click, using this object's own MainMenu_Button
 * when none is assigned.
 */
using UnityEngine;

public class MainMenu_ChangeStateButton : MonoBehaviour {
	
	public MainMenu_Button button;
	
	public MainMenu_Manager.MenuState TargetState;
	
	// Use this for initialization
	void Awake () {
		if( !button ) button = GetComponent<MainMenu_Button>();
		button.onClick += SetState;
	}
	
	void SetState()
	{
		MainMenu_Manager.Instance.ChangeState( TargetState );
	}
}
