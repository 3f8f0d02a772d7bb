/*
 * Shows a top banner from Amazon first and falls back to AdMob when Amazon fails, retrying Amazon
 * on a timer. Awake keeps one instance across scene loads and destroys duplicates. loadAd hides
 * AdMob and loads Amazon. An Amazon failure records the time, hides Amazon and requests AdMob.
 * closeAd hides both banners and sets hidden, which makes later load callbacks do nothing until
 * loadAd runs again.
 */
using UnityEngine;
using norletia.unity.x.amazonads;

namespace norletia.unity.x {
public class AdManager : MonoBehaviour, IAmazonAdListener {
    public static AdManager instance;
    private AmazonBanner amazonbanner;
    private GoogleMobileAds.Api.BannerView admobbanner ;
    private static readonly bool adsEnabled = true;
    private static readonly bool TESTING = false;
    private static readonly bool debug = false;
    private bool amazonfail = false;
    private bool admobfail = false;
    private bool hidden = false;
    private float timeoffail = 0;

    private AdManager() {
    }

    
    void Awake() {
      if (instance == null) {
        // The first instance survives scene loads, and any later copy's GameObject is destroyed.
        DontDestroyOnLoad(gameObject);
        instance = this;
      } else if (instance != this) {
        Destroy(gameObject);
      }
    }
    

    void Start() { _Start(); }

    public void tick() { _tick(); }

    public void loadAd() { loadAmazonAd(); }
    public void closeAd() { _closeAds(); }

    public void AdLoaded(string dummy = "")    { _AmazonAdLoaded(); }
    public void AdLoadFailed(string error)     { _AmazonAdLoadFailed(error); }
    public void AdClosed(string dummy = "")    { _AmazonAdClosed(); }
    public void AdExpanded(string dummy = "")  { }
    public void AdCollapsed(string dummy = "") { }

    public void Loaded(object sender, System.EventArgs args) { _AdmobLoaded(sender, args); }
    public void Failed(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) { _AdmobFailed(sender, args); }
    public void Closed(object sender, System.EventArgs args) { _AdmobClosed(sender, args); }

    private void _Start () {
        if(!adsEnabled) return;
          string admobId = "unused";
          string amazonId = "unused";
          admobId = "ADMOB_AD_UNIT_ID";
          amazonId = "AMAZON_APP_KEY";
          AmazonBanner.delegateGameObj = gameObject.name;
          amazonbanner = new AmazonBanner(amazonId, TESTING, AmazonBanner.BANNER_TOP, this);
          amazonbanner.Create();

          admobbanner = new GoogleMobileAds.Api.BannerView(admobId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top);
          // Handlers are attached here, though AdMob is only asked for an ad after an Amazon
          // failure.
          admobbanner.AdLoaded += Loaded;
          admobbanner.AdFailedToLoad += Failed;
          admobbanner.AdClosed += Closed;
    }

    private void _tick () {
        if(!adsEnabled) return;
        if (amazonfail) {
          // tick is called from outside and retries only after an Amazon failure. For example,
          // after a failure at t=100: if AdMob also failed, Amazon reloads on the first tick past
          // 115; otherwise it reloads past 160.
          float timeout = admobfail ? 15f : 60f;
          if (Time.time - timeoffail > timeout) { loadAmazonAd(); }
        }
    }

    private void loadAmazonAd () {
        if(!adsEnabled) return;
        // Clearing hidden and amazonfail here stops the retry timer and lets load callbacks act
        // again.
        hidden = false;
        amazonfail = false;
        admobbanner.Hide();
        if(debug) Debug.Log("Amazon loading...");
        amazonbanner.Load();
    }

    private void _AmazonAdLoaded () {
        if(debug) Debug.Log("Amazon Loaded, hidden = " + hidden);
        // An ad that arrives after closeAd is not shown.
        if (hidden) { return; }
        amazonbanner.Show();
    }

    private void _AmazonAdLoadFailed (string error) {
        if(debug) Debug.Log("Amazon Failed: " + error);
        // After closeAd, a failure neither starts the fallback nor arms the retry timer.
        if (hidden) { return; }
        timeoffail = Time.time;
        amazonfail = true;
        loadAdMob();
    }

    private void _AmazonAdClosed () {
        if(debug) Debug.Log("Amazon Closed");
    }

    private void _AdmobLoaded (object sender, System.EventArgs args) {
        if(debug) Debug.Log("AdMob Loaded");
        if (hidden) { return; }
        admobfail = false;
        admobbanner.Show();
    }

    private void _AdmobFailed (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) {
        if(debug) Debug.Log("AdMob Failed");
        if (hidden) { return; }
        admobfail = true;
    }

    private void _AdmobClosed (object sender, System.EventArgs args) {
        if(debug) Debug.Log("AdMob Closed");
    }

    private void loadAdMob() {
        // Cleared before loading so the 60 s timeout applies while AdMob is pending.
        admobfail = false;
        amazonbanner.Hide();
        admobbanner.LoadAd(Request());
    }

    private GoogleMobileAds.Api.AdRequest Request()
    {
        // Every request lists the same test devices, marks the request not child-directed and sets
        // a background colour extra.
        return new GoogleMobileAds.Api.AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice("TEST_DEVICE_ID_1")
            .AddTestDevice("TEST_DEVICE_ID_2")
            .AddTestDevice("TEST_DEVICE_ID_3")
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }

    private void _closeAds() {
        if(!adsEnabled) return;
        amazonbanner.Hide();
        admobbanner.Hide();
        // Clearing amazonfail stops tick from reloading while ads are closed.
        amazonfail = false;
        hidden = true;
    }

}
}
