/*
 * Displays one in-app item, looked up in TGInApps.INAPPS by this GameObject's name, across
 * optional title, description, price, owned and not-owned objects, or an error layout when no
 * entry matches. Selection is exclusive among every TGMenuItemButton in the scene and is saved in
 * PlayerPrefs under the GameObject name. After the first frame a coroutine restores the saved
 * selection, or falls back to the serialized default flag when nothing was saved. Selecting passes
 * the bundle to the linked TGMenuBuyButton and raises onMenuItemSelected. Without a buy button, a
 * press starts a purchase directly. Billing events refresh the texts while the button is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using TMPro;

[System.Serializable]
public class TGMenuItemButton : MonoBehaviour
{

	/// <summary>
	/// Reads and writes only the backing field; unlike SetSelected it neither deselects other
	/// buttons, saves to PlayerPrefs nor toggles InAppSelectedImage.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	public bool selected
	{
		get
		{
			return _selected;
		}

		set
		{
			// Only marks the default selection, so the saved one is not overwritten before
			// CheckSelected restores it.
			_selected = value;
		}
	}

	[Header("Default Selection")]
	[SerializeField]
	public bool allowReselection;

	[Header("Optional Menu Button")]
	public TGMenuBuyButton menuBuyButton;
	
	public static event Action<string> onMenuItemSelected;

	[Header("Optional Text||UIBitmapFont||TextMeshPro")]
	public GameObject InAppTitle;
	public GameObject InAppDescription;
	public GameObject InAppPrice;
	public GameObject InAppOwnedText;
	public GameObject InAppNotOwnedText;

	[Header("Optional Images")]
	public GameObject InAppOwnedImage;
	public GameObject InAppNotOwnedImage;
	public GameObject InAppSelectedImage;
	[SerializeField]
	[HideInInspector]
	private bool _selected;

	/// <summary>
	/// For each slot only the first non-null of Text, UIBitmapFont and TextMeshProUGUI is written,
	/// in that order.
	/// </summary>
	private Text text_InAppTitleText = null;
	private Text text_InAppDescription = null;
	private Text text_InAppPrice = null;
	private Text text_InAppOwnedText = null;
	private Text text_InAppNotOwnedText = null;
	private UIBitmapFont uibmp_InAppTitleText = null;
	private UIBitmapFont uibmp_InAppDescription = null;
	private UIBitmapFont uibmp_InAppPrice = null;
	private UIBitmapFont uibmp_InAppOwnedText = null;
	private UIBitmapFont uibmp_InAppNotOwnedText = null;
	private TextMeshProUGUI tmpro_InAppTitleText = null;
	private TextMeshProUGUI tmpro_InAppDescription = null;
	private TextMeshProUGUI tmpro_InAppPrice = null;
	private TextMeshProUGUI tmpro_InAppOwnedText = null;
	private TextMeshProUGUI tmpro_InAppNotOwnedText = null;

	[Header("Optional Texts Strings")]
	public string OwnedString = "Owned";
	public string NotOwnedString = "Buy Now";

	void Start ()
	{
		UpdateComponentLinks();
		// Fills the texts from whatever TGInApps.INAPPS holds now; later changes arrive through
		// onReceivedInApps.
		UpdateInAppText();
		StartCoroutine(CheckSelected());
	}

	IEnumerator CheckSelected()
	{
		// Waiting until the end of the frame lets the scene's buttons finish Start before
		// selections are applied and other buttons are cleared.
		yield return new WaitForEndOfFrame();

		string lastSelection = PlayerPrefs.GetString("MENU_ITEM_BUTTON_LAST_SELECTED", "NONE");

		// "NONE" means nothing was saved. If several buttons carry the default flag, the first
		// coroutine to run saves its own name, so the others then read that name and deselect.
		if ((lastSelection == "NONE" && _selected) || lastSelection == this.gameObject.name)
		{
			SetSelected(true);
		}
		else
		{
			SetSelected(false);
		}
				
		yield return null;
	}

	public void UpdateComponentLinks()
	{
		if (InAppTitle != null)
		{
			text_InAppTitleText = InAppTitle.GetComponent<Text>();
			uibmp_InAppTitleText = InAppTitle.GetComponent<UIBitmapFont>();
			tmpro_InAppTitleText = InAppTitle.GetComponent<TextMeshProUGUI>();
		}

		if (InAppDescription != null)
		{
			text_InAppDescription = InAppDescription.GetComponent<Text>();
			uibmp_InAppDescription = InAppDescription.GetComponent<UIBitmapFont>();
			tmpro_InAppDescription = InAppDescription.GetComponent<TextMeshProUGUI>();
		}

		if (InAppPrice != null)
		{
			text_InAppPrice = InAppPrice.GetComponent<Text>();
			uibmp_InAppPrice = InAppPrice.GetComponent<UIBitmapFont>();
			tmpro_InAppPrice = InAppPrice.GetComponent<TextMeshProUGUI>();
		}

		if (InAppOwnedText != null)
		{
			text_InAppOwnedText = InAppOwnedText.GetComponent<Text>();
			uibmp_InAppOwnedText = InAppOwnedText.GetComponent<UIBitmapFont>();
			tmpro_InAppOwnedText = InAppOwnedText.GetComponent<TextMeshProUGUI>();
		}

		if (InAppNotOwnedText != null)
		{
			text_InAppNotOwnedText = InAppNotOwnedText.GetComponent<Text>();
			uibmp_InAppNotOwnedText = InAppNotOwnedText.GetComponent<UIBitmapFont>();
			tmpro_InAppNotOwnedText = InAppNotOwnedText.GetComponent<TextMeshProUGUI>();
		}
	}

	public void OnEnable()
	{
		// If Billing is null here, the name is logged and the button gets no refresh events; Start
		// still fills it once.
		if (TGTools.Billing != null)
		{
			TGTools.Billing.onReceivedInApps += UpdateInAppText;
			TGTools.Billing.onPurchasedInApp += InAppPurchased;
		}
		else
		{
			Debug.Log("NAO ITI " + this.gameObject.name);
		}
	}

	public void OnDisable()
	{
		if (TGTools.Billing != null)
		{
			TGTools.Billing.onReceivedInApps -= UpdateInAppText;
			TGTools.Billing.onPurchasedInApp -= InAppPurchased;
		}
	}

	void SetSelected(bool selectedcheck)
	{
		this._selected = selectedcheck;
		if (selectedcheck)
		{
			// Other buttons are matched by GameObject name, so a button with the same name as this
			// one is skipped and keeps its state; SetSelected(false) does not search again, so
			// there is no recursion.
			TGMenuItemButton[] allOthers = FindObjectsOfType<TGMenuItemButton>();
			foreach (TGMenuItemButton menu in allOthers)
			{
				if (menu.name != this.gameObject.name)
				{
					menu.SetSelected(false);
				}
			}

			// One key is shared by all buttons, so the latest selection replaces any earlier one
			// and is restored on the next run.
			PlayerPrefs.SetString("MENU_ITEM_BUTTON_LAST_SELECTED", this.gameObject.name);
			PlayerPrefs.Save();

			if (menuBuyButton != null)
			{
				// Keeps the buy button's label and target bundle in step with the selection.
				menuBuyButton.SetInApp(this.gameObject.name);
			}

			if (onMenuItemSelected != null)
			{
				onMenuItemSelected(this.gameObject.name);
			}

		}

		if (InAppSelectedImage != null)
		{
			InAppSelectedImage.SetActive(selectedcheck);
		}

	}

	/// <summary>
	/// Uses the first entry whose bundle equals the GameObject name; with no match the error layout
	/// is shown instead.
	/// </summary>
	public void UpdateInAppText()
	{
        foreach (TGInAppPurchase inapp in TGInApps.INAPPS)
        {
            if (inapp.bundle == this.gameObject.name)
            {
				SetButtonTexts(inapp);
				return;
            }
        }

		SetButtonTextError();
		return;
	}

	/// <summary>
	/// Other bundles are ignored; if the name has no entry, the current display stays as it is
	/// rather than switching to the error layout.
	/// </summary>
	public void InAppPurchased(string bundle)
	{
		if (bundle == this.gameObject.name)
		{
            foreach (TGInAppPurchase inapp in TGInApps.INAPPS)
            {
				if (inapp.bundle == this.gameObject.name)
				{
					SetButtonTexts(inapp);
					return;
				}
			}
		}
	}

	public void OnButtonPressed()
	{
		// This check comes before the purchase branch, so a selected button without a buy button
		// (for example through the default flag) cannot start a purchase unless allowReselection
		// is set.
		if (!allowReselection && _selected)
		{
			return;
		}

		if (menuBuyButton == null)
		{
			TGTools.Billing.StartItemPurchase(this.gameObject.name);
		}
		else
		{
			SetSelected(true);
		}
	}

	/// <summary>
	/// Rebuilds the whole display from one entry. The price is hidden once the item is owned, the
	/// owned and not-owned parts are toggled against each other, and the selection image follows
	/// the selected flag.
	/// </summary>
	public void SetButtonTexts(TGInAppPurchase inapp)
	{
		if (text_InAppTitleText != null)
		{
			text_InAppTitleText.text = inapp.title;
		}
		else if (uibmp_InAppTitleText != null)
		{
			uibmp_InAppTitleText.text = inapp.title;
		}
		else if (tmpro_InAppTitleText != null)
		{
			tmpro_InAppTitleText.text = inapp.title;
		}

		if (text_InAppDescription != null)
		{
			// Re-activated because SetButtonTextError hides the description.
			text_InAppDescription.gameObject.SetActive(true);
			text_InAppDescription.text = inapp.description;
		}
		else if (uibmp_InAppDescription != null)
		{
			uibmp_InAppDescription.gameObject.SetActive(true);
			uibmp_InAppDescription.text = inapp.description;
		}
		else if (tmpro_InAppDescription != null)
		{
			tmpro_InAppDescription.gameObject.SetActive(true);
			tmpro_InAppDescription.text = inapp.description;
		}

		if (text_InAppPrice != null)
		{
			text_InAppPrice.text = inapp.priceText;
			text_InAppPrice.gameObject.SetActive(!inapp.purchased);
		}
		else if (uibmp_InAppPrice != null)
		{
			uibmp_InAppPrice.text = inapp.priceText;
			uibmp_InAppPrice.gameObject.SetActive(!inapp.purchased);
		}
		else if (tmpro_InAppPrice != null)
		{
			tmpro_InAppPrice.text = inapp.priceText;
			tmpro_InAppPrice.gameObject.SetActive(!inapp.purchased);
		}

		if (text_InAppOwnedText != null)
		{
			// The owned text is written only when owned; otherwise the object is just hidden and
			// keeps its old text.
			if (inapp.purchased)
			{
				text_InAppOwnedText.text = OwnedString;
			}
			text_InAppOwnedText.gameObject.SetActive(inapp.purchased);
		}
		else if (uibmp_InAppOwnedText != null)
		{
			if (inapp.purchased)
			{
				uibmp_InAppOwnedText.text = OwnedString;
			}
			uibmp_InAppOwnedText.gameObject.SetActive(inapp.purchased);
		}
		else if (tmpro_InAppOwnedText != null)
		{
			if (inapp.purchased)
			{
				tmpro_InAppOwnedText.text = OwnedString;
			}
			tmpro_InAppOwnedText.gameObject.SetActive(inapp.purchased);
		}

		if (text_InAppNotOwnedText != null)
		{
			if (!inapp.purchased)
			{
				text_InAppNotOwnedText.text = NotOwnedString;
				text_InAppNotOwnedText.gameObject.SetActive(true);
			}
			// The item's owned flag alone decides whether the not-owned text ends up visible.
			text_InAppNotOwnedText.gameObject.SetActive(!inapp.purchased);
		}
		else if (uibmp_InAppNotOwnedText != null)
		{
			if (!inapp.purchased)
			{
				uibmp_InAppNotOwnedText.text = NotOwnedString;
				uibmp_InAppNotOwnedText.gameObject.SetActive(true);
			}
			uibmp_InAppNotOwnedText.gameObject.SetActive(!inapp.purchased);
		}
		else if (tmpro_InAppNotOwnedText != null)
		{
			if (!inapp.purchased)
			{
				tmpro_InAppNotOwnedText.text = NotOwnedString;
				tmpro_InAppNotOwnedText.gameObject.SetActive(true);
			}
			tmpro_InAppNotOwnedText.gameObject.SetActive(!inapp.purchased);
		}

		if (InAppOwnedImage != null)
		{
			InAppOwnedImage.SetActive(inapp.purchased);
		}

		if (InAppNotOwnedImage != null)
		{
			InAppNotOwnedImage.SetActive(!inapp.purchased);
		}

		if (InAppSelectedImage != null)
		{
			// Reads the property, which mirrors _selected, so a refresh keeps the selection mark.
			InAppSelectedImage.SetActive(selected);
		}

	}

	/// <summary>
	/// Shows the marker text and the GameObject name in the title so the unmatched bundle can be
	/// identified, and hides every other slot, including the selection image, while leaving
	/// _selected unchanged.
	/// </summary>
	public void SetButtonTextError()
	{
		if (text_InAppTitleText != null)
		{
			text_InAppTitleText.text = "INAPP NOT FOUND\n" + this.gameObject.name;
		}
		else if (uibmp_InAppTitleText != null)
		{
			uibmp_InAppTitleText.text = "INAPP NOT FOUND\n" + this.gameObject.name;
		}
		else if (tmpro_InAppTitleText != null)
		{
			tmpro_InAppTitleText.text = "INAPP NOT FOUND\n" + this.gameObject.name;
		}

		if (text_InAppDescription != null)
		{
			text_InAppDescription.gameObject.SetActive(false);
		}
		else if (uibmp_InAppDescription != null)
		{
			uibmp_InAppDescription.gameObject.SetActive(false);
		}
		else if (tmpro_InAppDescription != null)
		{
			tmpro_InAppDescription.gameObject.SetActive(false);
		}

		if (text_InAppPrice != null)
		{
			text_InAppPrice.gameObject.SetActive(false);
		}
		else if (uibmp_InAppPrice != null)
		{
			uibmp_InAppPrice.gameObject.SetActive(false);
		}
		else if (tmpro_InAppPrice != null)
		{
			tmpro_InAppPrice.gameObject.SetActive(false);
		}

		if (text_InAppOwnedText != null)
		{
			text_InAppOwnedText.gameObject.SetActive(false);
		}
		else if (uibmp_InAppOwnedText != null)
		{
			uibmp_InAppOwnedText.gameObject.SetActive(false);
		}
		else if (tmpro_InAppOwnedText != null)
		{
			tmpro_InAppOwnedText.gameObject.SetActive(false);
		}

		if (text_InAppNotOwnedText != null)
		{
			text_InAppNotOwnedText.gameObject.SetActive(false);
		}
		else if (uibmp_InAppNotOwnedText != null)
		{
			uibmp_InAppNotOwnedText.gameObject.SetActive(false);
		}
		else if (tmpro_InAppNotOwnedText != null)
		{
			tmpro_InAppNotOwnedText.gameObject.SetActive(false);
		}

		if (InAppOwnedImage != null)
		{
			InAppOwnedImage.SetActive(false);
		}

		if (InAppNotOwnedImage != null)
		{
			InAppNotOwnedImage.SetActive(false);
		}

		if (InAppSelectedImage != null)
		{
			InAppSelectedImage.SetActive(false);
		}
	}
}
