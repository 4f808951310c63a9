// Stand-in for the NB wrapper of Unity IAP: the store is closed. Nothing can be bought or restored and
// no setting or date opens it.
using UnityEngine;

public static class NBUnityIAPManager
{
	public const string PROD_INFINITE = "infinite_double_time";

	public static bool IsAvailable()
	{
		return false;
	}

	public static string PriceStrForProd(string prod)
	{
		return "Unavailable";
	}

	public static void BeginPurchase(string prod)
	{
		Debug.Log("IAP: purchase of " + prod + " failed: store unavailable");
		NavController.ShowDialog("Purchase Failed", "The store is currently unavailable. You have not been charged.");
	}

	public static void RestorePurchases()
	{
		Debug.Log("IAP: restore found nothing: store unavailable");
		NavController.ShowDialog("Restore Purchases", "The store is currently unavailable. No purchases were restored.");
	}
}
