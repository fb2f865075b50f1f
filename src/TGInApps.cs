/// <summary>
/// Defines the in-app purchase catalog as one static array, built once when TGInApps is first
/// initialized; TGInAppsCustomData is an empty class. Each entry gives a store bundle string,
/// display text, a purchase type, a price tier string and, in all but one case, an includeOn list
/// naming other bundles in the same table. Several entries preset purchased from
/// TGBuildConfig.BUILD_TYPE, so the build type chosen before initialization decides which items a
/// build starts out owning. The only consumable, fullgas, also carries fuel currency, with a start
/// amount and a purchase amount of 10 each.
/// </summary>
public class TGInAppsCustomData {	
	
}

/// <summary>
/// A static holder whose sole member is INAPPS. The array and its purchased presets are evaluated
/// once and then shared by every reader.
/// </summary>
public static class TGInApps { 
	/// <summary>
	/// Preset ownership traced entry by entry: Free owns fastar4440, linefreighterxl, peperbelt386
	/// and longfastarcargo. Paid owns those four plus premiumclub, linefreightercc, montsubishitow
	/// and mechurban. Premium owns packall, premiumclub, peperbelt386 and longfastarcargo.
	/// peperbelt386 and longfastarcargo test all three members, so they start purchased under every
	/// TGBuildType member. Entries with no purchased initializer keep that field's default.
	/// </summary>
	public static TGInAppPurchase[] INAPPS = new TGInAppPurchase[] { 
		new TGInAppPurchase() { 
			// The includeOn links form a chain that ends here. Each truck names its category pack
			// (packservice, packcargo or packtrailer) and packall, and the category packs,
			// unlockallmissions and premiumclub name packall. fullgas names only premiumclub. For
			// example, keewoodt680 lists packtrailer and packall, and packtrailer in turn lists
			// packall. Every entry other than packall and fullgas lists packall, and packall lists
			// nothing.
			bundle = "packall", 
			title = "All Trucks",
			description = "Full Truck Simulator Pack!",
			purchaseType = TGPurchaseType.NonConsumable,
			tier = "40",
			purchased = TGBuildConfig.BUILD_TYPE == TGBuildType.Premium
		},
		new TGInAppPurchase() { 
			bundle = "premiumclub",
			title = "Premium Club - Unlimited Fuel and no more Ads!",
			description = "Join now our Premium Club for unlimited fuel amount and remove all in-game ads!",
			purchaseType = TGPurchaseType.Subscription,
			tier = "3",
			includeOn = new string[] {"packall"},
			purchased = TGBuildConfig.BUILD_TYPE != TGBuildType.Free
		},
		new TGInAppPurchase() { 
			bundle = "noscatpeperbelt",
			title = "Noscat Peperbelt 330 Service Trailer",
			description = "Drive a Noscat Peperbelt 330 Service Trailer Truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packservice", "packall"},
			tier = "4"
		},
		new TGInAppPurchase() { 
			bundle = "fastar4440", 
			title = "Intercontinental Fastar 4440",
			description = "Drive a Intercontinental Fastar 4440 Truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packcargo", "packall"},
			tier = "3",
			purchased = (TGBuildConfig.BUILD_TYPE == TGBuildType.Free || TGBuildConfig.BUILD_TYPE == TGBuildType.Paid),
		},
		new TGInAppPurchase() { 
			bundle = "firerescue", 
			title = "Pierre Dash Fire Rescue FD 2016",
			description = "Drive a Pierre Dash Fire Rescue FD 2016 truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packservice", "packall"},
			tier = "5"
		},
		new TGInAppPurchase() {
			bundle = "linefreighterxl", 
			title = "LineFreighter Standard XL Semi Trailer",
			description = "Drive a LineFreighter Standard XL Semi Trailer truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packtrailer", "packall"},
			tier = "5",
			purchased = (TGBuildConfig.BUILD_TYPE == TGBuildType.Free || TGBuildConfig.BUILD_TYPE == TGBuildType.Paid),
		},
		new TGInAppPurchase() {
			bundle = "linefreightercc", 
			title = "LineFreighter Career Class M2 106",
			description = "Drive a LineFreighter Career Class M2 106 truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packcargo", "packall"},
			tier = "4",
			purchased = TGBuildConfig.BUILD_TYPE == TGBuildType.Paid
		},
		new TGInAppPurchase() {
			bundle = "keewoodt680", 
			title = "Keewood T680 Sleeper",
			description = "Drive a Keewood T680 Sleeper truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packtrailer", "packall"},
			tier = "5", 
		},		
		new TGInAppPurchase() { 
			bundle = "keewoodw900", 
			title = "Keewood W900",
			description = "Drive a Keewood W900 truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packtrailer", "packall"},
			tier = "5" 
		},
		new TGInAppPurchase() { 
			bundle = "montsubishitow", 
			title = "Montsubishi Fuse Trot Tow",
			description = "Drive a Montsubishi Fuse Trot Tow truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packservice", "packall"},
			tier = "2",
			purchased = TGBuildConfig.BUILD_TYPE == TGBuildType.Paid
		},
		new TGInAppPurchase() { 
			bundle = "peperbelt386", 
			title = "Peperbelt 386 Tanker",
			description = "Drive a Peperbelt 386 Tanker truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packcargo", "packall"},
			tier = "5",
			purchased = TGBuildConfig.BUILD_TYPE == TGBuildType.Paid || TGBuildConfig.BUILD_TYPE == TGBuildType.Free || TGBuildConfig.BUILD_TYPE == TGBuildType.Premium
		},
		new TGInAppPurchase() {
			bundle = "longfastarrace", 
			title = "Intercontinental LongFastar Race",
			description = "Drive a Intercontinental LongFastar Race truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packtrailer", "packall"},
			tier = "5" 
		},
		new TGInAppPurchase() {
			bundle = "longfastarcargo", 
			title = "Intercontinental LongFastar Cargo",
			description = "Drive a Intercontinental LongFastar Cargo truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packtrailer", "packall"},
			tier = "5",
			purchased = TGBuildConfig.BUILD_TYPE == TGBuildType.Paid || TGBuildConfig.BUILD_TYPE == TGBuildType.Free || TGBuildConfig.BUILD_TYPE == TGBuildType.Premium
		},
		new TGInAppPurchase() {
			bundle = "voltovn", 
			title = "Volto VLN 880",
			description = "Drive a Volto VLN 880 truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packtrailer", "packall"},
			tier = "5" 
		},
		new TGInAppPurchase() {
			bundle = "mechurban", 
			title = "Mech Urban Pro Refuser",
			description = "Drive a Mech Urban Pro Refuser truck",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packservice", "packall"},
			tier = "3",
			purchased = TGBuildConfig.BUILD_TYPE == TGBuildType.Paid
		},
		new TGInAppPurchase() {
			bundle = "packtrailer", 
			title = "All Trailer Trucks",
			description = "Get all Trailer Trucks at once!!!",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packall"},
			tier = "20"
		},	
		new TGInAppPurchase() {
			bundle = "packservice", 
			title = "All Service Trucks",
			description = "Get all Service Trucks at once!!!!",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packall"},
			tier = "9"
		},	
		new TGInAppPurchase() {
			bundle = "packcargo", 
			title = "All Cargo Trucks",
			description = "Get all Cargo Trucks at once!!!!",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packall"},
			tier = "8"
		},
		new TGInAppPurchase() {
			bundle = "unlockallmissions", 
			title = "All Missions Trucks",
			description = "Get all Missions Trucks at once!!!!",
			purchaseType = TGPurchaseType.NonConsumable,
			includeOn = new string[] {"packall"},
			tier = "8"
		},
		
		new TGInAppPurchase() {
			bundle = "fullgas", 
			title = "Restore Fuel",
			description = "Refuel and keep driving!!",
			purchaseType = TGPurchaseType.Consumable,
			tier = "2",
			currencyStartAmount = 10, currencyPurchaseAmount = 10,
			currencyName = TGInAppsCurrencyName.FUEL,
			includeOn = new string[] {"premiumclub"}
		}
	};
}
