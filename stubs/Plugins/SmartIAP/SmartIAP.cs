// Stand-in for NeatPlug SmartIAP (SmartIAP, SmartIAPAgent, SmartIAPItem, SmartIAPReceipt): the store answers
// unpaid. A purchase never completes on its own; only a test's own call may deliver a receipt.
using System;
using System.Collections;
using UnityEngine;

public class SmartIAP
{
	static readonly SmartIAP instance = new SmartIAP();
	public static SmartIAP Instance() => instance;

	// No store prices offline: the game shows its own price.
	public SmartIAPItem GetItemInfo(string sku) => null;

	public void Purchase(string sku) => Debug.Log("SmartIAP: purchase of " + sku + " requested; no store offline, it does not complete");

	public void RestoreCompletedTransactions() => Debug.Log("SmartIAP: restore requested; no store offline, nothing restored");

	// Only logs: raising OnItemDataReady here would re-enter SmartIAPAgentAndroidFixer's handler.
	public void RefreshItems(string[] consumableSkus, string[] nonconsumableSkus, string[] subscriptionSkus, string[] samsungSkusMap)
	{
		Debug.Log("SmartIAP: refresh of " + Count(consumableSkus) + " consumable, " + Count(nonconsumableSkus) + " non-consumable, "
			+ Count(subscriptionSkus) + " subscription items requested; no store offline");
	}

	static int Count(string[] skus) => skus == null ? 0 : skus.Length;
}

#pragma warning disable 0067 // OnItemDataReady: no offline store raises it
public class SmartIAPAgent : MonoBehaviour
{
	public string[] consumableProductSkus = new string[0];
	public string[] nonconsumableProductSkus = new string[0];
	public string[] subscriptionProductSkus = new string[0];
	public string[] samsungSkusMap = new string[0];

	public static event Action OnItemDataReady;
	public static event Action<string> OnItemDataFailed;
	public static event Action<SmartIAPReceipt> OnPurchaseCompleted;

	// Offline the store never answers with item data: the frame after Start (so listeners on this object
	// have subscribed) the agent reports the failure once.
	void Start()
	{
		StartCoroutine(ReportStoreUnavailable());
	}

	IEnumerator ReportStoreUnavailable()
	{
		yield return null;
		Debug.Log("SmartIAP: item data not available (no store offline)");
		if (OnItemDataFailed != null)
			OnItemDataFailed("store not available offline");
	}

	// Host hook for tests: only a test's own call may deliver a receipt; the stand-in never does by itself.
	public static void DeliverReceiptForTest(string sku)
	{
		Debug.Log("SmartIAP: test delivers a receipt for " + sku);
		if (OnPurchaseCompleted != null)
			OnPurchaseCompleted(new SmartIAPReceipt { sku = sku });
	}
}

public class SmartIAPItem
{
	public string formattedPrice;
}

public class SmartIAPReceipt
{
	public string sku;
}
