/*
 * Greys out menu controls while a popup is open. Awake collects the clickable controls under the
 * popup objects, plus the popupable components on those objects themselves. On show, every
 * registered control outside the popup is disabled, and on hide every registered control is
 * re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu_DisableOnPopup : MonoBehaviour {
	
	public GameObject[] popupObjects;

	List<IControlClickable> _clickableControls;
	List<IPopupable> _popupables;
	
	void Awake()
	{
		_clickableControls = new List<IControlClickable>();
		_popupables = new List<IPopupable>();
		foreach( GameObject go in popupObjects )
		{
			MonoBehaviour[] mbs;
			mbs = go.GetComponentsInChildren<MonoBehaviour>();
			foreach( MonoBehaviour mb in mbs )
			{
				if( mb is IControlClickable )
				{
					_clickableControls.Add(mb as IControlClickable);
				}
			}
			
			// GetComponents rather than GetComponentsInChildren, so only popupable components on
			// the listed objects themselves are listened to.
			mbs = go.GetComponents<MonoBehaviour>();
			foreach( MonoBehaviour mb in mbs )
			{
				if( mb is IPopupable )
				{
					_popupables.Add(mb as IPopupable);
				}
			}
		}
	}
	
	void OnEnable()
	{
		foreach( IPopupable ipup in _popupables )
		{
			ipup.onShowPopup += OnPopup;
			ipup.onHidePopup += OffPopup;
		}
	}
	
	void OnDisable()
	{
		foreach( IPopupable ipup in _popupables )
		{
			ipup.onShowPopup -= OnPopup;
			ipup.onHidePopup -= OffPopup;
		}
	}
	
	void OnPopup()
	{
		if( MainMenu_Manager.clickableControls == null )
		{
			return;
		}
		
		foreach( IControlClickable icc in MainMenu_Manager.clickableControls )
		{
			if( !_clickableControls.Contains( icc ) ) icc.SetEnabled( false );
		}
	}
	
	void OffPopup()
	{
		if( MainMenu_Manager.clickableControls == null )
		{
			return;
		}
		
		foreach( IControlClickable icc in MainMenu_Manager.clickableControls )
		{
			// Unlike OnPopup there is no exclusion here, so all registered controls are enabled,
			// including any that were disabled before the popup opened.
			icc.SetEnabled( true );
		}
	}
}
