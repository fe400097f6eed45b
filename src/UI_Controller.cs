using UnityEngine;

public class UI_Controller : MonoBehaviour
{
    public GameObject PanelStart;
    public GameObject PanelStore;
    public GameObject PanelNotEnoughCoin;
    public GameObject PanelTapsell_Message;
    public GameObject PanelReceive_Seke;

    public GameObject WinPage;
    public GameObject WinPage_CAR;
    public Animator WinPage_CAR_Anim;
    public GameObject WinPage_ParticalSystem;
    public GameObject WinPage_CoinAnim;
    public bool NextCharacter;

    public GameObject Store_Score_Bar;
    public Animator PanelStore_Score_Bar_Anim;

    public GameObject Icon_InGame_Character;

    /// <summary>
    /// The current character, 1-based, the one ShowAnswer shows.
    /// </summary>
    public int CharacterIndex
    {
        get { return GlobalVars.CharacterGame; }
    }

    /// <summary>
    /// The options menu is the first child of the OptionBTN object, open while its y scale is above 0.
    /// </summary>
    public void OptionBTN()
    {
        Transform Menu = GameObject.FindGameObjectWithTag("OptionBTN").transform.GetChild(0);
        Menu.localScale = new Vector3(1, Menu.localScale.y > 0 ? 0 : 1, 1);
    }

    public void Delete_Advertising_Banner()
    {
        GetComponent<TapsellManager>().Destroy();
    }

    public void StoreBTN_Exit()
    {
        PanelStore.SetActive(false);
    }
}
