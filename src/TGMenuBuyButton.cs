/*
 * Shows a label for one in-app item and acts on a press: owned items show playString and raise
 * onPlayPressed, and unowned items show "prefix price suffix" and start a purchase through
 * TGTools.Billing. SetInApp looks the bundle up in TGInApps.INAPPS and remembers it along with its
 * owned flag. OnButtonPressed uses that remembered state. A purchase event for the same bundle
 * runs SetInApp again, so the label and background switch to the owned state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class TGMenuBuyButton : MonoBehaviour
{
	[Header("Optional Text||UIBitmapFont||TextMeshPro")]
	public GameObject InAppPrice;
	[Header("Optional Owned Background Image")]
	public Sprite ownedBackgroundImage;
	
	public static event Action<string> onPlayPressed;

	/// <summary>
	/// Only one label is ever written, the first non-null in the order Text, UIBitmapFont,
	/// TextMeshProUGUI.
	/// </summary>
	private Text text_InAppPrice = null;
	private UIBitmapFont uibmp_InAppPrice = null;
	private TextMeshProUGUI tmpro_InAppPrice = null;

	[Header("Optional Texts Strings")]
	public string playString = "Play";
	public string buyPrefixString = "Buy";
	public string buySufixString = "now!";

	string lastInappSelected = null;
	bool alreadyPurchased = false;

	Image backgroundImage;
	/// <summary>
	/// Captured when links are resolved and put back for unowned items, so the swap to
	/// ownedBackgroundImage can be undone.
	/// </summary>
	Sprite oldBackgroundImage;

	void Start ()
	{
		UpdateComponentLinks();
		if (TGTools.Billing != null)
		{
			// If Billing is null at Start, no purchase events reach this button and the label
			// changes only through SetInApp.
			TGTools.Billing.onPurchasedInApp += InAppPurchased;
		}
	}

	void UpdateComponentLinks()
	{
		if (InAppPrice)
		{
			text_InAppPrice = InAppPrice.GetComponent<Text>();
			uibmp_InAppPrice = InAppPrice.GetComponent<UIBitmapFont>();
			tmpro_InAppPrice = InAppPrice.GetComponent<TextMeshProUGUI>();
		}

		backgroundImage = this.GetComponent<Image>();

		if (backgroundImage != null)
		{
			oldBackgroundImage = backgroundImage.sprite;
		}
	}

	public void InAppPurchased(string bundle)
	{
		// Purchases of any other bundle are ignored, so only the item currently shown is
		// refreshed.
		if (bundle == lastInappSelected)
		{
			SetInApp(bundle);
		}
	}

	public void OnDestroy()
	{
		if (TGTools.Billing != null)
		{
			TGTools.Billing.onPurchasedInApp -= InAppPurchased;
		}
	}

	public void SetInApp(string bundle)
	{
		// Links are resolved on demand, so a call that arrives before this object's Start still
		// finds its label.
		if (text_InAppPrice == null && uibmp_InAppPrice == null && tmpro_InAppPrice == null)
		{
			UpdateComponentLinks();
		}

		// When no entry matches, nothing changes and the previously selected bundle stays in
		// effect.
		foreach (TGInAppPurchase inapp in TGInApps.INAPPS)
		{
			if (inapp.bundle == bundle)
			{
				lastInappSelected = bundle;

				alreadyPurchased = inapp.purchased;

				if (inapp.purchased)
				{
					if (text_InAppPrice != null)
					{
						text_InAppPrice.text = playString;
					}
					else if (uibmp_InAppPrice != null)
					{
						uibmp_InAppPrice.text = playString;
					}
					else if (tmpro_InAppPrice != null)
					{
						tmpro_InAppPrice.text = playString;
					}

					if (ownedBackgroundImage != null && backgroundImage != null)
					{
						backgroundImage.sprite = ownedBackgroundImage;
					}
				}
				else
				{
					// Only the two strings' own ends are trimmed; with prefix "Buy", price "$0.99"
					// and suffix "now!" the label is "Buy $0.99 now!", and an empty prefix gives "
					// $0.99 now!".
					string s = buyPrefixString.Trim() + " " + inapp.priceText + " " + buySufixString.Trim();

					if (text_InAppPrice != null)
					{
						text_InAppPrice.text = s;
					}
					else if (uibmp_InAppPrice != null)
					{
						uibmp_InAppPrice.text = s;
					}
					else if (tmpro_InAppPrice != null)
					{
						tmpro_InAppPrice.text = s;
					}

					// Restoring needs both sprites present, matching the condition under which the
					// owned sprite was set.
					if (ownedBackgroundImage != null && backgroundImage != null)
					{
						backgroundImage.sprite = oldBackgroundImage;
					}

				}

				break;
			}
		}
	}

	public void OnButtonPressed()
	{
		// Presses do nothing until SetInApp has matched a bundle.
		if (lastInappSelected != null)
		{
			if (alreadyPurchased)
			{
				if (onPlayPressed != null)
				{
					onPlayPressed(lastInappSelected);
				}
			}
			else
			{
				TGTools.Billing.StartItemPurchase(lastInappSelected);
			}
		}
	}

}
