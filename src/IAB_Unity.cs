/*
 * Credits coins after an in-app purchase. Successful_CoinUp maps the purchased product ID to a
 * coin amount and hands it to SetCoin. SetCoin adds the amount to the shared balance and saves it
 * through ObscuredPrefs. It then copies the balance into GameManager and the store label, closes
 * the store, and opens the message panel with the amount received. An ID with no matching case
 * falls through the switch and changes nothing.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using RTLTMPro;

public class IAB_Unity : MonoBehaviour
{
    int Seke;
    public Text myCoin;

    /// <summary>
    /// Matching is exact and case-sensitive. Two IDs each lead to the amounts 520, 850, 2222 and
    /// 5000, so either ID credits the same coins.
    /// </summary>
    public void Successful_CoinUp(string sku)
    {
        Seke = 0;
        switch (sku)
        {
            case "Masal160Coins":
                SetCoin(160);
                break;
            case "Masal520Coins" :
                SetCoin(520);
                break;
            case "Masal850Coins":
                SetCoin(850);
                break;
            case "Masal1200Coins":
                SetCoin(1200);
                break;

            case "Masal1610Coins":
                SetCoin(1610);
                break;

            case "Masal2100Coins":
                SetCoin(2100);
                break;

            case "Masal2222NorouzSale":
                SetCoin(2222);
                break;

            case "Masal5000NorouzSale":
                SetCoin(5000);
                break;

            case "Masal200Coins":
                SetCoin(200);
                break;

            case "520MasalCoin":
                SetCoin(520);
                break;

            case "850MasalCoin":
                SetCoin(850);
                break;

            case "2222MasalCoin":
                SetCoin(2222);
                break;

            case "5000MasalCoin":
                SetCoin(5000);
                break;

            case "12000MasalCoin":
                SetCoin(12000);
                break;
        }
    }

    /// <summary>
    /// IdPurchase is the coin amount to add, not an identifier. For example, a balance of 100 and a
    /// 160-coin purchase give CoinGame 260, Coin 260 and CoinFake 278.
    /// </summary>
    void SetCoin(int IdPurchase)
    {
        GlobalVars.CoinGame += IdPurchase;
        Seke = IdPurchase;
        ObscuredPrefs.SetInt("CoinGame", GlobalVars.CoinGame);
        ObscuredPrefs.Save();
        GameObject.Find("GameManager").GetComponent<GameManager>().Coin = GlobalVars.CoinGame;
        // CoinFake is kept 18 above Coin. Later code compares the two and resets Coin from
        // CoinFake - 18 when they disagree, so both must change together.
        GameObject.Find("GameManager").GetComponent<GameManager>().CoinFake = GlobalVars.CoinGame + 18;
        // The store label is refreshed only when it is showing. The tag lookup needs an active
        // object tagged Store_Score in the scene.
        if (GameObject.FindGameObjectWithTag("Store_Score").transform.gameObject.activeInHierarchy)
        {
            GameObject.FindGameObjectWithTag("Store_Score").transform.GetChild(0).GetComponent<Text>().text = GlobalVars.CoinGame.ToString();
        }
        // The store closes before the message panel opens. Every child under the panel's first
        // child is hidden, so only the coin-receipt panel turned on below is visible.
        GameObject.Find("GameManager").GetComponent<UI_Controller>().StoreBTN_Exit();
        GameObject.Find("GameManager").GetComponent<UI_Controller>().PanelTapsell_Message.SetActive(true);
        for (int i = 0; i < GameObject.Find("GameManager").GetComponent<UI_Controller>().PanelTapsell_Message.transform.
            GetChild(0).childCount; i++)
        {
            GameObject.Find("GameManager").GetComponent<UI_Controller>().PanelTapsell_Message.transform
                .GetChild(0).GetChild(i).gameObject.SetActive(false);
        }
        // Seke holds the amount just credited, and the receipt text at child index 1 shows it.
        if (Seke != 0)
        {
            GameObject.Find("GameManager").GetComponent<UI_Controller>().PanelReceive_Seke.SetActive(true);
            GameObject.Find("GameManager").GetComponent<UI_Controller>().PanelReceive_Seke.transform
                .GetChild(1).GetComponent<Text>().text = Seke.ToString();
        }

        if (GameObject.Find("GameManager").GetComponent<GameManager>().Coin != GetComponent<GameManager>().CoinFake - 18)
        {
            GameObject.Find("GameManager").GetComponent<GameManager>().Coin = GetComponent<GameManager>().CoinFake - 18;
        }

        // myCoin is an Inspector-assigned label that also receives the new balance.
        myCoin.text = GlobalVars.CoinGame.ToString();
    }
}
