// Stand-in for the Unibill billing plug-in and its store (a billing service; not rebuilt). It reads
// the inventory resource (unibillInventory) and answers on later frames. The store answers unpaid:
// every purchase fails and a restore brings back nothing, unless a test's own call to
// Unibiller.AcceptPaymentInTest(true) makes it take payment.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Unibill
{
	public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

	public class PurchasableItem
	{
		public string Id { get; set; }
		public string localizedTitle { get; set; }
		public string localizedDescription { get; set; }
		public string localizedPriceString { get; set; }
		public decimal priceInLocalCurrency { get; set; }
		public string isoCurrencySymbol { get; set; }
		public bool AvailableToPurchase { get; set; } = true;
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; internal set; }
	}

	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem { get; internal set; }
		public string Reason { get; internal set; }
		public string Message { get; internal set; }
	}

	public static class Unibiller
	{
		public static event Action<UnibillState> onBillerReady;
		public static event Action<bool> onTransactionsRestored;
		public static event Action<PurchaseFailedEvent> onPurchaseFailed;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		/// <summary>
		/// Never raised in this stub; Unibill raises it when a purchase is deferred pending
		/// approval.
		/// </summary>
		public static event Action<PurchasableItem> onPurchaseDeferred;

		static PurchasableItem[] items = new PurchasableItem[0];
		static readonly List<string> paid = new List<string>();
		static bool paymentAccepted;

		public static PurchasableItem[] AllPurchasableItems { get { return items; } }

		/// <summary>For tests only: whether the store takes payment.</summary>
		public static void AcceptPaymentInTest(bool accept) { paymentAccepted = accept; }

		internal static void Reset()
		{
			onBillerReady = null;
			onTransactionsRestored = null;
			onPurchaseFailed = null;
			onPurchaseCompleteEvent = null;
			onPurchaseDeferred = null;
			items = new PurchasableItem[0];
			paid.Clear();
			paymentAccepted = false;
		}

		public static void Initialise()
		{
			TextAsset inventory = Resources.Load<TextAsset>("unibillInventory");
			items = JsonSerializer.Deserialize<PurchasableItem[]>(inventory.text);
			Engine.Schedule(0, () =>
			{
				Debug.Log("Unibill: ready with " + items.Length + " items");
				if (onBillerReady != null)
					onBillerReady(UnibillState.SUCCESS);
			});
		}

		public static void initiatePurchase(string purchasableId)
		{
			PurchasableItem item = items.FirstOrDefault(i => i.Id == purchasableId);
			Engine.Schedule(0, () =>
			{
				if (item == null || !paymentAccepted)
				{
					string reason = item == null ? "ITEM_UNAVAILABLE" : "PAYMENT_DECLINED";
					Debug.Log("Unibill: purchase of " + purchasableId + " refused (" + reason + ")");
					if (onPurchaseFailed != null)
						onPurchaseFailed(new PurchaseFailedEvent { PurchasedItem = item ?? new PurchasableItem { Id = purchasableId }, Reason = reason, Message = "unpaid" });
					return;
				}
				paid.Add(purchasableId);
				Debug.Log("Unibill: purchase of " + purchasableId + " paid");
				if (onPurchaseCompleteEvent != null)
					onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item });
			});
		}

		public static void restoreTransactions()
		{
			Engine.Schedule(0, () =>
			{
				Debug.Log("Unibill: restored " + paid.Count + " paid purchases");
				foreach (string id in paid.Distinct().ToList())
				{
					if (onPurchaseCompleteEvent != null)
						onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = items.First(i => i.Id == id) });
				}
				if (onTransactionsRestored != null)
					onTransactionsRestored(true);
			});
		}
	}
}
