/*
 * Wraps a UIButton: it raises onClick when a press is released and exposes the enabled state
 * through IControlClickable. Start registers it in MainMenu_Manager.clickableControls so popups
 * can disable it.
 */
using UnityEngine;

public class MainMenu_Button : MonoBehaviour, IControlClickable {
	
	public event EventHandler onClick;
	
	UIButton _button;
	public UIButton button { get { return _button; } }
	
	void Awake()
	{
		_button = GetComponent<UIButton>();
	}
	
	void Start()
	{
		MainMenu_Manager.clickableControls.Add(this);
	}
	
	public void OnPress(bool isDown)
    {		
		if(!isDown)
		{
			OnButtonRelease();
		}
    }
	
	public void SetEnabled( bool value )
	{
		button.isEnabled = value;
	}
	
	public bool GetEnabled()
	{
		return button.isEnabled;	
	}
	
	void OnButtonRelease()
	{
		if( onClick != null )
		{
			onClick();
		}
	}
}
