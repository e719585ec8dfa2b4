/*
 * Listens for the downloader's finish event only while enabled. A parsed feed starts a coroutine
 * for the interstitial, and a callback with a link shows it and sets the static flag that the
 * tests read. Closing clears both. Off Android, a click records the ad type before raising the
 * parental gate.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the feed's interstitial once the feed is in; a click opens its link, behind the parental
/// check off Android.
/// </summary>
public class ButtonIconScript : MonoBehaviour
{
	public GameObject InterstitialAd;
	public Image interstitialImage;
	public static bool interstitialAdsShowing;

	void OnEnable ()
	{
		XmlDownloaderUnityScript.finishedDownloadingXML += HandlefinishedDownloadingXML;
	}

	void OnDisable ()
	{
		XmlDownloaderUnityScript.finishedDownloadingXML -= HandlefinishedDownloadingXML;
	}

	void HandlefinishedDownloadingXML (bool finished)
	{
		if (finished)
		{
			StartCoroutine(XmlDownloaderUnityScript.instance.DownloadInterstitial(
				(_sprite, _urlToClick, _displaytxt) =>
				{
					// A null link means no ad or a failed image, so the interstitial stays hidden.
					if (_urlToClick != null)
					{
						interstitialImage.sprite = _sprite;
						InterstitialAd.SetActive(true);
						interstitialAdsShowing = true;
					}
				}));
		}
	}

	public void InterstialAdClickedOrClosed (bool clicked)
	{
		InterstitialAd.SetActive(false);
		interstitialAdsShowing = false;

		if (clicked)
		{
			if (Application.platform.Equals(RuntimePlatform.Android))
			{
				XmlDownloaderUnityScript.instance.NavigateToInterstitialUrl();
			}
			else
			{
				XmlDownloaderUnityScript.instance.Clicked_Adtype = "Interstitial";
				XmlDownloaderUnityScript.show_ParentalGate();
			}
		}
	}
}
