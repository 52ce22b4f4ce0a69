// Stand-in for the AdMob interstitial ads wrapper, an ad service that is not rebuilt: requests and
// shows are recorded.
using MoreMountains.Tools;

public class AdmobAds : PersistentSingleton<AdmobAds>
{
    public int interstitialsRequested { get; private set; }
    public int interstitialsShown { get; private set; }

    public void RequestInterstitial() => interstitialsRequested++;
    public void ShowInterstitial() => interstitialsShown++;
}
