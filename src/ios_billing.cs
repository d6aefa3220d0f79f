/*
 * Connects game code to the iOS store and the rate-us pop-up, and reports every result through
 * BroadcastMessage to this object and its children. init_store registers the store event handlers
 * and starts loading. A purchase or restore requested before the store is ready is kept in static
 * fields and replayed when the store reports it is initialized. Failure pop-ups take their text
 * from a shared strings table that Awake fills with defaults.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UnionAssets.FLE;

public class ios_billing : MonoBehaviour {
	
	/// <summary>
	/// Pop-up text table: index 0 is the title, 1 the restore-failure text and 2 the no-connection
	/// text; it is static, so every instance shares it.
	/// </summary>
	static string[] 	strings;
	
	private static bool _isInited = false;
	
	private static string 	pending_buy;
	private static bool		pending_restore;
	private static bool 	IsInited;
    private static Dictionary<string, int> ll;
	
	/// <summary>
	/// Copies strs in order from index 0 and replaces defaults position by position; slots past
	/// strs.Length keep their current text.
	/// </summary>
	public void set_strings(string[] strs)
	{
		for(int e=0;e<strs.Length;e++)
		{
			strings[e] = strs[e];
		}	
	}
	
	void Awake()
    {
		strings = new string[20];
		
		strings[0] = "Fail";
		strings[1] = "Restore Failed";
		strings[2] = "Make sure your In App Purchases are active\nAnd you have an Internet Connection";
	}
	
	public void ask_rating(string[] strs)
	{
		// strs needs at least six entries; elements 0, 1, 3, 4 and 5 are passed and element 2 is
		// not read.
		IOSRateUsPopUp template = IOSRateUsPopUp.Create(strs[0],strs[1],strs[3], strs[4],strs[5]);
		template.addEventListener ("complete", onRatePopUpClose);
	}
	
	private void onRatePopUpClose(CEvent e) 
	{
		(e.dispatcher as IOSRateUsPopUp).removeEventListener ("complete", onRatePopUpClose);
		
		string result = e.data.ToString ();
		
		// Any result other than these three broadcasts nothing.
		switch (result) 
		{
		case "RATED":
			BroadcastMessage("rate_rated");
			break;
		case "REMIND":
			BroadcastMessage("rate_remind");
			break;
		case "DECLINED":
			BroadcastMessage("rate_declined");
			break;
		}
	}
	
    public void addProduct(string SKU)
	{
        IOSInAppPurchaseManager.instance.addProductId(SKU);
    }

    public void init_store(string shkey)
    {  
        // Listen for transactions being completed
        IOSInAppPurchaseManager.instance.addEventListener("transaction_complete", OnProductPurchased);

        // Listen for failed restores
        IOSInAppPurchaseManager.instance.addEventListener("restore_transaction_failed", onRestoreTransactionFailed);

        // Listen for verification responses
        IOSInAppPurchaseManager.instance.addEventListener("verification_response", onVerificationResponce);

        // Listen fro if store if fully loaded and redy to make purchases
        IOSInAppPurchaseManager.instance.addEventListener("store_kit_initialized", onStoreKitInitialized);
        IOSInAppPurchaseManager.instance.loadStore();
		
		IsInited = true;
		// pending_buy starts empty so that onStoreKitInitialized can test its Length.
		pending_buy = string.Empty;
    }
    public void onStoreKitInitialized(CEvent e)
	{
		// The listener removes itself, announces store_loaded, then replays any restore and
		// purchase that were queued while the store loaded.
		IOSInAppPurchaseManager.instance.removeEventListener("store_kit_initialized", onStoreKitInitialized);
		
		BroadcastMessage("store_loaded");
		if(pending_restore)
		{
			restore_purchases();
			pending_restore = false;
		}
		if(pending_buy.Length>0)
		{
			purchase(pending_buy);
			pending_buy = string.Empty;
		}
    }
	
	public void restore_purchases()
	{
		
		// With no network it shows the title strings[0] with the connection text strings[2],
		// broadcasts restore_failed and never touches the store.
		if(Application.internetReachability == NetworkReachability.NotReachable) //No Internet Connection
		{
			IOSNativePopUpManager.showMessage(strings[0],
	                                      strings[2]);
			BroadcastMessage("restore_failed");	
			return;
		}
		
		// While the store is unloaded, the restore is only flagged and then runs from
		// onStoreKitInitialized.
		if( !IOSInAppPurchaseManager.instance.IsStoreLoaded )
		{
			pending_restore = true;
			IOSInAppPurchaseManager.instance.loadStore();
		}
		else
		IOSInAppPurchaseManager.instance.restorePurchases();
	}
	
	public void is_purchased(string SKU)
	{
		// A product counts as owned only when its pch_<SKU> PlayerPrefs key holds the fixed marker
		// value; a missing key reads as 0 and gives purchased_false.
		int n = PlayerPrefs.GetInt("pch_"+SKU);
		if(n == 0xabcf)
		{
			BroadcastMessage("purchased_true",SKU);
		}
		else
		{
			BroadcastMessage("purchased_false",SKU);
		}
	}
	
	public void purchase_consumable(string SKU)
	{
			Debug.Log("ios purchasing consumable... "+SKU);
			purchase(SKU);
	}
	public void purchase(string SKU)
	{		
		Debug.Log("ios purchasing... "+SKU);
		
		if(Application.internetReachability == NetworkReachability.NotReachable) //No Internet Connection
		{
			IOSNativePopUpManager.showMessage(strings[0],
	                                      strings[2]);
			BroadcastMessage("purchase_failed");	
			
			Debug.Log("failed ios purchasing... "+SKU);
			return;
		}
		
		// Only one pending purchase is kept, so a second call before the store loads replaces the
		// first SKU.
		if( !IOSInAppPurchaseManager.instance.IsStoreLoaded )
		{
			pending_buy = SKU;
			IOSInAppPurchaseManager.instance.loadStore();
		}
		else
		IOSInAppPurchaseManager.instance.buyProduct(SKU);
	}
	
    public void consume(string SKU)
	{
			Debug.Log("consumed "+SKU);
	}
	
    public static bool isInited
	{
        get {
			return _isInited;
        }
    }
	
	void onRestoreTransactionFailed()
	{
		IOSNativePopUpManager.showMessage(strings[0],
		                                  strings[1]);
		BroadcastMessage("restore_failed");
	}
	
	static void onVerificationResponce(CEvent e)
	{
		IOSStoreKitVerificationResponse responce = e.data as IOSStoreKitVerificationResponse;
		Debug.Log("ORIJINAL JSON ON: " + responce.originalJSON);
	}
	
    public bool IsProductPurchased(string SKU) 
	{
        return false;
    }
    
    private void onTransactionFailed(CEvent e)
    {
    }
		
	void OnProductPurchased(CEvent e)
    {
        IOSStoreKitResponse response = e.data as IOSStoreKitResponse;
		
        // Purchased and Restored both broadcast purchased with the product identifier; any state
        // not listed here broadcasts nothing.
        switch(response.state)
        {
			case InAppPurchaseState.Purchased:
			case InAppPurchaseState.Restored:
				BroadcastMessage("purchased",response.productIdentifier);
				break;
			case InAppPurchaseState.Deferred:
				BroadcastMessage("purchase_deferred");	
				break;
			case InAppPurchaseState.Failed:
				BroadcastMessage("purchase_failed");	
				break;

        }
    }
	
	void UpdateStoreData()
	{
	}
}
