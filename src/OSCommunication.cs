/*
 * Static events that let native platform code react to requests from the game. Each Fire method
 * raises its event with a null sender and null arguments, and only when something has subscribed,
 * so a call with no listener does nothing. FullScreenAdAvailable sets the global full-screen ad
 * flag.
 */
using System;

//static event handler to communicate with objc side
public static class OSCommunication {
	public static event EventHandler ShowAds;
	public static event EventHandler HideAds;
	public static event EventHandler ShowReview;
	public static event EventHandler RequestFullScreenAd;
	public static event EventHandler ShowFullScreenAd;
	public static event EventHandler IAPRequestOwned;
	public static event EventHandler IAPRequestBuy;
	public static event EventHandler RequestReview;
	
	public static void FireIAPRequestOwned() {
		if (IAPRequestOwned != null) {
			IAPRequestOwned(null, null);
		}
	}
	
	public static void FireIAPRequestBuy() {
		if (IAPRequestBuy != null) {
			IAPRequestBuy(null, null);
		}
	}
	
	public static void FireShowAds() {
		if (ShowAds != null) {
			ShowAds(null, null);
		}
	}
	
	public static void FireHideAds() {
		if (HideAds != null) {
			HideAds(null, null);
		}
	}
	
	public static void FireShowReview() {
		if (ShowReview != null) {
			ShowReview(null, null);
		}
	}
	
	public static void FireRequestFullScreenAd() {
		if (RequestFullScreenAd != null) {
			RequestFullScreenAd(null, null);
		}
	}
	
	public static void FireShowFullScreenAd() {
		if (ShowFullScreenAd != null) {
			// The flag is cleared only when a listener exists, so with no subscriber the ad stays
			// marked as available.
			GameGlobals.isFullScreenAdAvailable = false;
			ShowFullScreenAd(null, null);
		}
	}
	
	public static void FullScreenAdAvailable() {
		GameGlobals.isFullScreenAdAvailable = true;
	}
	
	public static void FireRequestReview() {
		if (RequestReview != null) {
			RequestReview(null, null);
		}
	}
}
