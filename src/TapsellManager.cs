/*
 * Drives the TapsellPlus SDK for rewarded video, standard banner and interstitial ads. Each ad
 * type has a request method and a show method. The request callback stores a response ID in a
 * static field, and the show method reads that field when it is called. Start initializes the SDK,
 * then requests and shows a rewarded video. The rewarded-video reward callback credits coins in
 * one of two ways, chosen by which screen is open. Both ways update GameManager, GlobalVars and
 * ObscuredPrefs together, then show the coin-receipt panel.
 */
using UnityEngine;
using TapsellPlusSDK;
using TapsellPlusSDK.models;
using UnityEngine.UI;
using DanielLochner.Assets.SimpleScrollSnap;

public class TapsellManager : MonoBehaviour
{
    private string TAPSELLPLUS_KEY = "YOUR_TAPSELLPLUS_KEY";
    const string ZoneID = "YOUR_REWARDED_ZONE_ID";
    const string ZoneID_Banner = "YOUR_BANNER_ZONE_ID";
    const string ZoneID_Interstitial = "YOUR_INTERSTITIAL_ZONE_ID";
    /// <summary>
    /// These response IDs come from the latest answered requests. Because they are static, every
    /// TapsellManager instance shares them.
    /// </summary>
    private static string _responseId = "YOUR_TAPSELLPLUS_KEY";
    private static string _bannerResponseId;
    private static string _interstitialResponseId;
    public Text ErrorText;

    void Start()
    {
        // Both initialization callbacks only log, so neither success nor failure changes game
        // state.
        TapsellPlus.Initialize(TAPSELLPLUS_KEY, (adNetworkName) =>
        {
            Debug.Log(adNetworkName + " Initialized Successfully.");
        }, (error) => {
            Debug.Log(error.ToString());
        });

        TapsellPlus.SetGdprConsent(true); // enable (true)  or disable (false) Personalized Ads

        Request();
        Show();
    }
    void Update()
    {
        
    }


    /// <summary>
    /// Requests a rewarded video. The response callback overwrites _responseId, and Show later
    /// reads it.
    /// </summary>
    public void Request()
    {
        for (var i=0; i<1000; i++)
        {
            TapsellPlus.RequestRewardedVideoAd(ZoneID, (tapsellPlusAdModel) =>
            {
                Debug.Log("on response " + tapsellPlusAdModel.responseId);
                _responseId = tapsellPlusAdModel.responseId;
            }, error => Debug.Log("Error " + error.message));

            return;
        }
    }

    /// <summary>
    /// The callbacks passed are, in order, open, reward, close and error. Only the reward callback
    /// changes game state.
    /// </summary>
    public void Show()
    {
        TapsellPlus.ShowRewardedVideoAd(_responseId, (tapsellPlusAdModel) =>
        {
            Debug.Log("onOpenAd " + tapsellPlusAdModel.zoneId);
        }, (tapsellPlusAdModel) =>
        {
            Debug.Log("onReward " + tapsellPlusAdModel.zoneId);
            // Start-panel case: the start panel is open, the win page is closed, and no win-page
            // reward is pending. This case grants a fixed 25 coins.
            if (GetComponent<UI_Controller>().PanelStart.activeInHierarchy &&
                    !GetComponent<UI_Controller>().WinPage.activeInHierarchy && !GlobalVars.GetAdvertising_WinPage)
            {
                // Before the reward is added, Coin is reset to CoinFake - 18 if the two differ.
                // For example, Coin 100 with CoinFake 118 ends as Coin 125, CoinGame 125 and
                // CoinFake 143.
                if (GetComponent<GameManager>().Coin != GetComponent<GameManager>().CoinFake - 18)
                {
                    GetComponent<GameManager>().Coin = GetComponent<GameManager>().CoinFake - 18;
                }
                GetComponent<GameManager>().Coin += 25;
                GlobalVars.CoinGame = GetComponent<GameManager>().Coin;
                GetComponent<GameManager>().CoinFake = GlobalVars.CoinGame + 18;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CoinGame", GetComponent<GameManager>().Coin);

                //after ad
                for (int i = 0; i < GetComponent<UI_Controller>().PanelTapsell_Message.transform.
                GetChild(0).childCount; i++)
                {
                    // Hides every child under the message panel's first child. The receipt panel,
                    // whose second child shows the amount, is then the only message left turned
                    // on.
                    GetComponent<UI_Controller>().PanelTapsell_Message.transform
                        .GetChild(0).GetChild(i).gameObject.SetActive(false);
                }
                GetComponent<UI_Controller>().PanelTapsell_Message.SetActive(true);
                GetComponent<UI_Controller>().PanelReceive_Seke.SetActive(true);
                GetComponent<UI_Controller>().PanelReceive_Seke.transform
                    .GetChild(1).GetComponent<Text>().text = 25.ToString();

                // Refreshes the store balance label held by UI_Controller with the new total.
                GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(0).GetComponent<Text>().text = GlobalVars.CoinGame.ToString();
            }
            else if (GetComponent<UI_Controller>().WinPage.activeInHierarchy && 
                    GlobalVars.GetAdvertising_WinPage && !GetComponent<UI_Controller>().PanelStart.activeInHierarchy)
            {
                // Win-page case: the win page is open, GetAdvertising_WinPage is set, and the
                // start panel is hidden. Clearing the flag first means a later reward callback
                // cannot enter this branch again until the flag is set anew. The ad buttons also
                // switch to their inactive state.
                GlobalVars.GetAdvertising_WinPage = false;
                GetComponent<GameManager>().Advertising_NotActive.SetActive(true);
                GetComponent<GameManager>().Advertising_Active.SetActive(false);
                if (GetComponent<GameManager>().Coin != GetComponent<GameManager>().CoinFake - 18)
                {
                    GetComponent<GameManager>().Coin = GetComponent<GameManager>().CoinFake - 18;
                }
                // The reward is the Score of the child at index LevelGame - 1 under LevelsGame, so
                // LevelGame is counted from 1. For example, LevelGame 3 with Score 40 and Coin 200
                // gives Coin 240 and CoinFake 258.
                GetComponent<GameManager>().Coin += GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame - 1).GetComponent<Levels>().Score;
                GlobalVars.CoinGame = GetComponent<GameManager>().Coin;
                GetComponent<GameManager>().CoinFake = GlobalVars.CoinGame + 18;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CoinGame", GetComponent<GameManager>().Coin);

                //after ad
                for (int i = 0; i < GetComponent<UI_Controller>().PanelTapsell_Message.transform.
                GetChild(0).childCount; i++)
                {
                    GetComponent<UI_Controller>().PanelTapsell_Message.transform
                        .GetChild(0).GetChild(i).gameObject.SetActive(false);
                }
                GetComponent<UI_Controller>().PanelTapsell_Message.SetActive(true);
                GetComponent<UI_Controller>().PanelReceive_Seke.SetActive(true);
                // Shows the level reward with a leading plus sign, such as +40. The start-panel
                // case shows a plain 25 instead.
                GetComponent<UI_Controller>().PanelReceive_Seke.transform
                    .GetChild(1).GetComponent<Text>().text = 
                    "+"+GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame - 1).GetComponent<Levels>().Score.ToString();

                // Needs an active object tagged Store_Score in the scene, or the lookup finds
                // nothing.
                GameObject.FindGameObjectWithTag("Store_Score").transform.GetChild(0).GetComponent<Text>().text = GlobalVars.CoinGame.ToString();

            }
        }, (tapsellPlusAdModel) =>
        {
            Debug.Log("onCloseAd " + tapsellPlusAdModel.zoneId);
        }, (error) =>
        {
            Debug.Log("onError " + error.errorMessage);
        });
    }
    public void Request_Banner()
    {
        // Requests a standard banner. Its response ID is stored for Show_Banner and Destroy.
        TapsellPlus.RequestStandardBannerAd(ZoneID_Banner, 1, (tapsellPlusAdModel) =>
        {
            Debug.Log("on response " + tapsellPlusAdModel.responseId);
            _bannerResponseId = tapsellPlusAdModel.responseId;
        }, error => Debug.Log("Error " + error.message));
    }
    public void Show_Banner()
    {
        // Shows the banner whose ID Request_Banner stored. The numeric arguments go to the SDK
        // unchanged.
        TapsellPlus.ShowStandardBannerAd(_bannerResponseId, 2, 5, (tapsellPlusAdModel) =>
        {
            Debug.Log("onOpenAd " + tapsellPlusAdModel.zoneId);
        }, (error) =>
        {
            Debug.Log("onError " + error.errorMessage);
        });
    }
    public void Request_Banner_2()
    {
        // Requests an interstitial ad and stores its response ID for Show_Banner_2.
        TapsellPlus.RequestInterstitialAd(ZoneID_Interstitial, (tapsellPlusAdModel) =>
        {
            Debug.Log("on response " + tapsellPlusAdModel.responseId);
            _interstitialResponseId = tapsellPlusAdModel.responseId;
        }, error => Debug.Log("Error " + error.message));
    }
    public void Show_Banner_2()
    {
        // Shows the stored interstitial. Its open, close and error callbacks only log.
        TapsellPlus.ShowInterstitialAd(_interstitialResponseId, (tapsellPlusAdModel) =>
        {
            Debug.Log("onOpenAd " + tapsellPlusAdModel.zoneId);
        }, (tapsellPlusAdModel) =>
        {
            Debug.Log("onCloseAd " + tapsellPlusAdModel.zoneId);
        }, (error) =>
        {
            Debug.Log("onError " + error.errorMessage);
        });
    }
    public void Hide()
    {
        // Hide and Display switch the visibility of the current standard banner without releasing
        // it.
        TapsellPlus.HideStandardBannerAd();
    }
    public void Display()
    {
        TapsellPlus.DisplayStandardBannerAd();
    }
    public void Destroy()
    {
        // Releases the banner named by _bannerResponseId. Showing a banner again after this needs
        // a new Request_Banner.
        TapsellPlus.DestroyStandardBannerAd(_bannerResponseId);
    }
}
