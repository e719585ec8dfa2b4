using UnityEngine;
using System;
using System.Collections;
using System.Xml;

/// <summary>
/// Downloads the ad feed, then hands out its banners in turn and opens its interstitial's link.
/// </summary>
public class XmlDownloaderUnityScript : MonoBehaviour
{
	public static XmlDownloaderUnityScript instance;
	public static Action<bool> finishedDownloadingXML;
	public static Action show_ParentalGate;
	public string xmlUrl;
	[HideInInspector] public string Clicked_Adtype;
	XmlNodeList banners;
	XmlElement interstitial;
	int bannerIndex;

	void Awake ()
	{
		instance = this;
	}

	IEnumerator Start ()
	{
		WWW www = new WWW(xmlUrl);
		yield return www;

		// A failed download leaves the text empty, which does not read as a feed either.
		try
		{
			XmlDocument feed = new XmlDocument();
			feed.LoadXml(www.text);
			banners = feed.SelectNodes("/ads/banner");
			interstitial = (XmlElement)feed.SelectSingleNode("/ads/interstitial");
		}
		catch (XmlException)
		{
			// Not a feed: banners stay null.
		}
		if (finishedDownloadingXML != null)
			finishedDownloadingXML(banners != null);
	}

	public IEnumerator DownloadBanner(Action<Sprite, string, string> callback)
	{
		XmlElement banner = null;
		// Each call takes the next banner, so the refresh rotates them.
		if (banners != null && banners.Count > 0)
		{
			banner = (XmlElement)banners[bannerIndex];
			bannerIndex = (bannerIndex + 1) % banners.Count;
		}
		return DownloadAd(banner, callback);
	}

	public IEnumerator DownloadInterstitial(Action<Sprite, string, string> callback)
	{
		return DownloadAd(interstitial, callback);
	}

	// Calls back with a null link when there is no ad or its image can't be had.
	IEnumerator DownloadAd(XmlElement ad, Action<Sprite, string, string> callback)
	{
		if (ad == null)
		{
			callback(null, null, null);
			yield break;
		}
		// Image addresses are relative to the feed's.
		WWW www = new WWW(new Uri(new Uri(xmlUrl), ad.GetAttribute("image")).AbsoluteUri);
		yield return www;

		if (www.error == null)
		{
			Texture2D texture = www.texture;
			callback(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)), ad.GetAttribute("link"), ad.GetAttribute("text"));
		}
		else
			callback(null, null, null);
	}

	public void NavigateToInterstitialUrl()
	{
		Application.OpenURL(interstitial.GetAttribute("link"));
	}
}
