// Stand-in for the AdMob ad service: it shows no ad and only logs what the game asks for.
// An interstitial can always load.
using UnityEngine;

public static class AdMobController {
    public static bool CanLoadIntersitial { get { return true; } }

    public static void PlaceBanner() { Debug.Log("AdMob: PlaceBanner"); }
    public static void EndBanner() { Debug.Log("AdMob: EndBanner"); }
    public static void PlaceAd() { Debug.Log("AdMob: PlaceAd"); }
}
