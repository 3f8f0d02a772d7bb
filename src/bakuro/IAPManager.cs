/*
 * Wraps Unibill in-app purchasing behind static methods. SetupIAP first writes the store choice
 * and a SKU list into NorletiaUniConfig, then initialises Unibill and subscribes its events once;
 * later calls only refresh the store. Purchase and restoreTransactions keep the caller's listener
 * in a static field, and Unibill's events go to whichever listener was stored last. Product ids
 * are lowercased in every lookup to match the lowercased ids written into the configuration.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Unibill.Impl;

namespace norletia.unity.bakuro
{
public class IAPManager
{
	private static readonly bool debug = true;
	
	/// <summary>
	/// -1 means not yet detected, 0 Google Play, 1 Amazon; detection runs once and the result is
	/// reused.
	/// </summary>
	private static int useamazon = -1;
	

	/// <summary>
	/// Last state passed to onBillerReady; Purchase and ready treat only CRITICAL_ERROR as
	/// unusable.
	/// </summary>
	private static UnibillState unibillstate;
	
	public interface Listener {
		void onPurchaseSuccess(string productid, string receipt);
		void onPurchaseCancel(string productid);
		void onPurchaseFail(string productid, string error);
	}
	
	

	/// <summary>
	/// Only one purchase listener is held, so starting a second purchase redirects the first one's
	/// results.
	/// </summary>
	private static Listener listener;
	
	public interface RestoreListener {
		void onTransactionsRestored(bool success);
	}
	
	private static RestoreListener restorelistener;


	public static void SetupIAP(List<SKU> skus)
	{
		ConfigSKUS(skus);
		InitializeIAP();		
	}

	public static string getLocalizedPrice(SKU sku)
	{
		if (sku == null)
			return null;	
                
		// Returns null both for a null SKU and when Unibill has no item with the lowercased id.
		PurchasableItem iapitem = Unibiller.GetPurchasableItemById(sku.productid.ToLower());

		if (iapitem != null)
			return iapitem.localizedPriceString;
		
		return null;	
	}
	
	public static void Purchase(SKU sku, Listener _listener)
	{
		if (sku == null)
		{
			// A null SKU fails at once with an empty product id, without replacing the stored
			// listener.
			if (_listener != null)
				_listener.onPurchaseFail(string.Empty, "no item");				
			return;
		}

		listener = _listener;
		
		PurchasableItem iapitem = Unibiller.GetPurchasableItemById(sku.productid.ToLower());

		if (iapitem != null && unibillstate != UnibillState.CRITICAL_ERROR)
		{
			string payload = "**********";
			Unibiller.initiatePurchase(iapitem, payload);
		}
		else
		{
		if (listener != null)
			listener.onPurchaseFail(sku.productid, "no item");
			
		}
	}

	public static bool hasPurchased(SKU sku)
	{
		if (sku == null)
			return false;	
		
		// True once Unibill has recorded at least one purchase of the lowercased id.
		return Unibiller.GetPurchaseCount(sku.productid.ToLower()) > 0;
	}

	public static void restoreTransactions(RestoreListener restorelistener)
	{
		// Only the latest restore listener is notified when onTransactionsRestored fires.
		IAPManager.restorelistener = restorelistener; 
		
		Unibiller.restoreTransactions();
	}
	

	public static bool ready()
	{
		return unibillstate != UnibillState.CRITICAL_ERROR;
	}
	


	public static bool AmazonAppStore()
	{
		return useamazon == 1;
	}

	private static void ConfigSKUS(List<SKU> skus)
	{

		if (useamazon < 0)
		{	
			AndroidJavaObject javaplugin = new AndroidJavaObject("com.norletia.unity.appstoredetect.AmazonStoreDetect");
			
			if (javaplugin != null)
			{
				bool amazoninstaller = javaplugin.CallStatic<bool>("isAmazonStore");
                bool amazonclasses = javaplugin.CallStatic<bool>("hasAmazonClasses");
				if (debug)
					Debug.Log("IAPManager amazoninstaller = " + amazoninstaller + " amazonclasses = " + amazonclasses);		
			
	
				// Google Play is used only when both checks are false; either an Amazon installer
				// or Amazon classes selects Amazon.
				bool useGooglePlay = !amazoninstaller && !amazonclasses;		
				
				useamazon = useGooglePlay? 0 : 1;		
			}	
		}

		
		Unibill.Impl.NorletiaUniConfig.useamazon = useamazon == 1;
		
		// Cleared first so a repeated call replaces the configured list instead of appending
		// duplicates.
		NorletiaUniConfig.skus.Clear();
		
		foreach(SKU sku in skus)
		{
			// Only SKUs with a positive price are configured, each as a non-consumable with empty
			// name, description and platform settings.
			if (sku.price > 0)
			{
			
			Dictionary<string,object> metadata = new Dictionary<string, object>();
			metadata.Add("@purchaseType","NonConsumable");
			metadata.Add("@id",sku.productid.ToLower());
			metadata.Add("name",string.Empty);
			metadata.Add("description",string.Empty);
			
			Dictionary<string,object> platformspecifics = new Dictionary<string, object>();
			metadata.Add("platforms", platformspecifics);

			NorletiaUniConfig.skus.Add(metadata);
			}
		}
		
		Unibill.Impl.NorletiaUniConfig.googlepublickey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
	}
	

		
		
	private static bool hasinitialised = false;
	
	private static void InitializeIAP() {
				
		// With no priced SKUs Unibill is never started, and hasinitialised stays false.
		if (NorletiaUniConfig.skus.Count == 0)
			return;
		
		// Handlers are subscribed only on the first call; a repeat would add them again and
		// deliver each event twice, so later calls refresh the store instead.
		if (hasinitialised)
		{
			Unibiller.RefreshStore();
			return;
		}
		
		hasinitialised = true;
		
        // Attach event handlers.
        Unibiller.onBillerReady              += onBillerReady;
        Unibiller.onTransactionsRestored     += onTransactionsRestored;
        
        // In order to determine why purchases have failed to go through,
        // we can register these generic error handlers.
        Unibiller.onPurchaseCancelled        += onPurchaseCancelled;
        Unibiller.onPurchaseFailed           += onPurchaseFailed;
        
        Unibiller.onPurchaseCompleteEvent    += onPurchaseCompleteEvent;
        Unibiller.onDownloadProgressedEvent  += onDownloadProgressedEvent;
        Unibiller.onDownloadFailedEvent      += onDownloadFailedEvent;
        Unibiller.onDownloadCompletedEvent   += onDownloadCompletedEvent;

		// Kick off the IAP system.
		Unibiller.ForceInitialise();
	}
		
    private static void onBillerReady(UnibillState state) {
        if (debug)
			Debug.Log("onBillerReady:" + state);
		unibillstate = state;
    }
    
    private static void onTransactionsRestored(bool success) {
        if (debug)
			Debug.Log("Transactions restored.");

		if (restorelistener != null)
			restorelistener.onTransactionsRestored(success);
    }
    
    private static void onPurchaseCompleteEvent(PurchaseEvent e) {
		if (debug)
		{
        	Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        	Debug.Log("Receipt received: " + !string.IsNullOrEmpty(e.Receipt));
        	Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, 
            		Unibiller.GetPurchaseCount(e.PurchasedItem)));
		}
		
		if (listener != null)
			listener.onPurchaseSuccess(e.PurchasedItem.Id, e.Receipt);
    }
    
    private static void onPurchaseCancelled(PurchasableItem item) {
        if (debug)
			Debug.Log("Purchase cancelled: " + item.Id);
		
		if (listener != null)
			listener.onPurchaseCancel(item.Id);
    }
    
    private static void onPurchaseFailed(PurchasableItem item) {
        if (debug)
			Debug.Log("Purchase failed: " + item.Id);
		
		// The failure reason is always reported as "unknown" because this event supplies only the
		// item.
		if (listener != null)
			listener.onPurchaseFail(item.Id, "unknown");
    }
    
    private static void onDownloadProgressedEvent(PurchasableItem item, int percent) {
        if (debug)
			Debug.Log(item.Id + " has downloaded " + percent + "%");
    }
    
    private static void onDownloadFailedEvent(PurchasableItem item, string error) {
        if (debug)
			Debug.Log(item.Id + " download failed with error: " + error);
    }
    
    private static void onDownloadCompletedEvent(PurchasableItem item, System.IO.DirectoryInfo location) {
        if (debug)
			Debug.Log(item.Id + " has completed download at " + location);
    }
	
}
}
