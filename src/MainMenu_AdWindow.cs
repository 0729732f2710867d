/*
 * Shows a one-off ad window in the main menu one second after start, unless the hideAdWindow
 * preference already exists. While the window is open, the granny camera is off and every scene
 * control in MainMenu_Manager.clickableControls that was enabled gets disabled and queued. Closing
 * re-enables exactly those queued controls and restores the camera. The link button opens the URL
 * and closes the window, while the never-show button closes it and stores the preference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu_AdWindow : MonoBehaviour {
	
	public GameObject adAnchor;
	
	public UIButton linkButton;
	public UIButton closeButton;
	public UIButton neverShowButton;
	
	public string url;
	
	public Camera grannyCamera;
	
	/// <summary>
	/// Holds only the controls this window switched off, so controls that were already disabled
	/// stay disabled after closing.
	/// </summary>
	Queue<IControlClickable> _sceneButtons; 
	
	void OnEnable()
	{
    	UIEventListener.Get(closeButton.gameObject).onClick += CloseWindow;
		UIEventListener.Get(neverShowButton.gameObject).onClick += OnNeverShowButton;
		UIEventListener.Get(linkButton.gameObject).onClick += OnLinkButton;
	}
	
	void OnDisable()
	{
        UIEventListener.Get(closeButton.gameObject).onClick -= CloseWindow;
		UIEventListener.Get(neverShowButton.gameObject).onClick -= OnNeverShowButton;
		UIEventListener.Get(linkButton.gameObject).onClick -= OnLinkButton;
	}
	
	IEnumerator Start()
	{
		adAnchor.SetActive( false );
		yield return new WaitForSeconds( 1f );
		_sceneButtons = new Queue<IControlClickable>();
		
		if( !PlayerPrefs.HasKey( "hideAdWindow") )
		{
			ShowWindow();	
		}
		else 
		{
			CloseWindow( gameObject );
		}
	}
	
	public void ShowWindow()
	{
		grannyCamera.enabled = false;
		adAnchor.SetActive( true );
		
		foreach( IControlClickable c in MainMenu_Manager.clickableControls )
		{
			if( c.GetEnabled() == true )
			{
				c.SetEnabled( false );
				_sceneButtons.Enqueue( c );
			}
		}
		
		closeButton.isEnabled = true;
		linkButton.isEnabled = true;
		neverShowButton.isEnabled = true;
	}
	
	void OnLinkButton( GameObject go )
	{
		Application.OpenURL( url );	
		CloseWindow( gameObject );
	}
	
	void CloseWindow( GameObject go )
	{
		while( _sceneButtons.Count > 0 )
		{
			_sceneButtons.Dequeue().SetEnabled(true);
		}
		adAnchor.SetActive( false );
		grannyCamera.enabled = true;	
	}
	
	void OnNeverShowButton( GameObject go )
	{
		CloseWindow( gameObject );
		PlayerPrefs.SetInt("hideAdWindow", 1 );
		PlayerPrefs.Save();
	}
}
