/*
 * Persists a boolean setting in PlayerPrefs under this object's name and mirrors it on a
 * UICheckbox. Awake loads it, using EnabledByDefault when no key exists. Each click flips and
 * saves the value and then raises onClick, and OnDestroy saves it again.
 */
using UnityEngine;

public class SettingsMenu_CheckBox : MonoBehaviour {
	
	public event EventHandler onClick;
	
	public UICheckbox checkBox;
	
	public bool CheckEnabled{ get; set; }
	
	string _serializedName;
	public bool EnabledByDefault = true;
	
	// Use this for initialization
	void Awake () 
	{
		_serializedName = gameObject.name;
		LoadState();
	}
	
	void OnDestroy()
	{
		SaveState();
		
	}
	
	void ChangeState()
	{
		CheckEnabled = !CheckEnabled;
		checkBox.isChecked = CheckEnabled;
		SaveState();
		
	}
	
	void SaveState()
	{
		if( CheckEnabled ) PlayerPrefs.SetInt( _serializedName, 1);
		else PlayerPrefs.SetInt( _serializedName, 0);
		PlayerPrefs.Save();
	}
	
	void LoadState()
	{
		if( PlayerPrefs.HasKey( _serializedName ))
		{
			// Any stored value other than 0 counts as checked.
			if( PlayerPrefs.GetInt( _serializedName ) == 0 ) 
				CheckEnabled = false;
			else 
				CheckEnabled = true;
		} else if( EnabledByDefault ) CheckEnabled = true;
		else CheckEnabled = false;
		
		checkBox.isChecked = CheckEnabled;
	}
	
	void OnClick()
	{
		ChangeState();
		OnStateChange();
	}
	
	void OnStateChange()
	{
		if( onClick != null ) onClick();	
	}
}
