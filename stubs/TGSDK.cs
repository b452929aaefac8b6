// Stand-in for the TGSDK rewarded-ad SDK (namespace Together), which is not on these machines: the
// members the game calls, with no network. An ad is shown as a log line and closes at once with its
// reward.
using System;
using UnityEngine;

namespace Together
{
    public enum TGPayingUser { TGMediumPaymentUser }

    public static class TGSDK
    {
        public static Action<string> SDKInitFinishedCallback;
        public static Action<string, string> AdShowSuccessCallback;
        public static Action<string, string, bool> AdCloseCallback;
        static string consent, ageRestricted;
        static bool ready;

        public static void Initialize(string appid, string channelid)
        {
            SDKInitFinishedCallback?.Invoke("TGSDK " + appid + " ready on channel " + channelid);
        }

        public static void TagPayingUser(TGPayingUser user, string currency, float currentAmount, float totalAmount)
        {
            Debug.Log("TGSDK user tagged " + user + " (" + currency + ")");
        }

        public static string GetUserGDPRConsentStatus() { return consent; }
        public static void SetUserGDPRConsentStatus(string status) { consent = status; }
        public static string GetIsAgeRestrictedUser() { return ageRestricted; }
        public static void SetIsAgeRestrictedUser(string status) { ageRestricted = status; }

        public static void PreloadAd() { ready = true; }

        public static bool CouldShowAd(string sceneid)
        {
            return ready && !string.IsNullOrEmpty(sceneid);
        }

        public static void ShowAd(string sceneid)
        {
            Debug.Log("TGSDK shows the rewarded ad of scene " + sceneid);
            AdShowSuccessCallback?.Invoke(sceneid, "rewarded");
            AdCloseCallback?.Invoke(sceneid, "rewarded", true);
        }

        public static void CloseBanner(string sceneid)
        {
            Debug.Log("TGSDK closes the banner of scene " + sceneid);
        }
    }
}
