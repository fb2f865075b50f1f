using UnityEngine;
using Unibill;

public class TGUnibill : MonoBehaviour
{
    void Start()
    {
		DontDestroyOnLoad (gameObject);

        // Without the inventory resource nothing is subscribed and Initialise is never called, so
        // no billing events arrive.
        if (Resources.Load("unibillInventory") == null)
        {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            return;
        }


        // subscribe to events
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchased;
        Unibiller.onPurchaseDeferred += onDeferred;

        // Kick off the communication process with Unibill.
        // This will trigger the onBillerReady event when complete.
        Unibiller.Initialise();
    }

    // called when Unibiller has completed initialising
    private void onBillerReady(UnibillState state)
    {
		// Any state other than CRITICAL_ERROR still pushes prices to TGBilling.
		if (state != UnibillState.CRITICAL_ERROR) {
			string bundleIso = string.Empty;
			foreach (PurchasableItem prod in Unibiller.AllPurchasableItems) {
				string price = prod.priceInLocalCurrency.ToString ();
				float f = float.Parse (price);

				// Only the last dot-separated segment is used as the key, e.g. "a.b.c" becomes
				// "c".
				string[] productsTokenized = prod.Id.Split('.');
				TGTools.Billing.UpdateInAppPrice (productsTokenized [productsTokenized.Length - 1], prod.localizedTitle, prod.localizedDescription, prod.localizedPriceString, f, prod.AvailableToPurchase);

				// bundleIso ends up as the currency of the last product that has one, or empty if
				// none do.
				if (prod.isoCurrencySymbol != string.Empty)
					bundleIso = prod.isoCurrencySymbol.Trim ();
			}

			// Called once after all prices are updated, even when the product list is empty.
			TGTools.Billing.ReceivedInApps (bundleIso);
		}
    }


    // called when purchases have been restored. This event is only triggered on Apple and
    // you should wire up your restore button to the restoreTransactions method
    private void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    // Called when a purchase completes. 
    private void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);

		string[] productsTokenized = e.PurchasedItem.Id.Split('.');
		string bundleProduct = productsTokenized[productsTokenized.Length - 1];

		// Every INAPPS entry whose bundle matches is marked purchased, not just the first.
		foreach (TGInAppPurchase iap in TGInApps.INAPPS) {
			if (bundleProduct == iap.bundle){
				TGTools.Billing.SetPurchasedInApp (iap);
			}
		}
    }
    private void onDeferred(PurchasableItem item)
    {
        Debug.Log("Purchase deferred blud: " + item.Id);
    }

    // called when a purchase fails
    private void onFailed(PurchaseFailedEvent e)
    {
        Debug.Log("Purchase failed: " + e.Message + " -> " + e.Reason + " -> " + e.PurchasedItem.Id);
    }

    // Called to start the purchase of the given item.
    public void StartUnibillPurchase(string fullBundleID)
    {
        Debug.Log("START PURCHASE -> " + fullBundleID);
        // Takes the full product id, not the trimmed suffix used as the key elsewhere.
        Unibiller.initiatePurchase(fullBundleID);
    }

    public void RestorePurchases ()
    {
        Unibiller.restoreTransactions();
    }
	
}
