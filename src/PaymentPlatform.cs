// Store a purchase goes through; also the price slot index in InAppPurchaseManager (0 Google Play on Android, 1 App Store on iOS).
public enum PaymentPlatform
{
	Android = 0,
	iOS = 1,
	GooglePlay = Android,
	Google = Android,
	AppStore = iOS,
}
