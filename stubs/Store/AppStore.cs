// Stand-in for the app store plug-in the game buys through (PurchasableItem, AppStore): knows the
// products it is given and answers their prices; every purchase answers unpaid unless a test's own
// call set it to pay; a restore finds nothing owned.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class PurchasableItem
{
	public string Id;
	public decimal Price;
	public string localizedPriceString { get { return AppStore.CurrencySymbol + Price.ToString("0.00", CultureInfo.InvariantCulture); } }
}

public static class AppStore
{
	public const string CurrencySymbol = "$";
	static List<PurchasableItem> items = new List<PurchasableItem>();

	/// <summary>Set only by a test's own call: purchases are paid while it is true.</summary>
	public static bool TestPays;

	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<bool> onTransactionsRestored;

	public static bool Ready { get; private set; }

	public static void Initialise(IEnumerable<PurchasableItem> products)
	{
		items = products.ToList();
		Ready = true;
	}

	public static PurchasableItem GetPurchasableItemById(string id) { return items.FirstOrDefault(i => i.Id == id); }

	public static void InitiatePurchase(PurchasableItem item)
	{
		if (item != null && TestPays && onPurchaseComplete != null) onPurchaseComplete(item);
	}

	public static void RestoreTransactions()
	{
		if (onTransactionsRestored != null) onTransactionsRestored(true);
	}
}
