/*
 * Sets up one bottom-centered smart banner and an interstitial at startup through the AdMob
 * controller, keeps them across scene loads, and exposes calls to show or hide the banner and to
 * load, start or show interstitials, including showing one only every Nth request.
 */
using UnityEngine;

public class Ads : Singletone<Ads>
{

    private GoogleMobileAdBanner banner;
	private int interstitialCount;

    void Awake()
    {
		DontDestroyOnLoad (gameObject);

		//https://www.google.com/admob/
		AndroidAdMobController.instance.Init("YOUR_ADMOB_BANNER_UNIT_ID", "YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
        banner = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);

		AndroidAdMobController.instance.LoadInterstitialAd();
		// Counting starts at 1, so the first forced show comes on the Nth request, not the first.
		interstitialCount = 1;
    }

	public void StartInterstitial()
	{
		AndroidAdMobController.instance.StartInterstitialAd();
	}

	public void LoadInterstitial()
	{
		AndroidAdMobController.instance.LoadInterstitialAd();
	}

	public void ShowInterstitial()
	{
		AndroidAdMobController.instance.ShowInterstitialAd();
	}

	public bool ShowInterstitialEveryXTimes(int times)
	{
		// times must be nonzero, since modulo by zero throws; with times 3, the values 1 and 2
		// skip and 3 shows.
		if(interstitialCount++%times == 0)
		{
			ShowInterstitial();
			return true;
		}
		return false;
	}

    public void ShowBanner()
    {
        banner.Show();
    }

    public void HideBanner()
    {
        banner.Hide();
    }

}
