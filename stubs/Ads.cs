// Plain stand-ins for the ad SDKs that src/ names: they show no ads and reach no network.
namespace GoogleMobileAds.Api {
	public static class MobileAds {
		// The app id the game initialised with, kept for the host.
		public static string appId;
		public static void Initialize (string appId) { MobileAds.appId = appId; }
	}
}

namespace UnityEngine.Advertisements {
	public static class Advertisement { }
}
