// Stand-in for the store's billing (in-app purchases): no store is reached and nothing is charged.
// A purchase answers unpaid and grants nothing. Only a test's own call to AnswerPaid makes the next
// purchase answer paid; then the store records the product (PlayerPrefs "Item_" + product = 1), as a
// store keeps what was bought, and the DataController's grant named after the product runs.
using System;
using UnityEngine;

namespace EngineStandIn
{
	public static class Billing
	{
		static bool paid;

		/// <summary>For a test only: the next purchase answers paid.</summary>
		public static void AnswerPaid() => paid = true;

		/// <summary>Asks to buy a product and prints the answer; when paid, records it and runs the grant of that name. Returns whether it was paid.</summary>
		public static bool Purchase(string product)
		{
			bool answer = paid;
			paid = false;
			Console.WriteLine("[billing] " + product + (answer ? ": paid" : ": not paid, nothing granted"));
			if (!answer) return false;
			PlayerPrefs.SetInt("Item_" + product, 1);
			GameObject.FindWithTag("DataController").SendMessage(product);
			return true;
		}
	}
}
