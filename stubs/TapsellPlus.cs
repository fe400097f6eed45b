// Stand-in for the TapsellPlus ad network SDK: no ads are fetched or shown. A request is answered
// on the next frame with a new response id, as a network would answer; showing an answered id opens
// the ad, rewards it (rewarded video) and closes it at once; any other id gets onError. BannerState
// tells whether the banner is shown, hidden or destroyed.
using System;
using System.Collections.Generic;
using TapsellPlusSDK.models;
using UnityEngine;

namespace TapsellPlusSDK.models
{
    public class TapsellPlusAdModel
    {
        public string responseId;
        public string zoneId;
    }

    public class TapsellPlusErrorModel
    {
        public string message;
        public string errorMessage;
        public override string ToString() => message;
    }
}

namespace TapsellPlusSDK
{
    public static class TapsellPlus
    {
        static readonly Dictionary<string, string> answered = new Dictionary<string, string>();
        static int lastResponse;
        static string banner;

        /// <summary>"none", "shown", "hidden" or "destroyed".</summary>
        public static string BannerState { get; private set; } = "none";

        /// <summary>Starts a new session: no answers and no banner yet.</summary>
        public static void Initialize(string key, Action<string> onSuccess, Action<TapsellPlusErrorModel> onError)
        {
            answered.Clear();
            banner = null;
            BannerState = "none";
            EngineLoop.Later(() => onSuccess("TapsellPlus"));
        }

        /// <summary>
        /// Consent is ignored in this stub, while the SDK passes it on to its ad networks.
        /// </summary>
        public static void SetGdprConsent(bool consent) { }

        /// <summary>
        /// Every request is answered and onError is never called in this stub, unlike the SDK,
        /// where a request can fail, for example when no ad is available.
        /// </summary>
        public static void RequestRewardedVideoAd(string zoneId, Action<TapsellPlusAdModel> onResponse, Action<TapsellPlusErrorModel> onError)
            => Request(zoneId, onResponse);

        public static void RequestStandardBannerAd(string zoneId, int bannerType, Action<TapsellPlusAdModel> onResponse, Action<TapsellPlusErrorModel> onError)
            => Request(zoneId, onResponse);

        public static void RequestInterstitialAd(string zoneId, Action<TapsellPlusAdModel> onResponse, Action<TapsellPlusErrorModel> onError)
            => Request(zoneId, onResponse);

        public static void ShowRewardedVideoAd(string responseId, Action<TapsellPlusAdModel> onOpen, Action<TapsellPlusAdModel> onReward,
            Action<TapsellPlusAdModel> onClose, Action<TapsellPlusErrorModel> onError)
        {
            TapsellPlusAdModel ad = Take(responseId, onError);
            if (ad == null) return;
            onOpen(ad);
            onReward(ad);
            onClose(ad);
        }

        public static void ShowInterstitialAd(string responseId, Action<TapsellPlusAdModel> onOpen, Action<TapsellPlusAdModel> onClose,
            Action<TapsellPlusErrorModel> onError)
        {
            TapsellPlusAdModel ad = Take(responseId, onError);
            if (ad == null) return;
            onOpen(ad);
            onClose(ad);
        }

        /// <summary>
        /// The gravity arguments are ignored in this stub; the SDK uses them to place the banner.
        /// </summary>
        public static void ShowStandardBannerAd(string responseId, int horizontalGravity, int verticalGravity,
            Action<TapsellPlusAdModel> onOpen, Action<TapsellPlusErrorModel> onError)
        {
            TapsellPlusAdModel ad = Take(responseId, onError);
            if (ad == null) return;
            banner = responseId;
            BannerState = "shown";
            onOpen(ad);
        }

        public static void HideStandardBannerAd()
        {
            if (banner != null) BannerState = "hidden";
        }

        public static void DisplayStandardBannerAd()
        {
            if (banner != null) BannerState = "shown";
        }

        public static void DestroyStandardBannerAd(string responseId)
        {
            if (banner == null || responseId != banner) return;
            banner = null;
            BannerState = "destroyed";
        }

        static void Request(string zoneId, Action<TapsellPlusAdModel> onResponse)
        {
            string responseId = "response-" + ++lastResponse;
            EngineLoop.Later(() =>
            {
                answered[responseId] = zoneId;
                onResponse(new TapsellPlusAdModel { responseId = responseId, zoneId = zoneId });
            });
        }

        // An answered id is shown once.
        static TapsellPlusAdModel Take(string responseId, Action<TapsellPlusErrorModel> onError)
        {
            if (responseId == null || !answered.TryGetValue(responseId, out string zoneId))
            {
                string text = "no ad was answered for " + responseId;
                onError(new TapsellPlusErrorModel { message = text, errorMessage = text });
                return null;
            }
            answered.Remove(responseId);
            return new TapsellPlusAdModel { responseId = responseId, zoneId = zoneId };
        }
    }
}
