/*
 * Shows and hides an about popup by toggling the enabled flag of its GUI textures and texts. Two
 * MainMenu_Button click events are wired in Awake and unwired in OnDestroy, and Start hides
 * everything so the popup begins closed.
 */
using UnityEngine;

public class MainMenu_AboutUs : MonoBehaviour {
	
	public static MainMenu_AboutUs Instance;
	
	public MainMenu_Button button;
	public MainMenu_Button closeButton;
	public GUITexture[] Textures;
	public GUIText[] Texts;
	
	void Awake()
	{
		Instance = this;
		button.onClick += ShowPopup;
		closeButton.onClick += HidePopup;
	}
	
	void OnDestroy()
	{
		button.onClick -= ShowPopup;
		closeButton.onClick -= HidePopup;
	}
	
	void Start()
	{
		HidePopup();
	}
	
	void ShowPopup()
	{
		foreach( GUITexture tex in Textures )
		{
			tex.enabled = true;
		}
		
		foreach( GUIText text in Texts )
		{
			text.enabled = true;
		}
	 }
	
	void HidePopup()
	{
		foreach( GUITexture tex in Textures )
		{
			tex.enabled = false;
		}
		
		foreach( GUIText text in Texts )
		{
			text.enabled = false;
		}
	}
}
