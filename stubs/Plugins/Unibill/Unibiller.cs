// Stand-in for Unibill, the in-app billing plug-in (billing is not rebuilt): the store lists the items of
// Unibill.Impl.NorletiaUniConfig, every purchase answers unpaid, counts stay 0 and a restore restores
// nothing. Only a test's own call to recordPurchase can make a count.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unibill.Impl;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
	public PurchasableItem(string id, string name)
	{
		Id = id;
		this.name = name;
	}

	public string Id { get; private set; }

	public string name { get; private set; }

	public string localizedPriceString { get { return "$0.99"; } }
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }

	public string Receipt { get; private set; }
}

public static class Unibiller
{
	static List<PurchasableItem> items = new List<PurchasableItem>();
	static readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseFailed;
#pragma warning disable 67
	// Unpaid billing never cancels, completes or downloads.
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem, int> onDownloadProgressedEvent;
	public static event Action<PurchasableItem, string> onDownloadFailedEvent;
	public static event Action<PurchasableItem, DirectoryInfo> onDownloadCompletedEvent;
#pragma warning restore 67

	public static void ForceInitialise()
	{
		RefreshStore();
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static void RefreshStore()
	{
		items = NorletiaUniConfig.skus.Select(m => new PurchasableItem((string)m["@id"], (string)m["name"])).ToList();
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return items.FirstOrDefault(i => i.Id == id);
	}

	public static void initiatePurchase(PurchasableItem item, string developerPayload = "")
	{
		if (onPurchaseFailed != null) onPurchaseFailed(item);
	}

	public static int GetPurchaseCount(string id)
	{
		int count;
		return purchases.TryGetValue(id, out count) ? count : 0;
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return GetPurchaseCount(item.Id);
	}

	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null) onTransactionsRestored(true);
	}

	/// <summary>For tests only: counts a purchase of the item as the store would after payment.</summary>
	public static void recordPurchase(string id)
	{
		purchases[id] = GetPurchaseCount(id) + 1;
	}
}
