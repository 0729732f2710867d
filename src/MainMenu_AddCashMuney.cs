/*
 * Starts a Google Play in-app purchase of storeID when its button is clicked. It records the
 * amount and store ID on MainMenu_AddMoneyPopup, whose purchase callbacks use them to credit
 * coins.
 */
using UnityEngine;

public class MainMenu_AddCashMuney : MonoBehaviour {
	
	public MainMenu_Button button;
	
	public string storeID = "gg2_coin_pack_01";
	public int Amount = 10000;
	
	public string PurchaseInProgressText;
	
	void OnEnable()
	{
		button.onClick += AddMoney;
		button.enabled = true;
	}
	
	void OnDisable()
	{
		button.onClick -= AddMoney;
		button.enabled = false;
	}
	
	void AddMoney()
	{
		Debug.Log( "preparing to purchase product: " + storeID );
		
		GoogleIAB.purchaseProduct( storeID );
		
		// An empty PurchaseInProgressText falls back to the popup's default message.
		if(PurchaseInProgressText.Length <= 0) MainMenu_AddMoneyPopup.Instance.ShowPurchaseInProgress();
		else MainMenu_AddMoneyPopup.Instance.ShowPurchaseInProgress( PurchaseInProgressText );
		MainMenu_AddMoneyPopup.Instance.CurrentAmount = Amount;
		MainMenu_AddMoneyPopup.Instance.CurrentStoreID = storeID;
	}
}
