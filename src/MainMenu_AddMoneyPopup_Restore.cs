/*
 * Only holds a reference to a MainMenu_Button and has no behaviour of its own.
 */
using UnityEngine;

public class MainMenu_AddMoneyPopup_Restore : MonoBehaviour {
	
	public MainMenu_Button button;
}
