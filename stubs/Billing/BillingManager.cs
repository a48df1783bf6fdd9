// Stand-in for the in-app billing plugin (BillingManager): records requests; no purchase is ever paid.
using System.Collections.Generic;
using UnityEngine;

public static class BillingManager
{
	public static bool initialized;
	public static readonly List<string> requested = new List<string>();

	public static void init() { initialized = true; }

	public static void purchase(string productId)
	{
		requested.Add(productId);
		Debug.Log("Billing: purchase of " + productId + " requested, not paid");
	}
}
