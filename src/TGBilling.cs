using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Store front for the in-app catalogue in TGInApps.INAPPS. Purchase state, cached store texts and
/// currency balances live in PlayerPrefs, so they survive restarts.
/// </summary>
public class TGBilling : MonoBehaviour
{

	/// <summary>
	/// Static, so one TGUnibill is shared by every TGBilling instance. Only the first Start adds
	/// the component.
	/// </summary>
	public static TGUnibill unibill = null;
	public bool currencyIsPrefix = false;

	/// <summary>
	/// Canvas que aparece caso tenha algum in-app não encontrado no marketplace
	/// </summary>
	public Canvas inAppNotFoundCanvas;

	/// <summary>
	/// Keyed by bundle. Start throws on a duplicate bundle in INAPPS, so every bundle must be
	/// unique.
	/// </summary>
	private Dictionary<string, TGInAppPurchase> InAppsDictionary;

	public string separadorMilhar = string.Empty;	// separadorMilhar
	public string separadorDecimal = string.Empty;	// separadorDecimal
	public string currencySymbol = string.Empty;	// currencySymbol
	public NumberFormatInfo numberFormatInfo = new NumberFormatInfo();

	private CultureInfo cultureInfo;


	public event Action							 onReceivedInApps;
	public event Action<string>					 onPurchasedInApp;
	public event Action<TGInAppsCurrencyName, float> onUpdateCurrency;


	// Use this for initialization
	void Start()
	{
		InAppsDictionary = new Dictionary<string, TGInAppPurchase>();
		for (int i = 0; i < TGInApps.INAPPS.Length; i++)
		{
			// Dictionary.Add throws ArgumentException if two catalogue entries share a bundle.
			InAppsDictionary.Add(TGInApps.INAPPS[i].bundle, TGInApps.INAPPS[i]);
		}

		// para não aparecer caso tudo esteja ok
		inAppNotFoundCanvas.gameObject.SetActive(false);


		// -------------------------------------------------------------------------------
		// ---------  FILLING INAPP CONFIGURATIONS with specific's begin configs ---------
		// ---- you can change this to check with your SAVE DATA and your INAPP DATA -----
		// -------------------------------------------------------------------------------

		// Fill user first currency values (must be before FillInAppWithPreviousData)
		FillInAppConsumable();

		// Must run after FillInAppConsumable. It also fires ReceivedInApps with no currency, so
		// listeners get the cached values before the store answers.
		FillInAppWithPreviousData();

		if (unibill == null)
		{
			// The component is added to this GameObject. If that object is destroyed, the static
			// reference becomes a destroyed Unity object.
			unibill = gameObject.AddComponent<TGUnibill>();
		}
	}

	// START THE INAPPCONSUMABLE's CURRENCY WITH INITIAL VALUE
	void FillInAppConsumable()
	{
		// GIVE ONLY ON FIRST TIME FOR USER - by version
		if (!PlayerPrefs.HasKey("INAPP_CONSUMABLE_STARTED" + TGBuildConfig.BUILD_VERSION))
		{
			// The flag key includes BUILD_VERSION. Each new build version grants the start amounts
			// again, on top of the existing balance.
			PlayerPrefs.SetInt("INAPP_CONSUMABLE_STARTED" + TGBuildConfig.BUILD_VERSION, 1);

			for (int i = 0; i < TGInApps.INAPPS.Length; i++)
			{
				if (TGInApps.INAPPS[i].purchaseType == TGPurchaseType.Consumable)
				{
					// always ADD because the user can bye many times the same CONSUMABLE
					float amount = GetCurrencyAmount(TGInApps.INAPPS[i].currencyName) + TGInApps.INAPPS[i].currencyStartAmount;
					// Several consumables can share one currencyName. Each one adds its start
					// amount, so three entries with 100 each give 300.
					SetCurrentyAmount(TGInApps.INAPPS[i].currencyName, amount);
				}
			}

			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// After checkout with billing -- we need to put previous product data into the game
	/// </summary>
	void FillInAppWithPreviousData()
	{
		// only on first time for user - by version
		if (!PlayerPrefs.HasKey("INAPP_PRODUCTS_STARTED" + TGBuildConfig.BUILD_VERSION))
		{
			// Also keyed by build version. Items marked purchased in the catalogue are applied
			// again on every new version.
			PlayerPrefs.SetInt("INAPP_PRODUCTS_STARTED" + TGBuildConfig.BUILD_VERSION, 1);
			for (int i = 0; i < TGInApps.INAPPS.Length; i++)
			{
				if (TGInApps.INAPPS[i].purchased == true)
				{
					// For a consumable this grants currencyPurchaseAmount and clears purchased, so
					// a consumable marked purchased becomes a one-time gift per version.
					SetPurchasedInApp(TGInApps.INAPPS[i]);
				}
			}
			PlayerPrefs.Save();
		}

		// -------  FILLING INAPP CONFIGURATIONS with specific's end configs  -------
		// -------------------------------------------------------------------------

		for (int i = 0; i < TGInApps.INAPPS.Length; i++)
		{
			// Cached store values from UpdateInAppPrice override the catalogue defaults until the
			// store reports again.
			if (PlayerPrefs.HasKey("INAPP_TITLE_" + TGInApps.INAPPS[i].bundle))
			{
				TGInApps.INAPPS[i].title = PlayerPrefs.GetString("INAPP_TITLE_" + TGInApps.INAPPS[i].bundle);
			}

			if (PlayerPrefs.HasKey("INAPP_DESCRIPTION_" + TGInApps.INAPPS[i].bundle))
			{
				TGInApps.INAPPS[i].description = PlayerPrefs.GetString("INAPP_DESCRIPTION_" + TGInApps.INAPPS[i].bundle);
			}

			if (PlayerPrefs.HasKey("INAPP_PRICE_" + TGInApps.INAPPS[i].bundle))
			{
				TGInApps.INAPPS[i].price = PlayerPrefs.GetFloat("INAPP_PRICE_" + TGInApps.INAPPS[i].bundle);
			}

			if (PlayerPrefs.HasKey("INAPP_PRICE_TEXT_" + TGInApps.INAPPS[i].bundle))
			{
				TGInApps.INAPPS[i].priceText = PlayerPrefs.GetString("INAPP_PRICE_TEXT_" + TGInApps.INAPPS[i].bundle);
			}

			if (PlayerPrefs.HasKey("INAPP_PACK_ITEMS_PRICE_TEXT_" + TGInApps.INAPPS[i].bundle))
			{
				TGInApps.INAPPS[i].packItemsPriceText = PlayerPrefs.GetString("INAPP_PACK_ITEMS_PRICE_TEXT_" + TGInApps.INAPPS[i].bundle);
			}

			if (PlayerPrefs.HasKey("INAPP_PACK_DISCOUNT_TEXT_" + TGInApps.INAPPS[i].bundle))
			{
				TGInApps.INAPPS[i].packDiscountText = PlayerPrefs.GetString("INAPP_PACK_DISCOUNT_TEXT_" + TGInApps.INAPPS[i].bundle);
			}


			if (!TGInApps.INAPPS[i].purchased)
			{
				// This only ever sets purchased to true. A catalogue default of true is never
				// cleared by a stored 0.
				TGInApps.INAPPS[i].purchased = PlayerPrefs.GetInt("INAPP_PURCHASED_" + TGInApps.INAPPS[i].bundle) == 0 ? false : true;
			}
		}

		// chama mesmo que não esteja disponível para mostrar o quer for aparecer
		ReceivedInApps();
	}

	/// <summary>
	/// Starts the remove ads purchase.
	/// </summary>
	public void StartRemoveAdsPurchase()
	{
		// packall remove ADS
		StartItemPurchase("premiumclub");
	}

	/// <summary>
	/// Inicia o processo para efetuar a compra de um produto
	/// </summary>
	/// <param name="bundle">Informar o nome da compra sem o packageName</param>
	public void StartItemPurchase(string bundle)
	{
		// The store id is FULL_BUNDLE_ID + "." + bundle. Catalogue bundles hold only the short
		// suffix.
		unibill.StartUnibillPurchase(TGBuildConfig.FULL_BUNDLE_ID + "." + bundle);
	}

	/// <summary>
	/// Inicia o processo de restaurar compras feitas no dispositivo
	/// </summary>
	public void RestorePurchases()
	{
		unibill.RestorePurchases();
	}

	/// <summary>
	/// Uma compra foi efetuada e seus efeitos já poderão ser aplicados
	/// </summary>
	/// <param name="inapp">Compra a ser processada</param>
	public void SetPurchasedInApp(TGInAppPurchase inapp)
	{
		// Both bundles remove ads. Packall also grants premiumclub through a recursive call, and
		// GetInApp throws KeyNotFoundException if premiumclub is not in the catalogue.
		if (inapp.bundle == "packall" ||
			inapp.bundle == "premiumclub")
		{
			PlayerPrefs.SetInt("PURCHASED_REMOVE_ADS", 1);
			PlayerPrefs.Save();
			TGTools.Ads.HideBanner();

			// if is packall then is premiumclub too
			if (inapp.bundle == "packall")
			{
				SetPurchasedInApp(GetInApp("premiumclub"));
			}
		}

		for (int i = 0; i < TGInApps.INAPPS.Length; i++)
		{
			// update the restored purchase
			if (inapp.bundle == TGInApps.INAPPS[i].bundle)
			{
				TGInApps.INAPPS[i].purchased = true;
				// For a consumable this adds currency and resets purchased to false. Calling it
				// once per purchase is what keeps balances right.
				CallOnPurchasedInApp(TGInApps.INAPPS[i]);
			}


			// apply to others
			if (TGInApps.INAPPS[i].includeOn != null && TGInApps.INAPPS[i].includeOn.Length > 0)
			{
				foreach (string bundleInclude in TGInApps.INAPPS[i].includeOn)
				{
					// update the others -- packs
					if (inapp.bundle == bundleInclude)
					{
						CallOnPurchasedInApp(TGInApps.INAPPS[i]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Calls the on purchased in app.
	/// </summary>
	/// <param name="inapp">Inapp.</param>
	void CallOnPurchasedInApp(TGInAppPurchase inapp)
	{
		if (inapp.purchaseType == TGPurchaseType.Consumable)
		{
			AddCurrencyAmount(inapp.currencyName, inapp.currencyPurchaseAmount);
			// Consumables never stay purchased, so they can be bought again.
			inapp.purchased = false;
		}
		else
		{
			// Non-consumables persist under INAPP_PURCHASED_<bundle>. IsPurchased reads this same
			// key.
			PlayerPrefs.SetInt("INAPP_PURCHASED_" + inapp.bundle, 1);
			inapp.purchased = true;
		}
		PlayerPrefs.Save();

		if (onPurchasedInApp != null)
		{
			onPurchasedInApp(inapp.bundle);
		}
	}

	/// <summary>
	/// Informa se a compra já ocorreu ou não
	/// </summary>
	/// <returns><c>true</c> se a compra já foi efetuada<c>false</c> caso contrário.</returns>
	/// <param name="bundle">Nome da compra a ser verificada</param>
	public bool IsPurchased(string bundle)
	{
		// A missing key reads as 0, so anything never stored counts as not purchased.
		return PlayerPrefs.GetInt("INAPP_PURCHASED_" + bundle) == 0 ? false : true;
	}

	/// <summary>
	/// Callback que responde ao evento OnInventoryLoaded no Unibill
	/// </summary>
	/// <param name="isoCurrencySymbol">se receber um isoCurrencySymbol então ele cálculo as ofertas, caso contrário apenas ativo o evento</param>
	public void ReceivedInApps(string isoCurrencySymbol = "")
	{
		// calcula as ofertas com base nas inapps que foram carregadas.
		if (isoCurrencySymbol != string.Empty)
		{
			// An empty currency means the call came from cached data, not the store. Offers then
			// keep the cached texts.
			CalculateOffers(isoCurrencySymbol);
		}

		if (onReceivedInApps != null)
		{
			onReceivedInApps();
		}

		// The missing-item overlay is debug-only and runs only after a real store inventory
		// arrives.
		if ((Debug.isDebugBuild) && (isoCurrencySymbol != string.Empty))
		{
			// para não aparecer caso tudo esteja ok
			inAppNotFoundCanvas.gameObject.SetActive(false);
			Text textInAppNotFound = inAppNotFoundCanvas.GetComponentInChildren<Text>();
			string textInApps = "[TGBilling] IN-APPS NOT FOUND:\n";

			for (int i = 0; i < TGInApps.INAPPS.Length; i++)
			{
				// An item that is already purchased is not listed even if the store lacks it.
				if ((Debug.isDebugBuild) &&
					 (!TGInApps.INAPPS[i].purchased) && (!TGInApps.INAPPS[i].availableToPurchase))
				{
					string item = TGInApps.INAPPS[i].bundle + " ( " + TGBuildConfig.FULL_BUNDLE_ID + "." + TGInApps.INAPPS[i].bundle + " )";
					textInApps += item + "\n";

					// para aparecer caso tenha algum problema
					inAppNotFoundCanvas.gameObject.SetActive(true);

					Debug.LogError("[TGBilling] IN-APP NOT FOUND: " + item);
				}
			}
			// The text is written even when nothing is missing. The canvas then stays hidden.
			textInAppNotFound.text = textInApps;
		}
	}

	/// <summary>
	/// Calculates the offers.
	/// </summary>
	/// <param name="isoCurrencySymbol">Iso currency symbol.</param>
	public void CalculateOffers(string isoCurrencySymbol)
	{

		// zera todas as compras referente a pacote
		for (int i = 0; i < TGInApps.INAPPS.Length; i++)
		{
			// Pack sums are rebuilt from zero each time, because the loop below accumulates with
			// +=.
			TGInApps.INAPPS[i].packItemsPrice = 0f;
			TGInApps.INAPPS[i].packItemsPriceText = string.Empty;
			TGInApps.INAPPS[i].packDiscount = 0f;
			TGInApps.INAPPS[i].packDiscountText = string.Empty;
		}

		// atualizar a soma dos itens dos packages

		// ** preço original dos items (FORMATO 1) -- diminui do preço comparativo do pack 

		// calcula os itens para comparar com os integrantes de cada pacote (usando o formato 1 de desconto)
		for (int i = 0; i < TGInApps.INAPPS.Length; i++)
		{
			if ((TGInApps.INAPPS[i].includeOn != null) && (TGInApps.INAPPS[i].includeOn.Length > 0))
			{
				// locate all includeon's to update information
				foreach (string bundleInclude in TGInApps.INAPPS[i].includeOn)
				{
					for (int j = 0; j < TGInApps.INAPPS.Length; j++)
					{
						if (TGInApps.INAPPS[j].bundle == bundleInclude)
						{
							// ADD the price of each element on an package - to use a bigger price for comparation to sell
							TGInApps.INAPPS[j].packItemsPrice += TGInApps.INAPPS[i].price;
							// The pack j collects the price of each item i that lists it. For
							// items at 1.00 and 2.00 the pack shows 3.00.
							TGInApps.INAPPS[j].packItemsPriceText = FormatCurrency(TGInApps.INAPPS[j].packItemsPrice, isoCurrencySymbol);

							// The discount is recomputed as each item is added, so it ends
							// relative to the full sum. For a pack at 2.00 with a 3.00 sum, the
							// discount is 1 - 2/3 = 33%.
							TGInApps.INAPPS[j].packDiscount = (TGInApps.INAPPS[j].price > 0) ? 1 - (TGInApps.INAPPS[j].price / TGInApps.INAPPS[j].packItemsPrice) : 0f;
							// P0 gives a whole percentage. Spaces are removed because some
							// cultures put one before the % sign.
							TGInApps.INAPPS[j].packDiscountText = TGInApps.INAPPS[j].packDiscount.ToString("P0").Replace(" ", string.Empty);

							PlayerPrefs.SetFloat("INAPP_PACK_ITEMS_PRICE_" + TGInApps.INAPPS[j].bundle, TGInApps.INAPPS[j].packItemsPrice);
							PlayerPrefs.SetString("INAPP_PACK_ITEMS_PRICE_TEXT_" + TGInApps.INAPPS[j].bundle, TGInApps.INAPPS[j].packItemsPriceText);

							PlayerPrefs.SetFloat("INAPP_PACK_DISCOUNT_" + TGInApps.INAPPS[j].bundle, TGInApps.INAPPS[j].packDiscount);
							PlayerPrefs.SetString("INAPP_PACK_DISCOUNT_TEXT_" + TGInApps.INAPPS[j].bundle, TGInApps.INAPPS[j].packDiscountText);
						}
					}
				}
			}
		}

		// ** preço somado dos pacotes (FORMATO 2) -- utilizado para encontrar um desconto (A REGRA É: todo pack é pelo menos 3x mais caro que o mais barato) 
		TGInApps.INAPPS[1].packItemsPrice = TGInApps.INAPPS[1].price * 3;
		TGInApps.INAPPS[1].packItemsPriceText = FormatCurrency(TGInApps.INAPPS[1].packItemsPrice, isoCurrencySymbol);

		TGInApps.INAPPS[1].packDiscount = (TGInApps.INAPPS[1].price > 0) ? 1 - (TGInApps.INAPPS[1].price / TGInApps.INAPPS[1].packItemsPrice) : 0f;
		TGInApps.INAPPS[1].packDiscountText = TGInApps.INAPPS[1].packDiscount.ToString("P0").Replace(" ", string.Empty);

		PlayerPrefs.SetFloat("INAPP_PACK_ITEMS_PRICE_" + TGInApps.INAPPS[1].bundle, TGInApps.INAPPS[1].packItemsPrice);
		PlayerPrefs.SetString("INAPP_PACK_ITEMS_PRICE_TEXT_" + TGInApps.INAPPS[1].bundle, TGInApps.INAPPS[1].packItemsPriceText);

		PlayerPrefs.SetFloat("INAPP_PACK_DISCOUNT_" + TGInApps.INAPPS[1].bundle, TGInApps.INAPPS[1].packDiscount);
		PlayerPrefs.SetString("INAPP_PACK_DISCOUNT_TEXT_" + TGInApps.INAPPS[1].bundle, TGInApps.INAPPS[1].packDiscountText);

		PlayerPrefs.Save();
	}


	/// <summary>
	/// Returns the desired CultureInfo by the isoCurrencySymbol.
	/// </summary>
	/// <returns>The I.</returns>
	/// <param name="isoCode">Iso code.</param>
	private CultureInfo CultureInfoFromCurrencyISO(string isoCode)
	{
		// The culture is cached on the first call. Later calls with a different ISO code keep the
		// first culture.
		if (cultureInfo == null)
		{
			string cultureName = GetCultureNameFromISOCurrencyName(isoCode);
			if (cultureName != string.Empty)
				cultureInfo = new CultureInfo(cultureName);
			else
				cultureInfo = CultureInfo.CurrentCulture;
		}

		return cultureInfo;
	}

	/// <summary>
	/// Formats the currency with the currencySymbol info from marketplace.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="price">Price.</param>
	/// <param name="isoCurrencySymbol">Iso currency symbol.</param>
	private string FormatCurrency(float price, string isoCurrencySymbol)
	{
		if (isoCurrencySymbol == string.Empty)
		{
			// Without a currency code, only the number is shown, with two decimals and no symbol.
			return price.ToString("N2");
		}

		return price.ToString("C", CultureInfoFromCurrencyISO(isoCurrencySymbol).NumberFormat);
	}

	/// <summary>
	/// Covert ISO currency name to a language culture format used to format currencies.
	/// </summary>
	/// <param name="isoCode">Currency iso name.</param>
	private string GetCultureNameFromISOCurrencyName(string isoCode)
	{
		// The lookup table is static and built lazily, then shared by all instances.
		if (currency == null)
		{
			currency = new Dictionary<string, string>();
			currency.Add("sar", "ar-SA");
			currency.Add("bgn", "bg-BG");
			// Each currency maps to one representative culture, chosen for its symbol and
			// separators. For example, eur formats as in ca-ES.
			currency.Add("eur", "ca-ES");
			currency.Add("twd", "zh-TW");
			currency.Add("czk", "cs-CZ");
			currency.Add("dkk", "da-DK");
			currency.Add("usd", "en-US");
			currency.Add("ils", "he-IL");
			currency.Add("huf", "hu-HU");
			currency.Add("isk", "is-IS");
			currency.Add("jpy", "ja-JP");
			currency.Add("krw", "ko-KR");
			currency.Add("nok", "nb-NO");
			currency.Add("pln", "pl-PL");
			currency.Add("brl", "pt-BR");
			currency.Add("rol", "ro-RO");
			currency.Add("rur", "ru-RU");
			currency.Add("hrk", "hr-HR");
			currency.Add("skk", "sk-SK");
			currency.Add("all", "sq-AL");
			currency.Add("sek", "sv-SE");
			currency.Add("thb", "th-TH");
			currency.Add("trl", "tr-TR");
			currency.Add("idr", "id-ID");
			currency.Add("uah", "uk-UA");
			currency.Add("byr", "be-BY");
			currency.Add("sit", "sl-SI");
			currency.Add("eek", "et-EE");
			currency.Add("lvl", "lv-LV");
			currency.Add("ltl", "lt-LT");
			currency.Add("irr", "fa-IR");
			currency.Add("vnd", "vi-VN");
			currency.Add("amd", "hy-AM");
			currency.Add("mkd", "mk-MK");
			currency.Add("zar", "af-ZA");
			currency.Add("gel", "ka-GE");
			currency.Add("inr", "hi-IN");
			currency.Add("kes", "sw-KE");
			currency.Add("iqd", "ar-IQ");
			currency.Add("cny", "zh-CN");
			currency.Add("chf", "de-CH");
			currency.Add("gbp", "en-GB");
			currency.Add("mxn", "es-MX");
			currency.Add("egp", "ar-EG");
			currency.Add("hkd", "zh-HK");
			currency.Add("aud", "en-AU");
			currency.Add("cad", "fr-CA");
			currency.Add("lyd", "ar-LY");
			currency.Add("sgd", "zh-SG");
			currency.Add("gtq", "es-GT");
			currency.Add("dzd", "ar-DZ");
			currency.Add("mop", "zh-MO");
			currency.Add("nzd", "en-NZ");
			currency.Add("crc", "es-CR");
			currency.Add("mad", "ar-MA");
			currency.Add("pab", "es-PA");
			currency.Add("tnd", "ar-TN");
			currency.Add("dop", "es-DO");
			currency.Add("omr", "ar-OM");
			currency.Add("veb", "es-VE");
			currency.Add("yer", "ar-YE");
			currency.Add("cop", "es-CO");
			currency.Add("syp", "ar-SY");
			currency.Add("pen", "es-PE");
			currency.Add("jod", "ar-JO");
			currency.Add("ttd", "en-TT");
			currency.Add("ars", "es-AR");
			currency.Add("lbp", "ar-LB");
			currency.Add("zwd", "en-ZW");
			currency.Add("ecs", "es-EC");
			currency.Add("kwd", "ar-KW");
			currency.Add("php", "en-PH");
			currency.Add("clp", "es-CL");
			currency.Add("aed", "ar-AE");
			currency.Add("uyu", "es-UY");
			currency.Add("bhd", "ar-BH");
			currency.Add("pyg", "es-PY");
			currency.Add("qar", "ar-QA");
			currency.Add("bob", "es-BO");
			currency.Add("svc", "es-SV");
			currency.Add("hnl", "es-HN");
			currency.Add("nio", "es-NI");
		}

		// Lookup is case-insensitive for the code passed in. An unknown code returns empty, and
		// the caller then falls back to the current culture.
		if (currency.ContainsKey(isoCode.ToLower()))
		{
			return currency[isoCode.ToLower()];
		}

		return string.Empty;
	}

	/// <summary>
	/// Updates the in app info.
	/// </summary>
	/// <param name="bundle">Bundle.</param>
	/// <param name="title">Title.</param>
	/// <param name="description">Description.</param>
	/// <param name="priceText">Price text.</param>
	/// <param name="price">Price.</param>
	/// <param name="availableToPurchase">Available to purchase.</param>
	public void UpdateInAppPrice(string bundle, string title, string description, string priceText, float price, bool availableToPurchase)
	{
		// The Length and empty checks are equivalent. Together with null they reject missing
		// bundles before Trim.
		if (bundle == null || bundle.Length == 0 || bundle == string.Empty)
		{
			return;
		}

		if (title == null || title.Length == 0 || title == string.Empty)
		{
			title = "Loading...";
			// Any missing text marks the data as still loading. Price is zeroed so the cached
			// price is not replaced.
			price = 0;
		}

		if (description == null || description.Length == 0 || description == string.Empty)
		{
			description = "Loading...";
			price = 0;
		}

		if (priceText == null || priceText.Length == 0 || priceText == string.Empty)
		{
			priceText = "Loading...";
			price = 0;
		}

		// remove espacos à direita e à esquerda
		bundle = bundle.Trim();
		title = title.Trim();
		description = description.Trim();
		priceText = priceText.Trim();

		for (int i = 0; i < TGInApps.INAPPS.Length; i++)
		{
			if (TGInApps.INAPPS[i].bundle == bundle)
			{

				// Titles and descriptions containing "Fake" are ignored, which keeps the cached or
				// default text.
				if (!title.Contains("Fake"))
				{
					// Keeps only the text before the first '('. Store titles are cut there, so a
					// title must not use '(' itself.
					TGInApps.INAPPS[i].title = title.Split(new Char[] {'('})[0].Trim();	//  pegar apenas o nome da loja e apenas utilizar tags('<>') internas criadas por mim, em tags externas utilizar ('<------') para não dar conflito com o Unibiil.
					PlayerPrefs.SetString("INAPP_TITLE_" + TGInApps.INAPPS[i].bundle, TGInApps.INAPPS[i].title);

				}

				if (!description.Contains("Fake"))
				{
					TGInApps.INAPPS[i].description = description;
					PlayerPrefs.SetString("INAPP_DESCRIPTION_" + TGInApps.INAPPS[i].bundle, description);
				}

				TGInApps.INAPPS[i].priceText = priceText;
				PlayerPrefs.SetString("INAPP_PRICE_TEXT_" + TGInApps.INAPPS[i].bundle, priceText);

				// A zero price never replaces a known one. A stale price therefore survives while
				// data is loading.
				if (price > 0)
				{
					TGInApps.INAPPS[i].price = price;
					PlayerPrefs.SetFloat("INAPP_PRICE_" + TGInApps.INAPPS[i].bundle, price);
				}

				// Consumables never persist a purchased flag.
				if (TGInApps.INAPPS[i].purchaseType != TGPurchaseType.Consumable)
				{
					PlayerPrefs.SetInt("INAPP_PURCHASED_" + TGInApps.INAPPS[i].bundle, TGInApps.INAPPS[i].purchased ? 1 : 0);
				}
				TGInApps.INAPPS[i].availableToPurchase = availableToPurchase;

				PlayerPrefs.Save();

				break;
			}
		}
	}

	#region Currency Management
	/// <summary>
	/// Sets the currenty amount.
	/// </summary>
	/// <param name="currencyName">Currency name.</param>
	/// <param name="amount">Amount.</param>
	public void SetCurrentyAmount(TGInAppsCurrencyName currencyName, float amount)
	{
		// Currency shares the INAPP_PURCHASED_ prefix with bundles. A bundle named like a currency
		// enum value would collide, mixing int and float keys.
		PlayerPrefs.SetFloat("INAPP_PURCHASED_" + currencyName.ToString(), amount);
		PlayerPrefs.Save();

		if (onUpdateCurrency != null)
		{
			// Listeners receive the value read back from PlayerPrefs, not the argument.
			onUpdateCurrency(currencyName, GetCurrencyAmount(currencyName));
		}
	}

	/// <summary>
	/// Gets the currency amount.
	/// </summary>
	/// <returns>The currency amount.</returns>
	/// <param name="currencyName">Currency name.</param>
	public float GetCurrencyAmount(TGInAppsCurrencyName currencyName)
	{
		// An unset currency reads as 0.
		return PlayerPrefs.GetFloat("INAPP_PURCHASED_" + currencyName.ToString());
	}

	/// <summary>
	/// Adds the currency amount.
	/// </summary>
	/// <returns>The currency amount.</returns>
	/// <param name="currencyName">Currency name.</param>
	/// <param name="amount">Amount.</param>
	public float AddCurrencyAmount(TGInAppsCurrencyName currencyName, float amount)
	{
		float currentCurrency = GetCurrencyAmount(currencyName);
		if (amount < 0)
		{
			Debug.LogError("AddCurrencyAmount não pode receber valor negativo: " + amount + " utilize ExpendCurrencyAmount para gastar uma currency");
			return currentCurrency;
		}

		// Float addition saturates toward infinity rather than wrapping, so this check rarely
		// triggers. Large balances also lose whole-unit precision above 2^24, which is 16,777,216.
		float newCurrencyValue = (currentCurrency + amount);

		// protecao contra overflow
		if (newCurrencyValue < currentCurrency)
		{
			newCurrencyValue = float.MaxValue;
		}

		SetCurrentyAmount(currencyName, newCurrencyValue);
		return newCurrencyValue;
	}

	/// <summary>
	/// Expends the currency amount.
	/// </summary>
	/// <returns><c>true</c>, if currency amount was expended, <c>false</c> otherwise.</returns>
	/// <param name="currencyName">Currency name.</param>
	/// <param name="amount">Amount.</param>
	public bool ExpendCurrencyAmount(TGInAppsCurrencyName currencyName, float amount)
	{
		// Spending is all or nothing. A balance of 5 with a cost of 6 returns false and changes
		// nothing. A negative amount adds currency.
		float newCurrencyValue = (GetCurrencyAmount(currencyName) - amount);
		if (newCurrencyValue < 0)
		{
			return false;
		}
		else
		{
			SetCurrentyAmount(currencyName, newCurrencyValue);
			return true;
		}
	}
	#endregion

	/// <summary>
	/// Gets the in app.
	/// </summary>
	/// <returns>The in app.</returns>
	/// <param name="bundle">Bundle.</param>
	public TGInAppPurchase GetInApp(string bundle)
	{
		// Throws KeyNotFoundException for an unknown bundle, and NullReferenceException before
		// Start has run.
		return InAppsDictionary[bundle];
	}

	private static Dictionary<string, string> currency;

}
