// Stand-in for the phone's ad and store side, the native code that OSCommunication's events reach:
// ads print a line, and every purchase or ownership request is answered unpaid.
using System;

public static class PhoneSide
{
	static bool attached;

	public static void Attach()
	{
		if (attached) return;
		attached = true;
		OSCommunication.ShowAds += (s, e) => Console.WriteLine("[phone] ad shown");
		OSCommunication.HideAds += (s, e) => Console.WriteLine("[phone] ad hidden");
		OSCommunication.RequestFullScreenAd += (s, e) => Console.WriteLine("[phone] full-screen ad requested");
		OSCommunication.ShowFullScreenAd += (s, e) => Console.WriteLine("[phone] full-screen ad shown");
		OSCommunication.ShowReview += (s, e) => Console.WriteLine("[phone] review shown");
		OSCommunication.RequestReview += (s, e) => Console.WriteLine("[phone] review requested");
		OSCommunication.IAPRequestOwned += (s, e) => Console.WriteLine("[phone] store: all-inclusive not owned");
		OSCommunication.IAPRequestBuy += (s, e) => Console.WriteLine("[phone] store: purchase not paid");
	}
}
