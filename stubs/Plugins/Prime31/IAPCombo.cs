// Stands in for Prime31 IAPCombo (the store): every purchase answers unpaid unless a test sets AnswerPaidForTests.
using System;
using UnityEngine;

public class IAPCombo
{
	// Only a test sets this; Host.Reset puts it back.
	public static bool AnswerPaidForTests;

	string[] products = new string[0];

	static IAPCombo() { Host.Resetting += () => AnswerPaidForTests = false; }

	public void init(string[] productIds) { products = productIds; }

	public void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		bool known = Array.IndexOf(products, productId) >= 0, paid = known && AnswerPaidForTests;
		string error = paid ? null : known ? "purchase cancelled" : "unknown product " + productId;
		Debug.Log("purchase " + productId + ": " + (paid ? "paid" : error));
		Host.Post(() => completionHandler(paid, error));
	}
}
