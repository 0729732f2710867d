/*
 * Runs the add-money popup, which offers Google Play coin purchases and AdColony rewarded video.
 * Awake starts billing and queries inventory for the storeID of each script in MoneyScripts. A
 * purchase flows through purchase, consume and credit: a matching purchase success consumes the
 * product, and a matching consume success adds CurrentAmount to the total score and saves
 * total_score. Showing and hiding raise onShowPopup and onHidePopup for listeners that lock other
 * controls.
 */
using UnityEngine;

public class MainMenu_AddMoneyPopup : MonoBehaviour, IPopupable {
	
	public static MainMenu_AddMoneyPopup Instance;
		
	// temp. IAP things
	public string DefaultPurchaseInProgressText = "Purchase In Progress...";
	public MainMenu_Button button;
	public UISprite PurchaseInProgressBG;
	public UILabel PurchaseInProgressText;
	public MainMenu_AddCashMuney[] MoneyScripts;
	public MainMenu_Button watchAdButton;
	
	// ad things
	public string adColonyAppVersion;
	public string adColonyAppID;
	public string[] adColonyZones;
	public GameObject anchor;
	public MainMenu_Button CloseButton;
	bool screenActive = false;
	/// <summary>
	/// Cached rewarded-video availability, re-read from AdColony each time the screen opens and
	/// updated by availability callbacks.
	/// </summary>
	bool m_v4vcAvailable;
		
	public bool ScreenActive
	{
		get{ return screenActive; }
		set{ screenActive = value; }
	}
	
	public event EventHandler onShowPopup;
	public event EventHandler onHidePopup;
	//--------------------------------------------
	
	public string CurrentStoreID { get; set; }
	public int CurrentAmount { get; set; }
	
	void Awake()
	{
		Instance = this;
		
		PurchaseInProgressText.text = DefaultPurchaseInProgressText;
		button.onClick += EnableScreen;
		CloseButton.onClick += DisableScreen;
		AdColony.OnV4VCResult = OnV4VCResult;
		AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange;
		
		// IAP	
		string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		GoogleIAB.init( publicKey ); 
		
		// One product ID per money script, in array order; three scripts give a three-element
		// inventory query.
		string[] productIdentifiers = new string[MoneyScripts.Length];
		for( int i = 0; i < productIdentifiers.Length; i++ )
		{
			productIdentifiers[i] = MoneyScripts[i].storeID;
			UnityEngine.Debug.Log("Added: PID[" + i + "]; store ID: " + productIdentifiers[i]);
		}
		Debug.Log("productIdentifiers.Length: " + productIdentifiers.Length );
		GoogleIAB.queryInventory( productIdentifiers );
	}
	
	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		
		watchAdButton.onClick += ShowVideoAd;
	}
	
	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		
		watchAdButton.onClick -= ShowVideoAd;
	}
	
	void OnDestroy ()
	{
		button.onClick -= EnableScreen;
		CloseButton.onClick -= DisableScreen;
	}
	
	void Start () 
	{
		AdColony.Configure
		(
			"version:" + adColonyAppVersion + ",store:google",
			adColonyAppID,
			adColonyZones
		);
		// Leaves the popup hidden at start and raises onHidePopup, so listeners re-enable their
		// controls.
		DisableScreen();		
	}
	
	public void EnableScreen()
	{
		anchor.SetActive(true);
		OnShowPopup();
		HidePurchaseInProgress();
		screenActive = true;
		// Availability is re-read on every opening, and the watch-ad button is shown only when a
		// rewarded video can play.
		m_v4vcAvailable = AdColony.IsV4VCAvailable();
		if (!m_v4vcAvailable)
		{
			watchAdButton.gameObject.SetActive(false);
		}
		else
		{
			watchAdButton.gameObject.SetActive(true);
		}
	}
	
	void DisableScreen()
	{
		OnHidePopup();
		HidePurchaseInProgress();
		screenActive = false;
		anchor.SetActive(false);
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
	
	//---------------------------------------
	// AdColony things
	//---------------------------------------
	void ShowVideoAd()
	{
		if (!m_v4vcAvailable)
		{
			return;
		}
		
		AdColony.ShowV4VC(true);
		Audio_MusicManager.Instance.ChangeAudioState(true);
		HidePurchaseInProgress();
		
		// The close and purchase buttons stay locked from here until OnV4VCResult unlocks them.
		CloseButton.SetEnabled(false);
		
		foreach( MainMenu_AddCashMuney amcm in MoneyScripts )
		{
			amcm.enabled = false;	
		}	
	}

	/// <summary>
	/// Credits the reward amount only on success, but always unlocks the close button and money
	/// scripts; ChangeAudioState(false) runs only when the music checkbox is checked.
	/// </summary>
	void OnV4VCResult (bool success, string name, int amount)
	{
		if (success)
		{
			MainMenu_Manager.Instance.ChangeTotalScore(amount);
			Debug.Log("-=******ADDED POINTS******=--->>> " + amount );
			PlayerPrefs.SetInt("total_score", MainMenu_Manager.Instance.TotalScore);
			PlayerPrefs.Save();
	
		}
		
		CloseButton.SetEnabled(true);
		if(Audio_MusicManager.Instance.MusicCheckBox.CheckEnabled )
		{
			Audio_MusicManager.Instance.ChangeAudioState(false);
		}
		
		foreach( MainMenu_AddCashMuney amcm in MoneyScripts )
		{
			amcm.enabled = true;	
		}	
	}

	void OnAdAvailabilityChange (bool available, string zoneID)
	{
		// Only the first configured zone counts, and an event for any other zone, available or
		// not, sets availability to false.
		if (available && adColonyZones[0] == zoneID)
		{
			m_v4vcAvailable = true;
		}
		else
		{
			m_v4vcAvailable = false;
		}
	}
	
	// IAP things
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Only the product started from this popup is consumed here, and its credit happens in
		// consumePurchaseSucceededEvent.
		if( purchase.productId == CurrentStoreID )
		{
			Debug.Log( "Google IAB-> consuming: " + purchase.productId );
			GoogleIAB.consumeProduct( purchase.productId );
			return;
		}
	}
	
	void purchaseFailedEvent( string error, int errorCode )
	{
		Debug.Log( "Google IAB-> purchase failed with error: " + error );
		HidePurchaseInProgress();
	}
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		if( purchase.productId == CurrentStoreID )
		{
			Debug.Log( "Google IAB-> consumed product: " + purchase.productId );
			// The score is saved right after crediting, so CurrentAmount 10000 adds 10000 to
			// TotalScore and that total is stored.
			MainMenu_Manager.Instance.ChangeTotalScore( CurrentAmount );
			Debug.Log("-=******ADDED POINTS******=--->>> " + CurrentAmount );
			PlayerPrefs.SetInt("total_score", MainMenu_Manager.Instance.TotalScore);
			PlayerPrefs.Save();
		}
		
		HidePurchaseInProgress();
	}
	
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "Google IAB-> consume failed with error: " + error );
		HidePurchaseInProgress();
	}
	//-----------------------
	public void ShowPurchaseInProgress()
	{
		PurchaseInProgressBG.enabled = true;
		PurchaseInProgressText.enabled = true;
		PurchaseInProgressText.text = DefaultPurchaseInProgressText;
		
		CloseButton.SetEnabled(false);
		
		foreach( MainMenu_AddCashMuney amcm in MoneyScripts )
		{
			amcm.enabled = false;	
		}
	}
	
	public void ShowPurchaseInProgress(string message)
	{
		PurchaseInProgressBG.enabled = true;
		PurchaseInProgressText.enabled = true;
		PurchaseInProgressText.text = message;
		
		CloseButton.SetEnabled(false);
		
		foreach( MainMenu_AddCashMuney amcm in MoneyScripts )
		{
			amcm.enabled = false;	
		}
	}
	
	/// <summary>
	/// Reverses ShowPurchaseInProgress. It is called from the billing failure and consume callbacks
	/// and whenever the screen opens or closes.
	/// </summary>
	public void HidePurchaseInProgress()
	{
		PurchaseInProgressBG.enabled = false;
		PurchaseInProgressText.enabled = false;
		CloseButton.SetEnabled(true);
		
		foreach( MainMenu_AddCashMuney amcm in MoneyScripts )
		{
			amcm.enabled = true;	
		}
	}
}
