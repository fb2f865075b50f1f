/// <summary>
/// Informações das compras
/// </summary>
public class TGInAppPurchase
{
	/// <summary>
	/// Short suffix only. Billing prepends FULL_BUNDLE_ID for the store id.
	/// </summary>
	public string						bundle;							// bundleId -- must have same name as on googleplay - and delegate to inappmanager
	public string						title;							// titulo default -- replaced by installed INAPP's values
	public string						description;					// descrição default -- replaced by installed INAPP's values
	public TGPurchaseType				purchaseType;					// CONSUMABLE, NON_CONSUMABLE, SUBSCRIPTION
	public string						tier;							// tag name for tier
	/// <summary>
	/// For consumables this is reset to false after each grant.
	/// </summary>
	public bool							purchased;						// compra efetuada
	/// <summary>
	/// Bundles of the packs that contain this item. Billing sums this item's price into each of
	/// them.
	/// </summary>
	public string[]						includeOn = null;				// INAPP que vem embutido dentro de uma compra/pack
	public TGInAppsCurrencyName			currencyName;					// nome/tipo da currency - defina no inapp.csv
	public float						currencyPurchaseAmount;			// qtd que essa INAPP fornece CONSUMABLE
	public float						currencyStartAmount;			// qtd que ela começa com caso compre o INAPP (CONSUMABLE)
	public string						priceText = "Loading...";		// texto mostrando o preço na loja
	public string						packItemsPriceText = string.Empty;	// texto mostrando o somatório do preço dos itens calculado para os packs (items individuais)
	public string						packDiscountText = string.Empty;		// texto mostrando o percentual de desconto para os packs (items individuais)
	public float						price;							// valor
	public float						packItemsPrice;					// preço dos itens calculado para os packs
	public float						packDiscount;					// desconto para os packs
	public bool							availableToPurchase;			// informa se existe na loja podendo ser comprado ou não
	public TGInAppsCustomData			customData;						// in-apps custom datas
	/// <summary>
	/// Evaluated per instance at construction, which needs Unity's main thread for
	/// Application.dataPath.
	/// </summary>
	public string						screenShotPath = UnityEngine.Application.dataPath + "/Plugins/_ProjectConfig_/INAPPS_CSV/menu_screenshot.png";// in-apps screenshot para o menu, faça a lista de forma que cada in-app aponte para uma imagem diferente.
}

public enum TGPurchaseType {
	Consumable,
	NonConsumable,
	Subscription
}

public enum TGInAppsCurrencyName {
	FUEL
}
