/*
 * Runs a word-ordering puzzle: it loads the player's progress from ObscuredPrefs, builds a level's
 * blank and pre-filled word slots from its Levels component, and scatters the answer and wrong
 * words over a keyboard of 3 to 6 buttons. Taps reach GetChar from the buttons; on release Update
 * calls CheckAnswer, which either clears a wrong attempt after a delay or starts ShowAnswer to
 * fill the slots, award coins and move progress on. GlobalVars.PlayMode gates input and GetHelp,
 * and is true only between the end of StartLevel and a win. Coin is checked against CoinFake
 * before every change and restored from it when they differ.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    #region PublicReference
    /// <summary>
    /// Player's coins; each change first restores it from CoinFake and then sets CoinFake back to
    /// Coin + 18.
    /// </summary>
    public int Coin;
    /// <summary>
    /// Shadow of Coin, kept 18 above it; when Coin != CoinFake - 18, Coin is overwritten with
    /// CoinFake - 18.
    /// </summary>
    public int CoinFake;

    public Text Incorrect_Length;
    public Text InfoLevel_Number;

    public GameObject LevelGame;
    /// <summary>
    /// Level index passed to PrepareLevel; when it equals GlobalVars.LevelGame the level is the
    /// current one, and only then are help panels shown, coins awarded and progress advanced.
    /// </summary>
    public int ReciveNumber;

    /// <summary>
    /// The blank slots the player must fill, taken from whichever of Grid_Game1 or Grid_Game2
    /// received the empty upWord entries.
    /// </summary>
    public GameObject[] BTN_UpWord;

    public GameObject BTN_Answer;

    public GameObject Grid_Game1;
    public GameObject Grid_Game2;

    public Text txtShow;

    public GameObject TextZarbolMasal_WinPage;

    public GameObject ExitPage;

    /// <summary>
    /// Keyboard buttons of the active plate; StartLevel replaces this array with the children of
    /// PlatBTN3 to PlatBTN6 to match the word count.
    /// </summary>
    public GameObject[] BTN;

    public GameObject Text_Answer;
    public GameObject Grid_GameAnswer;

    /// <summary>
    /// The plate chosen for the current level; ClaerAnswer resets the Sent flag on its children.
    /// </summary>
    public GameObject PlatBTN;
    public GameObject PlatBTN3;
    public GameObject PlatBTN4;
    public GameObject PlatBTN5;
    public GameObject PlatBTN6;

    public GameObject Advertising_Active;
    public GameObject Advertising_NotActive;

    public GameObject PanelHelpGame;

    public GameObject ParticalSystem_InGame;
    public GameObject panelEmtiyaz;
    #endregion

    #region String
    /// <summary>
    /// Words in their correct order; these arrays belong to the level's Levels component.
    /// </summary>
    public string[] Answer;
    public string[] Incorrect;
    /// <summary>
    /// Answer followed by Incorrect; its length picks the keyboard plate.
    /// </summary>
    public string[] F;
    /// <summary>
    /// Words the player has tapped, by position; sized to the number of keyboard buttons.
    /// </summary>
    public string[] GetAnswer;
    #endregion

    #region Int
    public int MoveX;
    public int NumChar;

    /// <summary>
    /// Next index in GetAnswer that GetChar writes to; set back to 0 on every release and by
    /// ClaerAnswer.
    /// </summary>
    public int Counter;
    /// <summary>
    /// Run of filled slots counted by GetHelp from index 0; reset at the first blank.
    /// </summary>
    public int CounterHelp;
    #endregion

    #region Bool
    /// <summary>
    /// Per answer position, whether the tapped word matches; CheckAnswer sets entries and
    /// ClaerAnswer clears them.
    /// </summary>
    public bool[] Array_BoolGM;
    /// <summary>
    /// True after CheckAnswer finds any position that does not match.
    /// </summary>
    public bool Faul;
    #endregion

    #region Object
    public GameObject obj_Touch;
    private RaycastHit hit;
    #endregion

    #region void
    void Awake()
    {

        // A stored coin count of 0 clears IsSecond before Start runs.
        if (ObscuredPrefs.GetInt("CoinGame") == 0)
        {
            ObscuredPrefs.SetBool("IsSecond", false);
        }
    }

    void Start()
    {
        // ActiveSecond is set at the end of the first-run branch below, so later launches take
        // this branch and read the saved progress.
        if (ObscuredPrefs.GetBool("ActiveSecond"))
        {
            GlobalVars.LevelGame = ObscuredPrefs.GetInt("Level");
            // Reports the loaded level index through the main camera's FindError_Event.
            GameObject.FindGameObjectWithTag("MainCamera").transform.GetComponent<FindError_Event>().FindError_Print(GlobalVars.LevelGame.ToString());

            // Season and character are read back from the saved level's Levels component rather
            // than from their own keys, so they follow the level data.
            ObscuredPrefs.SetInt("Season", GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame).GetComponent<Levels>().Season);
            ObscuredPrefs.SetInt("Character", GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame).GetComponent<Levels>().Character);

            GlobalVars.SeasonGame = ObscuredPrefs.GetInt("Season");
            GlobalVars.CharacterGame = ObscuredPrefs.GetInt("Character");

            Coin = ObscuredPrefs.GetInt("CoinGame");
            // Starts the shadow copy that StartLevel, ShowAnswer and GetHelp compare Coin against.
            CoinFake = Coin + 18;
            GlobalVars.CoinGame = Coin;
        }
        else if (ObscuredPrefs.GetBool("ActiveSecond") == false)
        {
            print("ok");
            GlobalVars.LevelGame = 0;

            // First run: level 0, season 1, character 1, sound and music on, 280 coins and all
            // help panels unseen, then ActiveSecond so this branch runs only once before Save
            // writes everything.
            ObscuredPrefs.SetInt("Level", 0);
            ObscuredPrefs.SetInt("Season", 1);
            ObscuredPrefs.SetInt("Character", 1);
            ObscuredPrefs.SetBool("Sound", true);
            ObscuredPrefs.SetBool("Music", true);
            ObscuredPrefs.SetInt("CoinGame", 280);

            Coin = ObscuredPrefs.GetInt("CoinGame");
            CoinFake = Coin + 18;
            GlobalVars.CoinGame = Coin;

            GlobalVars.LevelGame = ObscuredPrefs.GetInt("Level");
            GlobalVars.SeasonGame = ObscuredPrefs.GetInt("Season");
            GlobalVars.CharacterGame = ObscuredPrefs.GetInt("Character");

            ObscuredPrefs.SetBool("Help01", false);
            ObscuredPrefs.SetBool("Help02", false);
            ObscuredPrefs.SetBool("Help03", false);

            ObscuredPrefs.SetBool("BoxScore", false);

            ObscuredPrefs.SetBool("Sound", true);
            ObscuredPrefs.SetBool("Music", true);

            ObscuredPrefs.SetBool("ActiveSecond", true);

            ObscuredPrefs.Save();
        }

        GlobalVars.ActiveSound = ObscuredPrefs.GetBool("Sound");
        GlobalVars.ActiveMusic = ObscuredPrefs.GetBool("Music");

        // Clears a bool key named by each level's index ("0", "1", ...) on every launch, one per
        // child of LevelsGame.
        for (int i = 0; i < GameObject.Find("LevelsGame").transform.childCount; i++)
        {
            ObscuredPrefs.SetBool(i.ToString(), false);
        }

        // The source is enabled in both cases and only its volume follows the music setting, so it
        // always plays and can be unmuted by volume alone.
        if (GlobalVars.ActiveMusic)
        {
            GameObject.Find("FirstMusic").GetComponent<AudioSource>().enabled = true;
            GameObject.Find("FirstMusic").GetComponent<AudioSource>().volume = 1;
        }
        else
        {
            GameObject.Find("FirstMusic").GetComponent<AudioSource>().enabled = true;
            GameObject.Find("FirstMusic").GetComponent<AudioSource>().volume = 0;
        }
        GameObject.Find("FirstMusic").GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Readies the board for the next level: empties every keyboard button's Character, which
    /// RandomBTN needs to find free buttons, hides the keyboard plate and removes all word slots
    /// and tapped-word texts.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < BTN.Length; i++)
        {
            BTN[i].GetComponent<BTN_Keyboard>().Character = "";
        }

        BTN[0].transform.parent.gameObject.SetActive(false);

        // Destroy takes effect after the current frame, so childCount stays fixed while these
        // loops walk the children by index.
        for (int i = 0; i < Grid_Game1.transform.childCount; i++)
        {
            Destroy(Grid_Game1.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < Grid_Game2.transform.childCount; i++)
        {
            Destroy(Grid_Game2.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < Grid_GameAnswer.transform.childCount; i++)
        {
            Destroy(Grid_GameAnswer.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Input is read only while PlayMode is on and only in the Windows editor (mouse) or on Android
    /// (first touch); other platforms get no input here.
    /// </summary>
    void Update()
    {
        if (GlobalVars.PlayMode)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // A new press wipes any previous attempt, which also cancels a clear still
                    // pending from CheckAnswer.
                    ClaerAnswer();

                    if (GameObject.FindGameObjectWithTag("OptionBTN").activeInHierarchy)
                    {
                        // An options panel whose first child has a positive y scale is treated as
                        // open and is closed by the press.
                        if (GameObject.FindGameObjectWithTag("OptionBTN").transform.GetChild(0).localScale.y > 0)
                        {
                            GetComponent<UI_Controller>().OptionBTN();
                        }
                    }
                }

                if (Input.GetMouseButtonUp(0))
                {
                    // Releasing ends the attempt: the write index restarts and the tapped words
                    // are checked.
                    Counter = 0;

                    CheckAnswer();
                }
            }
            else
            if (Application.platform == RuntimePlatform.Android)
            {
                // A frame with no finger on the screen has no touch to read.
                if (Input.touchCount == 0)
                    return;
                Touch FirstTouch = Input.GetTouch(0);

                if (FirstTouch.phase == TouchPhase.Began)
                {
                    ClaerAnswer();

                    if (GameObject.FindGameObjectWithTag("OptionBTN").transform.GetChild(0).localScale.y > 0)
                    {
                        GetComponent<UI_Controller>().OptionBTN();
                    }

                }

                if (FirstTouch.phase == TouchPhase.Ended)
                {
                    Counter = 0;

                    CheckAnswer();
                }
            }
        }
    }

    /// <summary>
    /// Both branches load the level at Number; ReciveNumber keeps that index so later steps can
    /// tell the current level from a replay.
    /// </summary>
    public void PrepareLevel(int Number)
    {
        ReciveNumber = Number;
        if (Number == GlobalVars.LevelGame)
        {
            GlobalVars.LevelGame = Number;
            FindLevelGame(GlobalVars.LevelGame);
        }
        else
        {
            FindLevelGame(Number);
        }
    }

    bool _nullFirst = true;
    /// <summary>
    /// Loads the level child at num and builds it; when GlobalVars.LevelGame has passed the last
    /// child, as it does after winning the final level, it shows ExitPage and stops play instead.
    /// </summary>
    public void FindLevelGame(int num)
    {
        // The bound is tested on GlobalVars.LevelGame, not on num.
        if (GameObject.Find("LevelsGame").transform.childCount > GlobalVars.LevelGame)
        {
            LevelGame = GameObject.Find("LevelsGame").transform.GetChild(num).gameObject;

            Transform Obj = LevelGame.transform;
            // The arrays are the Levels component's own, so writes to Answer change the level data.
            Answer = Obj.GetComponent<Levels>().SiniWord;

            Incorrect = Obj.GetComponent<Levels>().incorrect;

            StartLevelBTN();
        }
        else
        {
            ExitPage.SetActive(true);
            GlobalVars.PlayMode = false;
        }
    }

    /// <summary>
    /// Entry point for buttons; runs StartLevel as a coroutine because it waits before turning play
    /// on.
    /// </summary>
    public void StartLevelBTN()
    {
        StartCoroutine(StartLevel());
    }

    /// <summary>
    /// Builds the board for LevelGame: slots, keyboard, shuffled words, then optional help after
    /// 0.3 s, and only then turns PlayMode on.
    /// </summary>
    IEnumerator StartLevel()
    {
        GetComponent<UI_Controller>().Delete_Advertising_Banner();

        Grid_GameAnswer.GetComponent<Image>().enabled = false;

        GetComponent<UI_Controller>().Store_Score_Bar.SetActive(true);

        // Restores Coin from its shadow before showing it.
        if (Coin != CoinFake - 18)
        {
            Coin = CoinFake - 18;
        }
        GlobalVars.CoinGame = Coin;
        GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(0).GetComponent<Text>().text = GlobalVars.CoinGame.ToString();

        Array_BoolGM = new bool[Answer.Length];

        // The first upWord entry decides the layout: if it is empty, blanks go to Grid_Game1 and
        // given words to Grid_Game2, otherwise the reverse.
        _nullFirst = true;
        if (LevelGame.GetComponent<Levels>().upWord[0] != "")
        {
            _nullFirst = false;
        }

        for (int i = 0; i < LevelGame.GetComponent<Levels>().upWord.Length; i++)
        {

            if (_nullFirst)
            {
                if (LevelGame.GetComponent<Levels>().upWord[i] == "")
                {
                    GameObject Game1_Child = Instantiate(BTN_Answer, transform.position, Quaternion.identity);
                    Game1_Child.transform.SetParent(Grid_Game1.transform, false);
                }
                else
                {
                    GameObject Game2_Child = Instantiate(BTN_Answer, transform.position, Quaternion.identity);
                    Game2_Child.transform.SetParent(Grid_Game2.transform, false);
                    Game2_Child.GetComponent<RTLTMPro.RTLTextMeshPro>().text = LevelGame.GetComponent<Levels>().upWord[i];
                    // Given words are moved to the front of their grid, so a later entry ends up
                    // before an earlier one.
                    Game2_Child.transform.SetSiblingIndex(0);
                    Game2_Child.transform.parent.GetComponent<HorizontalLayoutGroup>().childForceExpandWidth = false;
                }
            }
            else
            {
                if (LevelGame.GetComponent<Levels>().upWord[i] != "")
                {
                    GameObject Game1_Child = Instantiate(BTN_Answer, transform.position, Quaternion.identity);
                    Game1_Child.transform.SetParent(Grid_Game1.transform, false);
                    Game1_Child.GetComponent<RTLTMPro.RTLTextMeshPro>().text = LevelGame.GetComponent<Levels>().upWord[i];
                    Game1_Child.transform.SetSiblingIndex(0);
                    Game1_Child.transform.parent.GetComponent<HorizontalLayoutGroup>().childForceExpandWidth = false;
                }
                else
                {
                    GameObject Game2_Child = Instantiate(BTN_Answer, transform.position, Quaternion.identity);
                    Game2_Child.transform.SetParent(Grid_Game2.transform, false);
                }
            }
        }

        // Takes the slots from the grid that holds the blanks, in child order; for example upWord
        // {"", "", "x"} puts two blanks in Grid_Game1 and those two become BTN_UpWord.
        if (_nullFirst)
        {
            BTN_UpWord = new GameObject[Grid_Game1.transform.childCount];
            for (int i = 0; i < BTN_UpWord.Length; i++)
            {
                BTN_UpWord[i] = Grid_Game1.transform.GetChild(i).gameObject;
            }

        }
        else
        {
            BTN_UpWord = new GameObject[Grid_Game2.transform.childCount];
            for (int i = 0; i < BTN_UpWord.Length; i++)
            {
                BTN_UpWord[i] = Grid_Game2.transform.GetChild(i).gameObject;
            }
        }

        for (int i = 0; i < GetComponent<UI_Controller>().Icon_InGame_Character.transform.childCount; i++)
        {
            GetComponent<UI_Controller>().Icon_InGame_Character.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Shows only the in-game icon for CharacterIndex, counted from 1.
        GetComponent<UI_Controller>().Icon_InGame_Character.transform.GetChild(GetComponent<UI_Controller>().CharacterIndex - 1).gameObject.SetActive(true);

        F = Answer.Concat(Incorrect).ToArray();

        // Each case takes exactly F.Length children of its plate, so every button gets one word; a
        // length outside 3 to 6 leaves BTN and PlatBTN as they were.
        switch (F.Length)
        {
            case 3:
                {
                    BTN = new GameObject[3];
                    PlatBTN = PlatBTN3;

                    for (int i = 0; i < F.Length; i++)
                    {
                        BTN[i] = PlatBTN3.transform.GetChild(i).gameObject;
                    }

                    break;
                }

            case 4:
                {
                    BTN = new GameObject[4];
                    PlatBTN = PlatBTN4;

                    for (int i = 0; i < F.Length; i++)
                    {
                        BTN[i] = PlatBTN4.transform.GetChild(i).gameObject;
                    }

                    break;
                }

            case 5:
                {
                    BTN = new GameObject[5];
                    PlatBTN = PlatBTN5;

                    for (int i = 0; i < F.Length; i++)
                    {
                        BTN[i] = PlatBTN5.transform.GetChild(i).gameObject;
                    }

                    break;
                }

            case 6:
                {
                    BTN = new GameObject[6];
                    PlatBTN = PlatBTN6;

                    for (int i = 0; i < F.Length; i++)
                    {
                        BTN[i] = PlatBTN6.transform.GetChild(i).gameObject;
                    }

                    break;
                }
        }

        BTN[0].transform.parent.gameObject.SetActive(true);

        // One entry per button, so the player can tap up to every word, wrong ones included.
        GetAnswer = new string[BTN.Length];

        // Places each word on a randomly chosen empty button; for Answer {"a","b"} and Incorrect
        // {"c"}, F is {"a","b","c"} and the three words land on the three buttons of PlatBTN3 in
        // random order.
        for (int i = 0; i < F.Length; i++)
        {
            GameObject Random_BTN = RandomBTN();

            Random_BTN.GetComponent<BTN_Keyboard>().Character = F[i];
            Random_BTN.GetComponent<BTN_Keyboard>().SetString();
            Random_BTN.GetComponent<BTN_Keyboard>().Sent = false;
        }

        yield return new WaitForSeconds(0.3f);
        // Help panels appear only on the current level, at levels 0, 1 and 15, while their Help
        // flag is still unset.
        if (ReciveNumber == GlobalVars.LevelGame)
        {
            if (GlobalVars.LevelGame == 0 && ObscuredPrefs.GetBool("Help01") == false)
            {
                PanelHelpGame.SetActive(true);
                PanelHelpGame.transform.GetChild(2).gameObject.SetActive(true);
            }
            else if (GlobalVars.LevelGame == 1 && ObscuredPrefs.GetBool("Help02") == false)
            {
                PanelHelpGame.SetActive(true);
                PanelHelpGame.transform.GetChild(4).gameObject.SetActive(true);
            }
            else if (GlobalVars.LevelGame == 15 && ObscuredPrefs.GetBool("Help03") == false)
            {
                PanelHelpGame.SetActive(true);
                PanelHelpGame.transform.GetChild(5).gameObject.SetActive(true);
            }
        }

        GlobalVars.PlayMode = true;
    }

    /// <summary>
    /// Draws random button indices until one with an empty Character turns up, so it needs at least
    /// one empty button and relies on Reset having emptied them.
    /// </summary>
    public GameObject RandomBTN()
    {
        int RandomIndex = Random.Range(0, BTN.Length);

        while (BTN[RandomIndex].GetComponent<BTN_Keyboard>().Character != "")
        {
            RandomIndex = Random.Range(0, BTN.Length);
        }

        return BTN[RandomIndex];
    }



    /// <summary>
    /// Called with a tapped word: stores it at Counter and adds its text to the front of the answer
    /// grid, so the newest word shows first.
    /// </summary>
    public void GetChar(string Get)
    {
        GetAnswer[Counter] = Get;

        GameObject Text_Clone = Instantiate(Text_Answer, transform.position, Quaternion.identity);
        Text_Clone.transform.SetParent(Grid_GameAnswer.transform, false);

        Text_Clone.transform.SetSiblingIndex(0);
        Text_Clone.GetComponent<RTLTMPro.RTLTextMeshPro>().text = Get;

        // Counter may reach BTN.Length here; the release in Update sets it back to 0.
        if (Counter < BTN.Length)
        {
            Counter++;
        }
        else
        {
            Counter = 0;
        }
    }

    /// <summary>
    /// Positions are compared only once the number of non-empty taps equals Answer.Length; any
    /// other count leaves every Array_BoolGM entry false, which counts as a miss.
    /// </summary>
    public void CheckAnswer()
    {
        int counter = 0;

        if (GetAnswer.Length != 0)
        {
            for (int i = 0; i < GetAnswer.Length; i++)
            {
                if (GetAnswer[i] != "" && GetAnswer[i] != null)
                {
                    counter++;
                }
            }
        }

        // Example: Answer {"a","b"} and taps "b","a" give counter 2, so both positions are
        // compared, neither matches and Faul becomes true.
        if (Answer.Length == counter)
        {
            for (int i = 0; i < Answer.Length; i++)
            {
                if (GetAnswer[i] == Answer[i])
                {
                    Array_BoolGM[i] = true;
                }
            }
        }

        // With an empty Answer, Array_BoolGM has no entries and Faul stays false, so the level
        // counts as solved.
        Faul = false;
        for (int i = 0; i < Array_BoolGM.Length; i++)
        {
            if (!Array_BoolGM[i])
            {
                Faul = true;
            }
        }

        // Solved: green background and particles, ShowAnswer starts, play stops and everything
        // under DrawPanel is removed.
        if (Faul == false)
        {
            Grid_GameAnswer.GetComponent<Image>().color = new Color(0f, 0.42f, 0f, 1f);
            Grid_GameAnswer.GetComponent<Image>().enabled = true;

            ParticalSystem_InGame.SetActive(true);
            ParticalSystem_InGame.transform.GetChild(0).GetComponent<ParticleSystem>().Play();

            StartCoroutine(ShowAnswer());
            GlobalVars.PlayMode = false;

            if (GameObject.Find("DrawPanel").transform.childCount > 0)
            {
                for (int i = 0; i < GameObject.Find("DrawPanel").transform.childCount; i++)
                {
                    Destroy(GameObject.Find("DrawPanel").transform.GetChild(i).gameObject);
                }
            }
        }
        else if (Faul == true)
        {
            // A wrong attempt with at least one tap turns the background red; an attempt with no
            // taps changes nothing.
            if (counter > 0)
            {
                Grid_GameAnswer.GetComponent<Image>().color = new Color(0.65f, 0.07f, 0.07f, 1f);
                Grid_GameAnswer.GetComponent<Image>().enabled = true;
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                if (counter > 0)
                {
                    Touch FirstTouch = Input.GetTouch(0);
                    if (FirstTouch.phase == TouchPhase.Ended)
                    {
                        // Clears the attempt 0.7 s after release; the 1000 s repeat never runs
                        // because ClaerAnswer cancels its own invoke.
                        InvokeRepeating("ClaerAnswer", 0.7f, 1000);
                    }
                }
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (counter > 0)
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        InvokeRepeating("ClaerAnswer", 0.7f, 1000);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Undoes an attempt: hides the background, empties GetAnswer, removes the tapped-word texts,
    /// releases the keyboard buttons, resets the match flags and Counter, and cancels any clear
    /// still scheduled.
    /// </summary>
    public void ClaerAnswer()
    {
        Grid_GameAnswer.GetComponent<Image>().enabled = false;

        for (int i = 0; i < GetAnswer.Length; i++)
        {
            GetAnswer[i] = "";
        }

        for (int i = 0; i < Grid_GameAnswer.transform.childCount; i++)
        {
            if (Grid_GameAnswer.transform.GetChild(i).GetComponent<RTLTMPro.RTLTextMeshPro>().text != "")
            {
                GetAnswer[i] = "";
                Destroy(Grid_GameAnswer.transform.GetChild(i).gameObject);
            }
        }

        for (int i = 0; i < PlatBTN.transform.childCount; i++)
        {
            PlatBTN.transform.GetChild(i).GetComponent<BTN_Keyboard>().Sent = false;
        }

        // Runs over Answer.Length entries, which matches the size StartLevel gives Array_BoolGM.
        for (int i = 0; i < Answer.Length; i++)
        {
            Array_BoolGM[i] = false;
        }

        txtShow.text = null;
        Counter = 0;

        CancelInvoke("ClaerAnswer");
    }

    /// <summary>
    /// Win sequence: shows the answer in the slots, then after 2 s opens the win page with the
    /// character's car and the level's sentence, switches music and, on the current level only,
    /// awards coins and moves progress to the next level, then clears the board with Reset.
    /// </summary>
    IEnumerator ShowAnswer()
    {
        for (int i = 0; i < GetComponent<UI_Controller>().WinPage_CAR.transform.childCount; i++)
        {
            GetComponent<UI_Controller>().WinPage_CAR.transform.GetChild(i).gameObject.SetActive(false);
        }

        bool ActiveParticalSystem = false;

        if (GlobalVars.ActiveMusic)
        {
            GameObject.Find("EffectMusic_ShowAnswer").GetComponent<AudioSource>().Play();
        }

        // Slots are filled from the end: for three slots, slot 2 gets SiniWord[0], slot 1
        // SiniWord[1] and slot 0 SiniWord[2], the same mapping GetHelp uses.
        for (int i = BTN_UpWord.Length; i > 0; i--)
        {
            BTN_UpWord[i - 1].GetComponent<RTLTMPro.RTLTextMeshPro>().text = LevelGame.GetComponent<Levels>().SiniWord[BTN_UpWord.Length - i];
            BTN_UpWord[i - 1].GetComponent<ContentSizeFitter>().enabled = true;
        }

        GlobalVars.PlayMode = false;

        yield return new WaitForSeconds(2f);

        if (GlobalVars.ActiveMusic)
        {
            GameObject.Find("EffectMusic_ShowAnswer_Win").GetComponent<AudioSource>().Play();
        }

        GetComponent<UI_Controller>().WinPage_CAR.transform.GetChild(GlobalVars.CharacterGame - 1).gameObject.SetActive(true);
        print(GetComponent<UI_Controller>().WinPage_CAR.transform.GetChild(GlobalVars.CharacterGame - 1).name);
        GetComponent<UI_Controller>().WinPage.SetActive(true);
        GetComponent<UI_Controller>().WinPage_CAR_Anim = GetComponent<UI_Controller>().WinPage.transform.GetComponent<Animator>();
        print("MoveCar" + GlobalVars.CharacterGame.ToString());
        // The animator bool is named "MoveCar" followed by the character number, for example
        // "MoveCar2".
        GetComponent<UI_Controller>().WinPage_CAR_Anim.SetBool("MoveCar" + GlobalVars.CharacterGame.ToString(), true);

        ParticalSystem_InGame.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        ParticalSystem_InGame.SetActive(false);

        // FirstMusic and ThirdMusic are disabled and SecondMusic takes over, muted by volume when
        // music is off.
        GameObject.Find("FirstMusic").GetComponent<AudioSource>().enabled = false;
        GameObject.Find("ThirdMusic").GetComponent<AudioSource>().enabled = false;

        GameObject.Find("SecondMusic").GetComponent<AudioSource>().enabled = true;

        if (GlobalVars.ActiveMusic)
        {
            GameObject.Find("SecondMusic").GetComponent<AudioSource>().volume = 1;
        }
        else
        {
            GameObject.Find("SecondMusic").GetComponent<AudioSource>().volume = 0;
        }

        GameObject.Find("SecondMusic").GetComponent<AudioSource>().Play();

        string Str = "";

        // Joins the mainTens words with a space after each, so {"x","y"} becomes "x y ".
        for (int i = 0; i < LevelGame.GetComponent<Levels>().mainTens.Length; i++)
        {
            Str += LevelGame.GetComponent<Levels>().mainTens[i] + " ";
        }

        TextZarbolMasal_WinPage.GetComponent<RTLTMPro.RTLTextMeshPro>().text = Str;



        // A replay (ReciveNumber differs from the current level) gives no coins and no progress.
        if (ReciveNumber == GlobalVars.LevelGame)
        {
            ActiveParticalSystem = true;

            Advertising_Active.SetActive(true);
            Advertising_NotActive.SetActive(false);
            GlobalVars.GetAdvertising_WinPage = true;

            if (Coin != CoinFake - 18)
            {
                Coin = CoinFake - 18;
            }
            // Adds the just-solved level's Score; for example 280 coins and Score 20 give Coin 300
            // and CoinFake 318, and 300 is saved.
            Coin += GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame).GetComponent<Levels>().Score;
            CoinFake = Coin + 18;
            ObscuredPrefs.SetInt("CoinGame", Coin);
            GlobalVars.CoinGame = Coin;

            // When a next level exists, NextCharacter is flagged if its character differs, and
            // level, season and character advance and are saved.
            if ((GlobalVars.LevelGame + 1) < GameObject.Find("LevelsGame").transform.childCount)
            {
                if (GlobalVars.CharacterGame !=
                    GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame + 1).GetComponent<Levels>().Character)
                {
                    GetComponent<UI_Controller>().NextCharacter = true;
                }

                GlobalVars.LevelGame++;

                GlobalVars.SeasonGame = GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame).GetComponent<Levels>().Season;
                GlobalVars.CharacterGame = GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame).GetComponent<Levels>().Character;

                ObscuredPrefs.SetInt("Level", GlobalVars.LevelGame);
                ObscuredPrefs.SetInt("Season", GlobalVars.SeasonGame);
                ObscuredPrefs.SetInt("Character", GlobalVars.CharacterGame);
            }
            else
            {
                // After the final level only the in-memory index moves past the end, which sends
                // FindLevelGame to ExitPage.
                GlobalVars.LevelGame++;
            }
        }
        else
        {
            print(GlobalVars.LevelGame);
            Advertising_NotActive.SetActive(true);
            Advertising_Active.SetActive(false);

            GetComponent<UI_Controller>().WinPage_ParticalSystem.SetActive(false);
            GetComponent<UI_Controller>().WinPage_ParticalSystem.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        }

        Reset();

        if (ActiveParticalSystem)
        {
            yield return new WaitForSeconds(0.3f);

            GetComponent<UI_Controller>().WinPage_CoinAnim.SetActive(true);
            GetComponent<UI_Controller>().WinPage_ParticalSystem.SetActive(true);
            GetComponent<UI_Controller>().WinPage_ParticalSystem.transform.GetChild(0).GetComponent<ParticleSystem>().Play();

            // LevelGame was already incremented above, so LevelGame - 1 is the level just won.
            GetComponent<UI_Controller>().WinPage_CoinAnim.transform.GetChild(0).GetComponent<Text>().text =
                "+" + GameObject.Find("LevelsGame").transform.GetChild(GlobalVars.LevelGame - 1).GetComponent<Levels>().Score.ToString();

            GetComponent<UI_Controller>().WinPage_ParticalSystem.transform.GetChild(0).GetComponent<ParticleSystem>().Play();

            GetComponent<UI_Controller>().PanelStore_Score_Bar_Anim = GetComponent<UI_Controller>().Store_Score_Bar.GetComponent<Animator>();

            yield return new WaitForSeconds(1.9f);

            for (int i = 0; i < GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(2).childCount; i++)
            {
                GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(2).GetChild(i).GetComponent<ParticleSystem>().Play();
            }

            GetComponent<UI_Controller>().PanelStore_Score_Bar_Anim.SetBool("BoolZoomTextBox", true);

            // The coin total is written again after the counter animation, with Coin checked
            // against its shadow first.
            if (Coin != CoinFake - 18)
            {
                Coin = CoinFake - 18;
            }
            GlobalVars.CoinGame = Coin;
            GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(0).GetComponent<Text>().text = GlobalVars.CoinGame.ToString();
            ObscuredPrefs.SetInt("CoinGame", GlobalVars.CoinGame);


            GetComponent<UI_Controller>().WinPage_CoinAnim.SetActive(false);
            GetComponent<UI_Controller>().WinPage_ParticalSystem.SetActive(false);
            GetComponent<UI_Controller>().WinPage_ParticalSystem.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();

            yield return new WaitForSeconds(1.5f);

            GetComponent<UI_Controller>().PanelStore_Score_Bar_Anim.SetBool("BoolZoomTextBox", false);

            ActiveParticalSystem = false;
        }
    }

    /// <summary>
    /// Button entry point; runs GetHelp as a coroutine so its particles can be stopped a second
    /// later.
    /// </summary>
    public void GetHelp_BTN()
    {
        StartCoroutine(GetHelp());
    }

    /// <summary>
    /// Reveals one blank slot for 45 coins while play is on; with fewer coins it opens
    /// PanelNotEnoughCoin instead.
    /// </summary>
    IEnumerator GetHelp()
    {
        if (GlobalVars.PlayMode)
        {
            bool Active_ParticalSystem = false;

            if (Coin >= 45)
            {
                // Scans from the last slot and fills the first one still showing "____" with
                // SiniWord[i], the word ShowAnswer would put there, then charges once and stops.
                for (int i = 0; i < BTN_UpWord.Length; i++)
                {
                    if (BTN_UpWord[BTN_UpWord.Length - (i + 1)].transform.GetComponent<RTLTMPro.RTLTextMeshPro>().text == "____")
                    {
                        BTN_UpWord[BTN_UpWord.Length - (i + 1)].transform.GetComponent<RTLTMPro.RTLTextMeshPro>().text = LevelGame.GetComponent<Levels>().SiniWord[i];

                        if (Coin != CoinFake - 18)
                        {
                            Coin = CoinFake - 18;
                        }
                        Coin -= 45;
                        CoinFake = Coin + 18;
                        ObscuredPrefs.SetInt("CoinGame", Coin);
                        GlobalVars.CoinGame = Coin;
                        GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(0).GetComponent<Text>().text = GlobalVars.CoinGame.ToString();

                        if (GlobalVars.ActiveMusic)
                        {
                            GameObject.Find("EffectMusic_Help").GetComponent<AudioSource>().Play();
                        }


                        for (int y = 0; y < GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(1).childCount; y++)
                        {
                            GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(1).GetChild(y).GetComponent<ParticleSystem>().Play();
                        }

                        Active_ParticalSystem = true;

                        // Counts help uses under a key made from LevelGame's ToString text.
                        ObscuredPrefs.SetInt(LevelGame.ToString(), ObscuredPrefs.GetInt(LevelGame.ToString()) + 1);




                        break;
                    }
                }

                // Counts filled slots from index 0 and stops at the first blank; for three slots
                // all filled, CounterHelp reaches 3 and ShowAnswer starts as if the player had
                // solved the level.
                for (int i = 0; i < BTN_UpWord.Length; i++)
                {
                    if (BTN_UpWord[i].GetComponent<RTLTMPro.RTLTextMeshPro>().text != "____")
                    {
                        CounterHelp++;

                        if (CounterHelp >= BTN_UpWord.Length)
                        {
                            ParticalSystem_InGame.SetActive(true);
                            ParticalSystem_InGame.transform.GetChild(0).GetComponent<ParticleSystem>().Play();

                            StartCoroutine(ShowAnswer());

                            CounterHelp = 0;
                        }
                    }
                    else
                    {
                        CounterHelp = 0;
                        break;
                    }
                }
            }
            else
            {
                GetComponent<UI_Controller>().PanelNotEnoughCoin.SetActive(true);
            }

            yield return new WaitForSeconds(1);

            // Stops the score-bar particles only when a coin charge started them.
            if (Active_ParticalSystem)
            {
                for (int y = 0; y < GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(1).childCount; y++)
                {
                    GetComponent<UI_Controller>().Store_Score_Bar.transform.GetChild(1).GetChild(y).GetComponent<ParticleSystem>().Stop();
                }
            }
        }
    }
    #endregion
}
