/*
 * Disables every clickable control on this object and its children while settingsMenu shows its
 * popup, and re-enables them all when it hides. Controls are collected once in Awake, and the
 * handlers are attached only while this component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Settings_DisableOnPopup : MonoBehaviour {
	
	public SettingsMenu settingsMenu;
	
	List<IControlClickable> _clickableControls;
	
	void Awake()
	{
		_clickableControls = new List<IControlClickable>();
		MonoBehaviour[] mbs = gameObject.GetComponentsInChildren<MonoBehaviour>();
		foreach( MonoBehaviour mb in mbs )
		{
			if( mb is IControlClickable )
			{
				_clickableControls.Add(mb as IControlClickable);
			}
		}
	}
	
	void OnEnable()
	{
		settingsMenu.onShowPopup += OnPopup;
		settingsMenu.onHidePopup += OffPopup;
	}
	
	void OnDisable()
	{
		settingsMenu.onShowPopup -= OnPopup;
		settingsMenu.onHidePopup -= OffPopup;
	}
	
	void OnPopup()
	{
		foreach( IControlClickable icc in _clickableControls )
		{
			icc.SetEnabled( false );
		}
	}
	
	void OffPopup()
	{
		foreach( IControlClickable icc in _clickableControls )
		{
			icc.SetEnabled( true );
		}
	}
}
