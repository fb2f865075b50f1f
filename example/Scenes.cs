// The host's part: the build settings, the build's scenes and the prefabs, as the editor would
// hold them. Art is blank placeholder textures.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>The demo scene's buttons, one per public demo method.</summary>
	public static readonly string[] DemoButtons = { "TestRecordGameplay", "TestReloadScene", "TestLocalNotification", "TestMoreGames", "TestHideAds", "TestShowBanner", "TestShowInterstitial", "TestShowRewarded", "TestShowDashboard", "RestorePurchases", "RateApp", "EmailFeedback" };

	/// <summary>
	/// Position matters: MoreGamesPrefab gives the image at index i a click that calls OpenURL(i),
	/// so Featured-BIG opens 0 and the logo opens 11.
	/// </summary>
	static readonly string[] moreGamesImages = { "Featured-BIG", "Featured-MEDIUM-LEFT", "Featured-MEDIUM-RIGHT", "Featured-SMALL-LEFT", "Featured-SMALL-CENTER", "Featured-SMALL-RIGHT", "Featured-ICON-1", "Featured-ICON-2", "Featured-ICON-3", "Featured-ICON-4", "Featured-ICON-5", "Featured-PELBETEC-LOGO" };

	/// <summary>The checkout: the folder above this assembly that holds src/Resources.</summary>
	public static string Root
	{
		get
		{
			// Climbs from the folder holding this assembly. If no ancestor holds src/Resources,
			// GetDirectoryName finally returns null and Path.Combine throws.
			string dir = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "src", "Resources")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			return dir;
		}
	}

	/// <summary>A fresh player: the build the scripts are written for, its scenes and prefabs.</summary>
	public static void Setup(string persistentDataPath)
	{
		Engine.Reset();
		TGBuildConfig.BUILD_PLATFORM = TGPlatformTarget.Android_GooglePlay;
		Application.productName = TGBuildConfig.APPLICATION_NAME_GPLAY_FREE;
		Application.platform = RuntimePlatform.Android;
		// Resources.Load looks for files under dataPath/Resources, so file lookups go to the
		// checkout's src/Resources, the folder that Root searches for.
		Application.dataPath = Path.Combine(Root, "src");
		Application.persistentDataPath = persistentDataPath;
		// Level 6 is the highest of the 0 to 6 range that the quality settings accept.
		QualitySettings.SetQualityLevel(6, true);
		Engine.AddScene("StartScene", StartScene);
		Engine.AddScene("LoadingScene", LoadingScene);
		Engine.AddScene("TGToolsTestScene", TestScene);
		// Resources.Load consults Engine.resources before any file, so a name registered there
		// hides a file of the same name under src/Resources.
		Engine.AddResource("TGTools", TGToolsPrefab);
		Engine.AddResource("TGMoreGames", MoreGamesPrefab);
	}

	static void StartScene()
	{
		// The permission canvas holds a warning and two dialogs. Each dialog has a message and a
		// button wired to TGAndroidPermissions.
		GameObject canvas = CanvasNode("PermissionCanvas", null);
		TGAndroidPermissions permissions = canvas.AddComponent<TGAndroidPermissions>();
		permissions.warning = TextNode("Warning", canvas, "Storage access is needed to play.").gameObject;
		// TextNode makes the warning active, so it is switched off here.
		permissions.warning.SetActive(false);
		// The dialog is built inactive. Its children are active themselves, but Program.Node and
		// Show skip anything under an inactive object, so "click AskAgain" fails until the dialog
		// is shown.
		permissions.askPermissionDialog = Node("AskPermissionDialog", canvas, false);
		TextNode("Message", permissions.askPermissionDialog, "Allow access to storage?");
		ButtonNode("AskAgain", permissions.askPermissionDialog, permissions.AskPermission);
		permissions.openSettingsDialog = Node("OpenSettingsDialog", canvas, false);
		TextNode("Message", permissions.openSettingsDialog, "Allow storage access in the settings.");
		ButtonNode("OpenSettings", permissions.openSettingsDialog, permissions.OpenSettings);
	}

	static void LoadingScene()
	{
		// Each scene that holds bitmap-font nodes builds its own font controller before its
		// canvas.
		FontController();
		GameObject canvas = CanvasNode("LoadingCanvas", null);
		TGLoadingScene loading = canvas.AddComponent<TGLoadingScene>();
		loading.percentage = FontNode("Percentage", canvas);
		loading.imageBar = ImageNode("Bar", canvas);
		loading.featuredGame = ImageNode("FeaturedGame", canvas);
		// The featured image gets a Button so it can be clicked; Program.Click accepts only
		// objects with a Button.
		loading.featuredGame.gameObject.AddComponent<Button>().onClick.AddPersistentListener(loading.OpenFeatured);
		loading.versionText = FontNode("Version", canvas);
	}

	static void TestScene()
	{
		FontController();
		GameObject canvas = CanvasNode("GameCanvas", null);
		canvas.GetComponent<Canvas>().scaleFactor = 2;
		GameObject content = Node("SafeArea", canvas);
		canvas.AddComponent<TGCanvasResizer>();

		TGToolsTest test = new GameObject("TGToolsTest").AddComponent<TGToolsTest>();
		test.gameCanvas = canvas.GetComponent<Canvas>();
		test.canvasMainRectTransform = canvas.GetComponent<RectTransform>();
		foreach (string method in DemoButtons)
			ButtonNode(method, content, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), test, method));
		test.rewardText = TextNode("RewardText", content, string.Empty);
		// test.InAppPurchaseScrollContent is the Content child under InAppScroll, not InAppScroll
		// itself, and the layout group goes on that child.
		test.InAppPurchaseScrollContent = Node("Content", Node("InAppScroll", content));
		test.InAppPurchaseScrollContent.AddComponent<VerticalLayoutGroup>();
		test.menuItemButtonPrefab = Engine.Prefab("MenuItemButton", MenuItemPrefab);

		Image buyImage = ImageNode("BuyButton", content);
		TGMenuBuyButton buy = buyImage.gameObject.AddComponent<TGMenuBuyButton>();
		buyImage.gameObject.AddComponent<Button>().onClick.AddPersistentListener(buy.OnButtonPressed);
		buy.InAppPrice = TextNode("BuyText", buyImage.gameObject, string.Empty).gameObject;
		buy.ownedBackgroundImage = Blank(16, 16);
		// Renaming the sprite leaves its texture named Placeholder, so Show still prints no size
		// for an image that shows this sprite.
		buy.ownedBackgroundImage.name = "OwnedBackground";

		test.selectedFont = FontNode("SelectedFont", content);

		GameObject socialNode = Node("SocialButton", content);
		TGSocialButton social = socialNode.AddComponent<TGSocialButton>();
		socialNode.AddComponent<Button>().onClick.AddPersistentListener(social.ShowLeaderboard);
		social.userAvatar = Node("UserAvatar", socialNode).AddComponent<RawImage>();
		social.userName = TextNode("UserName", socialNode, string.Empty);
		social.userScore = TextNode("UserScore", socialNode, string.Empty);

		GameObject record = Node("RecordButton", content);
		// The record button gets a Button but no listener here.
		record.AddComponent<Button>();
		record.AddComponent<TGRecGamePlayButton>();

		// The cube is a root object outside the canvas.
		test.cube = new GameObject("Cube");
	}

	static GameObject MenuItemPrefab()
	{
		// The menu item is a root of its own with no parent. It carries the Button, and its texts
		// start empty and its images blank.
		GameObject item = ImageNode("MenuItemButton", null).gameObject;
		TGMenuItemButton menu = item.AddComponent<TGMenuItemButton>();
		item.AddComponent<Button>().onClick.AddPersistentListener(menu.OnButtonPressed);
		menu.InAppTitle = TextNode("Title", item, string.Empty).gameObject;
		menu.InAppDescription = TextNode("Description", item, string.Empty).gameObject;
		menu.InAppPrice = TextNode("Price", item, string.Empty).gameObject;
		menu.InAppOwnedText = TextNode("OwnedText", item, string.Empty).gameObject;
		menu.InAppNotOwnedText = TextNode("NotOwnedText", item, string.Empty).gameObject;
		menu.InAppOwnedImage = ImageNode("OwnedImage", item).gameObject;
		menu.InAppNotOwnedImage = ImageNode("NotOwnedImage", item).gameObject;
		menu.InAppSelectedImage = ImageNode("SelectedImage", item).gameObject;
		return item;
	}

	static GameObject TGToolsPrefab()
	{
		GameObject root = new GameObject("TGTools");
		TGTools tools = root.AddComponent<TGTools>();
		// Every component sits on the one TGTools object, and each is also stored in the matching
		// field of TGTools.
		TGAds ads = tools._Ads = root.AddComponent<TGAds>();
		TGBilling billing = tools._Billing = root.AddComponent<TGBilling>();
		tools._LocalNotification = root.AddComponent<TGLocalNotification>();
		TGRecGamePlay record = tools._RecordGameplay = root.AddComponent<TGRecGamePlay>();
		TGSocial social = tools._Social = root.AddComponent<TGSocial>();

		GameObject banner = ads.bannerCanvas = CanvasNode("BannerCanvas", root);
		ads.bannerBackground = ImageNode("BannerBackground", banner).rectTransform;
		ads.bannerImage = ImageNode("HouseBanner", banner);
		// backFillThetis and the house banner image are the same object, so the Button added here
		// is the house banner's click.
		ads.backFillThetis = ads.bannerImage.gameObject;
		ads.bannerImageButton = ads.backFillThetis.AddComponent<Button>();
		ads.bannerImageButton.onClick.AddPersistentListener(ads.OpenBackFillBanner);
		ads.closeAdsButton = ButtonNode("CloseAdsButton", banner, ads.InterstitialDisplayed).gameObject;

		// The interstitial and remove-ads canvases start inactive; the banner, not-found and
		// recording canvases start active.
		GameObject interstitial = CanvasNode("InterstitialCanvas", root, false);
		ads.interstitialCanvas = interstitial.GetComponent<Canvas>();
		ImageNode("HouseInterstitial", interstitial);
		// The lambda captures this canvas, so the button switches off its own canvas.
		ButtonNode("CloseInterstitial", interstitial, () => interstitial.SetActive(false));

		GameObject offer = CanvasNode("RemoveAdsCanvas", root, false);
		ads.removeAdsCanvas = offer.GetComponent<Canvas>();
		ads.removeAdsPriceText = TextNode("RemoveAdsPrice", offer, string.Empty);
		ButtonNode("BuyRemoveAds", offer, billing.StartRemoveAdsPurchase);
		ads.watchVideo = ButtonNode("WatchVideo", offer, ads.Start30minRewarded);
		Button close = ButtonNode("CloseRemoveAds", offer, () => offer.SetActive(false));
		// The close button carries two listeners: one hides the offer and the other calls
		// AdsPauseGame(false).
		close.onClick.AddPersistentListener(() => ads.AdsPauseGame(false));
		close.gameObject.AddComponent<TGButtonCloseInvoke>();

		GameObject notFound = CanvasNode("InAppNotFoundCanvas", root);
		billing.inAppNotFoundCanvas = notFound.GetComponent<Canvas>();
		TextNode("NotFoundText", notFound, string.Empty);

		record.recGamePlayCanvas = CanvasNode("RecGamePlayCanvas", root);
		record.imageBlinkFaceCam = ImageNode("BlinkFaceCam", record.recGamePlayCanvas).gameObject;
		record.imageBlinkScreenOnly = ImageNode("BlinkScreenOnly", record.recGamePlayCanvas).gameObject;
		record.stopButtonFaceCam = ButtonNode("StopFaceCam", record.recGamePlayCanvas, record.StopRecording).gameObject;
		record.stopButtonScreenOnly = ButtonNode("StopScreenOnly", record.recGamePlayCanvas, record.StopRecording).gameObject;

		// The default avatars are 8 x 8 and not named Placeholder, so Show would print their size.
		social.googleDefaultAvatar = new Texture2D(8, 8) { name = "GoogleDefaultAvatar" };
		social.appleDefaultAvatar = new Texture2D(8, 8) { name = "AppleDefaultAvatar" };
		return root;
	}

	static GameObject MoreGamesPrefab()
	{
		GameObject canvas = CanvasNode("TGMoreGames", null);
		TGMoreGames moreGames = canvas.AddComponent<TGMoreGames>();
		moreGames.images = new Image[moreGamesImages.Length];
		for (int i = 0; i < moreGamesImages.Length; i++)
		{
			// Each pass needs its own copy. A for loop has one i for all passes, so lambdas that
			// captured i itself would all call OpenURL(12) after the loop.
			int index = i;
			moreGames.images[i] = ImageNode(moreGamesImages[i], canvas);
			moreGames.images[i].gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => moreGames.OpenURL(index));
		}
		ButtonNode("CloseMoreGames", canvas, moreGames.CloseMoreGames);
		return canvas;
	}

	/// <summary>A bitmap font of blank glyphs for the printable ASCII characters, named by code.</summary>
	static void FontController()
	{
		UIBitmapFontController controller = new GameObject("UIBitmapFontController").AddComponent<UIBitmapFontController>();
		// All 95 glyphs use the same full 8 x 12 rect of one sheet.
		Texture2D sheet = new Texture2D(8, 12);
		Sprite[] glyphs = new Sprite[95];
		for (int code = 32; code < 127; code++)
		{
			glyphs[code - 32] = Sprite.Create(sheet, new Rect(0, 0, 8, 12), new Vector2(0.5f, 0.5f));
			// A glyph's index is its code minus 32: 'A', code 65, sits at index 33 and is named
			// "65".
			glyphs[code - 32].name = code.ToString();
		}
		controller.fonts = new FontType[] { new FontType { fontName = "Blank", fontCharacters = glyphs } };
	}

	static Sprite Blank(int width, int height)
	{
		// Program.Show checks for the texture name Placeholder to leave a blank sprite's size out.
		return Sprite.Create(new Texture2D(width, height) { name = "Placeholder" }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
	}

	static GameObject Node(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		// Activity is set after parenting. An inactive node hides itself and everything below it
		// from Program.Node and Show.
		go.SetActive(active);
		return go;
	}

	static GameObject CanvasNode(string name, GameObject parent, bool active = true)
	{
		GameObject go = Node(name, parent, active);
		go.AddComponent<Canvas>();
		go.AddComponent<CanvasScaler>();
		return go;
	}

	static Text TextNode(string name, GameObject parent, string text)
	{
		Text label = Node(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Image ImageNode(string name, GameObject parent)
	{
		Image image = Node(name, parent).AddComponent<Image>();
		// Each image gets its own blank 16 x 16 sprite.
		image.sprite = Blank(16, 16);
		return image;
	}

	static UIBitmapFont FontNode(string name, GameObject parent)
	{
		return Node(name, parent).AddComponent<UIBitmapFont>();
	}

	static Button ButtonNode(string name, GameObject parent, UnityAction onClick)
	{
		Button button = Node(name, parent).AddComponent<Button>();
		button.onClick.AddPersistentListener(onClick);
		return button;
	}
}
