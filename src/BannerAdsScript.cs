/*
 * Shows one banner image in a top or bottom bar and sends taps on it to a store link.
 * DisplayBannerAds reruns showBannerAds every 10 seconds, and the finishedDownloadingXML event
 * subscribed in OnEnable also starts a download; both pass a sprite, link and text to a callback
 * that fills both bars, or ShowDefaultImg fills them with a local image and a per-platform link. A
 * tap opens the link at once on Android; elsewhere it opens a parental gate whose sum must be
 * answered before parental_Submit navigates. On Android, Start must have run before any
 * navigation, since it finds the analytics object that NavigateToBannerUrl logs to.
 */
using UnityEngine;
using UnityEngine.UI;


public class BannerAdsScript : MonoBehaviour
{
    /// <summary>
    /// Found by name in Start; only the Android branch of NavigateToBannerUrl uses it.
    /// </summary>
    private GoogleAnalyticsV4   googleAnalyticsV4;
    public string               Analytics_appname;
    /// <summary>
    /// Store link for the image on show; written by the download callback or ShowDefaultImg and
    /// copied to clickedUrl on a tap.
    /// </summary>
    private string              bannerLink;
    [SerializeField] 
    private Image bottomBanner;
    [SerializeField]
    private Image topBanner;
    [SerializeField] 
    private Sprite defaultBannerImg;
    /// <summary>
    /// Chooses which bar's parent Start activates; the other bar's parent is hidden.
    /// </summary>
    public enum BannerType
    {
        Top,
        Bottom
    }

    public BannerType bannerType;
    /// <summary>
    /// Label of the current banner for analytics; empty while the default image shows.
    /// </summary>
    private string displayText;

    public GameObject ParentalGate;
    public InputField parental_inputtext;
    /// <summary>
    /// Expected answer of the gate's sum; n1 lies in 10..19 and n2 in 0..9, so it is always 10 to
    /// 28, two digits.
    /// </summary>
    private int parental_result;
    public Text parental_questtext;

    /// <summary>
    /// Snapshot of bannerLink taken at tap time; the non-Android branch navigates to it, so a
    /// refresh while the gate is open does not change the target.
    /// </summary>
    private string clickedUrl;
	// Use this for initialization
    void Start()
    {
        // The first refresh fires after 0.1 s, once Start has set which bar is active.
        DisplayBannerAds();
        if (bannerType == BannerType.Bottom)
        {
            bottomBanner.gameObject.transform.parent.gameObject.SetActive(true);
            topBanner.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else if (bannerType == BannerType.Top)
        {
            bottomBanner.gameObject.transform.parent.gameObject.SetActive(false);
            topBanner.gameObject.transform.parent.gameObject.SetActive(true);
        }

        // A scene object named GAv4 must exist, otherwise this line throws.
        googleAnalyticsV4 = GameObject.Find("GAv4").gameObject.transform.GetComponent<GoogleAnalyticsV4>();
    }

    void OnEnable()
    {
        // Handlers are added on enable and removed on disable, so the static events stop calling
        // this instance once it is disabled.
        XmlDownloaderUnityScript.finishedDownloadingXML += HandlefinishedDownloadingXML;
        XmlDownloaderUnityScript.show_ParentalGate += show_ParentalGate;
    }

    void OnDisable()
    {
        XmlDownloaderUnityScript.finishedDownloadingXML -= HandlefinishedDownloadingXML;
        XmlDownloaderUnityScript.show_ParentalGate -= show_ParentalGate;
    }

    void showBannerAds()
    {
        // No download starts while both bars are hidden in the hierarchy.
        if (bottomBanner.gameObject.activeInHierarchy || topBanner.gameObject.activeInHierarchy)
        {
            StartCoroutine(XmlDownloaderUnityScript.instance.DownloadBanner(
                (_sprite, _urlToClick, _displaytxt) =>
                {
                    // A null link marks a failed download and swaps in the default image; on
                    // success both bars get the sprite at full alpha and their parent backgrounds
                    // get 0.6 alpha.
                    if (_urlToClick != null)
                    {
                        Debug.Log("banner img downloaded");
                        bottomBanner.sprite = _sprite;
                        topBanner.sprite = _sprite;
                        bannerLink = _urlToClick;
                        Color temp;
                        temp = bottomBanner.color;
                        temp.a = 1f;
                        bottomBanner.color = temp;
                        temp = topBanner.color;
                        temp.a = 1f;
                        topBanner.color = temp;

                        temp = bottomBanner.transform.parent.gameObject.GetComponent<Image>().color;
                        temp.a = 0.6f;
                        bottomBanner.transform.parent.gameObject.GetComponent<Image>().color = temp;
                        temp = topBanner.transform.parent.gameObject.GetComponent<Image>().color;
                        temp.a = 0.6f;
                        topBanner.transform.parent.gameObject.GetComponent<Image>().color = temp;
                        displayText = _displaytxt;               
                    }
					else										
                        ShowDefaultImg();
                }));
        }
    }


    /// <summary>
    /// Handler for the downloader's show_ParentalGate event, also called directly on a non-Android
    /// tap.
    /// </summary>
    void show_ParentalGate()
    {
        DoParentalGateStuff();
    }

    void DoParentalGateStuff()
    {
        ParentalGate.SetActive(true);
        parental_inputtext.text = string.Empty;
        // Random.Range with ints excludes the upper bound; for example n1 = 14 and n2 = 7 give a
        // result of 21.
        int n1 = UnityEngine.Random.Range(10, 20);
        int n2 = UnityEngine.Random.Range(0, 10);
        parental_questtext.text = string.Format("{0} + {1} =", n1, n2);
        parental_result = n1 + n2;
    }

    public void parental_Submit()
    {
        // Answers of any other length are ignored and left in the field; every valid result has
        // two digits.
        if (parental_inputtext.text.Length == 2)
        {
            int answer;
            if (int.TryParse(parental_inputtext.text, out answer) && answer.Equals(parental_result))
            {
                // The downloader records which ad kind was tapped, so one gate serves both banner
                // and interstitial taps.
                if (XmlDownloaderUnityScript.instance.Clicked_Adtype == "Banner")
                {
                    NavigateToBannerUrl(this.clickedUrl);
                }
                else if (XmlDownloaderUnityScript.instance.Clicked_Adtype == "Interstitial")
                {
                    XmlDownloaderUnityScript.instance.NavigateToInterstitialUrl();
                }
                // The gate closes only on a right answer; a wrong one just clears the field and
                // keeps the same question.
                ParentalGate.SetActive(false);
            }
            else
                parental_inputtext.text = string.Empty;
        }
    }

    public void parental_goback()
    {
        ParentalGate.SetActive(false);
    }

    /// <summary>
    /// Runs on each XML download result: true starts a banner download with the same callback as
    /// showBannerAds, false falls back to the default image.
    /// </summary>
    void HandlefinishedDownloadingXML(bool finished)
    {
        if (finished)
        {
            StartCoroutine(XmlDownloaderUnityScript.instance.DownloadBanner(
                (_sprite, _urlToClick, _displaytxt) =>
                {
                    if (_urlToClick != null)
                    {
                        Debug.Log("banner img downloaded");
                        bottomBanner.sprite = _sprite;
                        topBanner.sprite = _sprite;
                        bannerLink = _urlToClick;
                        Color temp;
                        temp = bottomBanner.color;
                        temp.a = 1f;
                        bottomBanner.color = temp;
                        temp = topBanner.color;
                        temp.a = 1f;
                        topBanner.color = temp;

                        temp = bottomBanner.transform.parent.gameObject.GetComponent<Image>().color;
                        temp.a = 0.6f;
                        bottomBanner.transform.parent.gameObject.GetComponent<Image>().color = temp;
                        temp = topBanner.transform.parent.gameObject.GetComponent<Image>().color;
                        temp.a = 0.6f;
                        topBanner.transform.parent.gameObject.GetComponent<Image>().color = temp;
                        displayText = _displaytxt;
                    }
                    else
                        ShowDefaultImg();
                }));
        }
        else
        {
            Debug.Log("no xml file or no internet connection"); 
            ShowDefaultImg();
        
        }
    }

    void ShowDefaultImg()
    {
        Debug.Log("Showing default img");
        displayText = string.Empty;
        bottomBanner.sprite = defaultBannerImg;
        topBanner.sprite = defaultBannerImg;
        Color temp;
        temp = bottomBanner.color;
        temp.a = 1f;
        bottomBanner.color = temp;
        temp = topBanner.color;
        temp.a = 1f;
        topBanner.color = temp;

        temp = bottomBanner.transform.parent.gameObject.GetComponent<Image>().color;
        temp.a = 0.6f;
        bottomBanner.transform.parent.gameObject.GetComponent<Image>().color = temp;
        temp = topBanner.transform.parent.gameObject.GetComponent<Image>().color;
        temp.a = 0.6f;
        topBanner.transform.parent.gameObject.GetComponent<Image>().color = temp;

        // The fallback link depends on the platform: a Play Store page on Android, an App Store
        // page elsewhere.
        if(Application.platform.Equals(RuntimePlatform.Android))
        {
            bannerLink = "https://play.google.com/store/apps/details?id=com.sampleapps.songsforkids&hl=en";
        }
        else
        {
            bannerLink = "https://itunes.apple.com/in/app/sample-songs-app/id100000001?mt=8";    
        }
    }

    public void BannerAdsClicked()
    {
        // Copied before branching so the gate path later opens the link that was showing when
        // tapped.
        clickedUrl = this.bannerLink;
		if(Application.platform.Equals(RuntimePlatform.Android))
		{
			NavigateToBannerUrl(this.clickedUrl);
		}
		else
		{
			XmlDownloaderUnityScript.instance.Clicked_Adtype = "Banner";
			show_ParentalGate();
		}
        
    }

    private void NavigateToBannerUrl(string urlLink)
    {
        FlurryAnalytics.Instance().LogEvent("More Apps Small Banner Clicked - " + displayText);

		if(Application.platform.Equals(RuntimePlatform.Android))
        {
            // Android logs a timing hit and an event carrying the banner label, then opens the
            // store link with a referrer.
            googleAnalyticsV4.LogTiming(new TimingHitBuilder().SetTimingCategory("AdsLoadingIconads").SetTimingInterval(50).SetCampaignSource(Analytics_appname).SetCampaignMedium("SmallBannerAds").SetCampaignContent(displayText.Replace(" ", string.Empty)).SetCampaignName(displayText));

            googleAnalyticsV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Action").SetEventAction("More Apps Small Banner Clicked - " + displayText));

            // The referrer value is URL-encoded (%3D for '=', %26 for '&') so it stays one
            // parameter; for app name Kids and label Fun Songs it appends
            // &referrer=utm_source%3DKids%26utm_medium%3DSmallBannerAds%26utm_content%3DFunSongs%26utm_campaign%3DFunSongs.
            Application.OpenURL(string.Concat(this.bannerLink, "&referrer=utm_source%3D", Analytics_appname, "%26utm_medium%3DSmallBannerAds%26utm_content%3D", displayText.Replace(" ", string.Empty), "%26utm_campaign%3D", displayText.Replace(" ", string.Empty)));
        }
        else
        {

            // Other platforms add a ct tag built from the app name, for example
            // &ct=SmallBannerAds-Kids&mt=8.
            string URLToShare = urlLink + "&ct=SmallBannerAds-" + Analytics_appname + "&mt=8";

            Application.OpenURL(URLToShare);
        }
    }



    public void DisplayBannerAds()
    {
        // First call after 0.1 s, then every 10 s until HideBannerAds cancels it by method name.
        InvokeRepeating("showBannerAds", 0.1f, 10f);
    }

    public void HideBannerAds()
    {
        CancelInvoke("showBannerAds");
    }
}
