/*
 * Shows and hides a settings panel made of this object's direct children, found in Awake. It
 * raises onShowPopup or onHidePopup so listeners can lock other controls. The settings and close
 * buttons are found as IControlClickable components on their objects, and Start wires them and
 * hides the menu.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour , IPopupable
{
	public static SettingsMenu Instance;
	
	public event EventHandler onShowPopup;
	public event EventHandler onHidePopup;
	
	public GameObject[] GUIElements;
	public GameObject SettingsButtonObject;
	public GameObject CloseButtonObject;
	IControlClickable _settingsButton;
	IControlClickable _closeButton;
	
	void Awake()
	{
		Instance = this;
		// The inspector-assigned GUIElements array is replaced here by the current children, so
		// three children give three elements.
		GUIElements = new GameObject[transform.childCount];
		for( int i = 0; i < GUIElements.Length; i++ )
		{
			GUIElements[i] = transform.GetChild(i).gameObject;
		}
		
		MonoBehaviour[] mBs;
		mBs = SettingsButtonObject.GetComponents<MonoBehaviour>();
		// If an object has several IControlClickable components, the last one found wins.
		foreach( MonoBehaviour mb in mBs )
		{
			if( mb is IControlClickable )
			{
				_settingsButton = mb as IControlClickable; 
			}
		}
		
		mBs = CloseButtonObject.GetComponents<MonoBehaviour>();
		foreach( MonoBehaviour mb in mBs )
		{
			if( mb is IControlClickable )
			{
				_closeButton = mb as IControlClickable; 
			}
		}
	}
	
	void Start()
	{
		_settingsButton.onClick += ShowMenu;
		_closeButton.onClick += HideMenu;
		HideMenu();
	}
	
	void OnDestroy()
	{
		_settingsButton.onClick -= ShowMenu;
		_closeButton.onClick -= HideMenu;
	}
	
	public void ShowMenu()
	{
		foreach( GameObject go in GUIElements )
		{
			go.SetActive(true);	
		}
		OnShowPopup();
	}
	
	public void HideMenu()
	{
		foreach( GameObject go in GUIElements )
		{
			go.SetActive(false);	
		}
		OnHidePopup();
	}
	
	void OnShowPopup()
	{
		if( onShowPopup != null )
		{
			onShowPopup();
		}
	}
	
	void OnHidePopup()
	{	
		if( onHidePopup != null )
		{
			onHidePopup();
		}
	}
}
