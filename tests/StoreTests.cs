/*
 * A purchase through the Unibill test store is expected to fail as unpaid unless
 * Unibiller.AcceptPaymentInTest(true) is called first. The tests then check the TGInApps
 * catalogue, owned flags, fuel and PlayerPrefs. Game.Restart copies the catalogue afresh but keeps
 * the device folder, so anything that survives a restart was read back from storage.
 */
using System.Globalization;
using System.Linq;
using Unibill;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Catalogue and prices, purchase, restore, currency, in-app menu, buy button.</summary>
public class StoreTests
{
	const TGInAppsCurrencyName Fuel = TGInAppsCurrencyName.FUEL;

	[Fact]
	public void StoreAnswerFillsTheCatalogueAndIsReadBackOnTheNextStart()
	{
		Game.Start(1);
		TGInAppPurchase pack = Game.InApp("packtrailer");
		Assert.Equal("All Trailer Trucks", pack.title);
		Assert.Equal("$19.99", pack.priceText);
		// The pack sells for $19.99 against $29.94 for its items singly, so the discount is 1 −
		// 19.99 / 29.94 ≈ 0.332, shown as 33%.
		Assert.Equal("$29.94", pack.packItemsPriceText);
		Assert.Equal("33%", pack.packDiscountText);
		Assert.Equal("$8.97", Game.InApp("premiumclub").packItemsPriceText);
		Assert.Equal("67%", Game.InApp("premiumclub").packDiscountText);
		Assert.Equal(10, TGTools.Billing.GetCurrencyAmount(Fuel));
		Assert.True(new[] { "fastar4440", "linefreighterxl", "peperbelt386", "longfastarcargo" }.All(b => Game.InApp(b).purchased));
		Assert.False(Game.InApp("premiumclub").purchased);
		Assert.False(Game.Shown("InAppNotFoundCanvas"));

		// The restart runs only 0.04 seconds, before the store is expected to answer. The titles,
		// prices and fuel read afterwards must therefore come from what the first start saved.
		Game.Restart(0.04f);
		Assert.False(Game.Logged("Unibill: ready"));
		Assert.Equal("All Trailer Trucks", Game.InApp("packtrailer").title);
		Assert.Equal("$29.94", Game.InApp("packtrailer").packItemsPriceText);
		Assert.Equal(19.99f, Game.InApp("packtrailer").price);
		Assert.Equal(10, TGTools.Billing.GetCurrencyAmount(Fuel));
	}

	[Fact]
	public void PricesAreFormattedInTheFirstCurrencysCulture()
	{
		Game.Start(1);
		Game.Restart(0.04f);
		// The expected text is in ca-ES format, so the culture of the first currency given, EUR,
		// is kept and the later usd does not replace it. An unknown code gives the current
		// culture.
		TGTools.Billing.CalculateOffers("EUR");
		TGTools.Billing.CalculateOffers("usd");
		Assert.Equal(29.94f.ToString("C", new CultureInfo("ca-ES")), Game.InApp("packtrailer").packItemsPriceText);

		Game.Restart(0.04f);
		TGTools.Billing.CalculateOffers("xyz");
		Assert.Equal(29.94f.ToString("C", CultureInfo.CurrentCulture), Game.InApp("packtrailer").packItemsPriceText);
	}

	[Fact]
	public void MissingOrFakeStoreTextsKeepTheKnownOnesAndMissingItemsAreListed()
	{
		Game.Start(1);
		// An empty title with the flag true takes the price text but keeps the title "Loading..."
		// and the stored price 4.99.
		TGTools.Billing.UpdateInAppPrice("voltovn", "", "Drive it", "$1.00", 1, true);
		Assert.Equal("Loading...", Game.InApp("voltovn").title);
		Assert.Equal("$1.00", Game.InApp("voltovn").priceText);
		Assert.Equal(4.99f, Game.InApp("voltovn").price);

		// The padded bundle name still matches voltovn. With the flag false, this update takes the
		// price 5.99 but neither the fake title nor the fake description.
		TGTools.Billing.UpdateInAppPrice(" voltovn ", "Fake title", "Fake text", "$5.99", 5.99f, false);
		Assert.Equal("Loading...", Game.InApp("voltovn").title);
		Assert.Equal("Drive it", Game.InApp("voltovn").description);
		Assert.Equal(5.99f, Game.InApp("voltovn").price);

		// Reporting the catalogue received lists each missing item by bundle and full store id,
		// and voltovn is still listed after the updates above.
		TGTools.Billing.ReceivedInApps("usd");
		Assert.True(Game.Shown("InAppNotFoundCanvas"));
		Assert.Equal("[TGBilling] IN-APPS NOT FOUND:\nvoltovn ( com.northwindstudio.googleplay.trucksimulator2017.free.voltovn )\n", Game.Text("NotFoundText"));
	}

	[Fact]
	public void PurchaseIsRefusedUnpaidAndGrantsNothing()
	{
		Game.Start(1);
		Game.Click("packtrailer");
		Game.Click("BuyButton");
		Engine.Run(0.1f);
		Assert.True(Game.Logged("START PURCHASE -> com.northwindstudio.googleplay.trucksimulator2017.free.packtrailer"));
		// Unpaid, the purchase must own neither the pack nor keewoodt680, and the buy text keeps
		// the price.
		Assert.True(Game.Logged("Purchase failed: unpaid"));
		Assert.False(Game.InApp("packtrailer").purchased || Game.InApp("keewoodt680").purchased);
		Assert.Equal("Buy $19.99 now!", Game.Text("BuyText"));
	}

	[Fact]
	public void PaidPackIsOwnedWithItsItemsAndThenPlays()
	{
		Game.Start(1);
		Unibiller.AcceptPaymentInTest(true);
		string played = null;
		// onPlayPressed is a static event, so the handler is detached right after use and does not
		// see presses from later tests.
		System.Action<string> onPlay = bundle => played = bundle;
		TGMenuBuyButton.onPlayPressed += onPlay;
		Game.Click("packtrailer");
		Game.Click("BuyButton");
		Engine.Run(0.1f);
		Assert.True(Game.InApp("packtrailer").purchased && Game.InApp("keewoodt680").purchased);
		Assert.Equal(1, PlayerPrefs.GetInt("INAPP_PURCHASED_keewoodt680"));
		// Owning the pack marks its items owned and saves them under INAPP_PURCHASED_ keys, but
		// the packall pack stays unowned.
		Assert.False(Game.InApp("packall").purchased);
		Assert.Equal("Owned", Game.Text("packtrailer/OwnedText"));
		Assert.False(Game.Shown("packtrailer/Price"));
		Assert.Equal("Play", Game.Text("BuyText"));
		Game.Click("BuyButton");
		TGMenuBuyButton.onPlayPressed -= onPlay;
		Assert.Equal("packtrailer", played);
		Assert.True(Game.Shown("BannerCanvas"));
	}

	[Fact]
	public void PaidPackAllIsPremiumClubTooRemovesAdsAndFuels()
	{
		Game.Start(1);
		Unibiller.AcceptPaymentInTest(true);
		// Closing the banner first raises the remove-ads offer, so the test also checks that the
		// purchase leaves it closed.
		Game.Click("CloseAdsButton");
		TGTools.Billing.StartItemPurchase("packall");
		Engine.Run(0.1f);
		Assert.True(Game.InApp("premiumclub").purchased && Game.InApp("voltovn").purchased);
		Assert.Equal(1, PlayerPrefs.GetInt("PURCHASED_REMOVE_ADS"));
		Assert.False(Game.Shown("BannerCanvas") || Game.Shown("RemoveAdsCanvas"));
		// A fresh device has 10 fuel, so 20 means packall added 10, while the fullgas item itself
		// stays unowned.
		Assert.Equal(20, TGTools.Billing.GetCurrencyAmount(Fuel));
		Assert.False(Game.InApp("fullgas").purchased);

		Game.Click("TestShowBanner");
		Assert.False(Game.Shown("BannerCanvas"));
		Assert.False(TGTools.Ads.ShowInterstitial());
	}

	[Fact]
	public void FuelCanBeBoughtAgainAndAgain()
	{
		Game.Start(1);
		Unibiller.AcceptPaymentInTest(true);
		Game.Click("fullgas");
		Game.Click("BuyButton");
		Engine.Run(0.1f);
		Game.Click("BuyButton");
		Engine.Run(0.1f);
		// Starting from 10, two purchases give 30, so each adds 10, and the button keeps offering
		// fullgas at $1.99.
		Assert.Equal(30, TGTools.Billing.GetCurrencyAmount(Fuel));
		Assert.Equal("Buy $1.99 now!", Game.Text("BuyText"));
	}

	[Fact]
	public void RestoreBringsBackOnlyPaidPurchases()
	{
		Game.Start(1);
		Game.Click("RestorePurchases");
		Engine.Run(0.1f);
		// A fresh device has no paid purchases, so the log reports 0 restored.
		Assert.True(Game.Logged("Unibill: restored 0 paid purchases"));
		Assert.True(Game.Logged("Transactions restored."));

		Unibiller.AcceptPaymentInTest(true);
		TGTools.Billing.StartItemPurchase("packcargo");
		Engine.Run(0.1f);
		// The owned flag is cleared in memory only, so restore has to bring it back from the
		// store's paid record.
		Game.InApp("packcargo").purchased = false;
		Game.Click("RestorePurchases");
		Engine.Run(0.1f);
		Assert.True(Game.Logged("Unibill: restored 1 paid purchases"));
		Assert.True(Game.InApp("packcargo").purchased);
	}

	[Fact]
	public void CurrencyPersistsAndRefusesNegativeAddsAndOverspending()
	{
		Game.Start(1);
		float told = -1;
		// told keeps the last amount the currency event reports.
		TGTools.Billing.onUpdateCurrency += (currency, amount) => told = amount;
		Assert.Equal(15, TGTools.Billing.AddCurrencyAmount(Fuel, 5));
		Assert.Equal(15, told);
		// Adding -3 leaves 15 and counts one engine error. Spending 16 from 15 is refused, and
		// spending 8 leaves 7, which is reported and kept across a restart.
		Assert.Equal(15, TGTools.Billing.AddCurrencyAmount(Fuel, -3));
		Assert.Equal(1, Engine.errorCount);
		Assert.False(TGTools.Billing.ExpendCurrencyAmount(Fuel, 16));
		Assert.True(TGTools.Billing.ExpendCurrencyAmount(Fuel, 8));
		Assert.Equal(7, told);

		Game.Restart(0.04f);
		Assert.Equal(7, TGTools.Billing.GetCurrencyAmount(Fuel));
	}

	[Fact]
	public void MenuListsTheCatalogueAndKeepsOneSavedSelection()
	{
		Game.Start(1);
		Transform content = Game.Node("Content").transform;
		// The menu's children are expected in catalogue order and named by bundle, and on a fresh
		// device packall starts selected.
		Assert.Equal(TGInApps.INAPPS.Select(i => i.bundle), Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name));
		Assert.True(Game.Shown("packall/SelectedImage"));
		Assert.Equal("InApp Selected: packall", Game.Text("SelectedFont"));
		Assert.Equal("Owned", Game.Text("fastar4440/OwnedText"));
		Assert.Equal("Buy Now", Game.Text("voltovn/NotOwnedText"));
		Assert.Equal("$4.99", Game.Text("voltovn/Price"));

		Game.Click("packtrailer");
		// After another item is clicked exactly one selection image shows, and the restart below
		// checks that the choice was saved.
		Assert.Equal(1, Enumerable.Range(0, content.childCount).Count(i => Game.Shown(content.GetChild(i).name + "/SelectedImage")));
		Assert.True(Game.Shown("packtrailer/SelectedImage"));
		Assert.Equal("InApp Selected: packtrailer", Game.Text("SelectedFont"));

		Game.Restart(1);
		Assert.True(Game.Shown("packtrailer/SelectedImage"));
		Assert.False(Game.Shown("packall/SelectedImage"));
	}

	[Fact]
	public void MenuItemsOutsideTheCatalogueOrWithoutABuyButton()
	{
		Game.Start(1);
		// Two copies of the menu-item prefab are made outside the menu: one with a name no
		// catalogue item has, and one named voltovn. One frame passes before they are read.
		GameObject prefab = Object.FindObjectOfType<TGToolsTest>().menuItemButtonPrefab;
		GameObject unknown = Object.Instantiate(prefab);
		unknown.name = "nosuchtruck";
		GameObject direct = Object.Instantiate(prefab);
		direct.name = "voltovn";
		Engine.Frame();
		Assert.Equal("INAPP NOT FOUND\nnosuchtruck", unknown.GetComponentInChildren<Text>().text);
		Assert.Null(Game.Node("nosuchtruck/Price"));

		// Invoking the item's own click, with no BuyButton involved, starts buying voltovn at
		// once.
		direct.GetComponent<Button>().onClick.Invoke();
		Assert.True(Game.Logged("START PURCHASE -> com.northwindstudio.googleplay.trucksimulator2017.free.voltovn"));
	}

	[Fact]
	public void BuyButtonFollowsTheSelectedItem()
	{
		Game.Start(1);
		Image background = Game.Node("BuyButton").GetComponent<Image>();
		// The background sprite is captured first and expected back once the unowned packcargo is
		// selected, after an owned item switched it to OwnedBackground.
		Sprite unowned = background.sprite;
		Game.Click("fastar4440");
		Assert.Equal("Play", Game.Text("BuyText"));
		Assert.Equal("OwnedBackground", background.sprite.name);
		Game.Click("packcargo");
		Assert.Equal("Buy $7.99 now!", Game.Text("BuyText"));
		Assert.Same(unowned, background.sprite);
	}
}
