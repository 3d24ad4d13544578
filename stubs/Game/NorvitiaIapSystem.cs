// Stand-in for the app stores' billing (Google Play, Amazon, Apple, Windows Store) behind NorvitiaIapSystem: there is no store here,
// so it answers unpaid: nothing is owned, no price is known, a purchase or a restore ends with nothing bought.
// Only a test may set AnswerPaidForTests; then a purchase is paid and owned (the player's start clears both, as a new process would).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NorvitiaIapSystem
{
	public const float ANSWER_DELAY = 3f;		// the store's answer comes after this many game seconds

	public static NorvitiaIapSystem Instance = new NorvitiaIapSystem();
	public static bool AnswerPaidForTests = false;
	public static List<string> owned = new List<string>();

	public void Setup(NorvitiaPlatform platform)
	{
		Debug.Log("Store: setup for " + NorvitiaPlatform.platformType);
	}

	// At start: tell the game what is owned
	public void UpdatePurchasedItems()
	{
		foreach (string id in owned)
		{
			Globals.admin.buyBehaviour.PurchasedPack(id);
		}
	}

	public string GetItemPrice(string id)
	{
		return null;
	}

	public void BuyItem(string id)
	{
		Globals.admin.buyBehaviour.StartCoroutine(Answer(id, false));
	}

	public void RestoreItems()
	{
		Globals.admin.buyBehaviour.StartCoroutine(Answer(null, true));
	}

	IEnumerator Answer(string id, bool restoring)
	{
		yield return new WaitForSeconds(ANSWER_DELAY);
		BuyBehaviour buy = Globals.admin.buyBehaviour;
		if (AnswerPaidForTests && (id != null || owned.Count > 0))
		{
			if (id != null && !owned.Contains(id)) owned.Add(id);
			Debug.Log("Store: " + (restoring ? "restored " + string.Join(",", owned) : "paid " + id));
			buy.PurchaseWasSuccessful(restoring);
		}
		else
		{
			Debug.Log("Store: " + (restoring ? "nothing to restore" : "not paid " + id));
		}
		buy.FinishThePurchase();
	}

	public void ClosedMessageBox(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		Debug.Log("Store: purchase confirmed " + result);
	}
}
