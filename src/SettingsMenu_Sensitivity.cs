/*
 * Keeps an integer sensitivity between MinSens and MaxSens, loaded from PlayerPrefs under this
 * object's name or taken from DefaultValue. The plus and minus buttons change it by one step, and
 * it is shown as two digits. It is written back to PlayerPrefs only in OnDestroy.
 */
using UnityEngine;

public class SettingsMenu_Sensitivity : MonoBehaviour {
	
	public GameObject PlusButton;
	public GameObject MinusButton;
		
	public int DefaultValue = 5;
	public int MinSens = 1;
	public int MaxSens = 10;
	
	public UILabel ValueText;
	
	public int SensValue { get; set; }
	
	IControlClickable _plusButton;
	IControlClickable _minusButton;
	
	string VarName;
		
	void Awake()
	{
		VarName = gameObject.name;
		if( PlayerPrefs.HasKey( VarName ))
		{
			// A stored value is used as it is, without clamping to MinSens..MaxSens.
			SensValue = PlayerPrefs.GetInt( VarName );
		}
		else SensValue = DefaultValue;
		
		MonoBehaviour[] mBs;
		mBs = PlusButton.GetComponents<MonoBehaviour>();
		foreach( MonoBehaviour mb in mBs )
		{
			if( mb is IControlClickable )
			{
				_plusButton = mb as IControlClickable; 
			}
		}
		
		mBs = MinusButton.GetComponents<MonoBehaviour>();
		foreach( MonoBehaviour mb in mBs )
		{
			if( mb is IControlClickable )
			{
				_minusButton = mb as IControlClickable; 
			}
		}
		
		// The format {0:00} pads to two digits, so 5 shows as 05 and 10 as 10.
		ValueText.text = string.Format("{0:00}", SensValue );
		
		_plusButton.onClick += AddSensitivity;
		_minusButton.onClick += SubSensitivity;
	}
	
	void OnDestroy()
	{
		_plusButton.onClick -= AddSensitivity;
		_minusButton.onClick -= SubSensitivity;
		
		PlayerPrefs.SetInt( VarName, SensValue );
	}
	
	void AddSensitivity()
	{
		if( SensValue < MaxSens ) SensValue++;
		ValueText.text = string.Format("{0:00}", SensValue );
	}
	
	void SubSensitivity()
	{
		if( SensValue > MinSens ) SensValue--;
		ValueText.text = string.Format("{0:00}", SensValue );
	}
}
