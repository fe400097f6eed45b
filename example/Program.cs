// The host's part, which the Unity engine and its scene do for the game: builds in code the scene
// that the scripts look up and hold, runs the frames, turns typed lines into the player's taps and
// drags, and prints what the screen shows. The lines it takes are in README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using RTLTMPro;
using TapsellPlusSDK;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the scene for one run. Launch builds it, Do turns one typed line into calls on the scripts
/// or pointer changes and then advances frames, and Screen reads the objects back as text. The
/// fields keep the scripts and objects that Do and Screen reach directly, so they need no search.
/// </summary>
public class Game
{
    /// <summary>The time one frame takes.</summary>
    public const float Step = 0.05f;

    public GameManager Manager;
    public UI_Controller UI;
    public TapsellManager Ads;
    public GameObject OptionMenu;
    /// <summary>
    /// The four keyboard plates, for 3 to 6 buttons in that order; Screen shows the first of them
    /// that is active.
    /// </summary>
    GameObject[] Plates;

    /// <summary>Loads the scene, with the prefs saved in the given file, and runs its first frame.</summary>
    public static Game Launch(string prefsPath)
    {
        // GameObject's constructor registers each new object in EngineLoop's list, so the list is
        // emptied before Build; otherwise objects, timers and log lines from an earlier launch
        // would still run and be found.
        EngineLoop.Clear();
        // Set before any script runs, so prefs read in Awake or Start come from this file and not
        // from a cache of an earlier one.
        ObscuredPrefs.Path = prefsPath;
        Game game = new Game();
        game.Build();
        // This first frame sends Awake and Start to every script on an active object, so the game
        // has set itself up before the first Screen.
        EngineLoop.Frame(Step);
        return game;
    }

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject made = new GameObject(name);
        // With worldPositionStays false the local position stays zero, so a child sits at its
        // parent's position; a null parent makes a root object.
        made.transform.SetParent(parent?.transform, false);
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// The holder starts inactive, so its particle systems stay out of frames until a caller
    /// activates it; each particle system gets its own child.
    /// </summary>
    static GameObject WithParticles(string name, GameObject parent, int count)
    {
        GameObject made = Make(name, parent, false);
        for (int i = 0; i < count; i++) Make("Particles", made).AddComponent<ParticleSystem>();
        return made;
    }

    /// <summary>
    /// Runs of spaces count as one separator, and an empty or all-space line gives no words.
    /// </summary>
    static string[] Words(string text) => text.Split(' ', StringSplitOptions.RemoveEmptyEntries);

    public static IEnumerable<GameObject> Children(GameObject parent) =>
        Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject);

    /// <summary>
    /// Scripts and Screen find some objects by tag or name and read some children by index, so the
    /// names, tags, active states and the order of Make calls under one parent all matter here.
    /// </summary>
    void Build()
    {
        GameObject canvas = Make("Canvas", null);
        GameObject camera = Make("Main Camera", null);
        // Camera.main finds the camera by this tag, and Screen reaches FindError_Event through it.
        camera.tag = "MainCamera";
        canvas.AddComponent<Canvas>().worldCamera = camera.AddComponent<Camera>();
        camera.AddComponent<FindError_Event>().Text_FindError = camera.AddComponent<Text>();
        foreach (string music in new[] { "FirstMusic", "SecondMusic", "ThirdMusic", "EffectMusic_ShowAnswer", "EffectMusic_ShowAnswer_Win", "EffectMusic_Help" })
            Make(music, null).AddComponent<AudioSource>();
        // Drawn lines go under this object; Screen finds it by name, which works only while it is
        // active.
        Make("DrawPanel", canvas);
        GameObject trail = Make("Line", null);
        trail.AddComponent<LineRenderer>();
        trail.AddComponent<Line>();

        // The prefabs, under an inactive holder so that they are neither found nor updated.
        GameObject prefabs = Make("Prefabs", null, false);
        GameObject blank = Make("BTN_Answer", prefabs);
        blank.AddComponent<RTLTextMeshPro>().text = "____";
        blank.AddComponent<ContentSizeFitter>().enabled = false;
        GameObject word = Make("Text_Answer", prefabs);
        word.AddComponent<RTLTextMeshPro>();
        GameObject line = Make("DrawLine", prefabs);
        line.AddComponent<DrawLine>();

        GameObject levels = Make("LevelsGame", null);
        // Reads levels.txt beside the executable. Blank or all-space lines and lines starting with
        // '#' are skipped, and each remaining line makes one level, named by its index from 0.
        foreach (string row in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "levels.txt")).Where(r => r.Trim() != "" && !r.StartsWith("#")))
        {
            // A row has five '|'-separated fields: three numbers, then four space-separated word
            // lists. For "1 2 30 | a b | _ c | d | e f" the level gets Season 1, Character 2,
            // Score 30, mainTens [a, b], upWord ["", c], SiniWord [d] and incorrect [e, f]. A row
            // with fewer fields or numbers throws and stops the launch.
            string[] part = row.Split('|');
            int[] head = Words(part[0]).Select(int.Parse).ToArray();
            Levels level = Make(levels.transform.childCount.ToString(), levels).AddComponent<Levels>();
            level.Season = head[0];
            level.Character = head[1];
            level.Score = head[2];
            level.mainTens = Words(part[1]);
            level.upWord = Words(part[2]).Select(w => w == "_" ? "" : w).ToArray();
            level.SiniWord = Words(part[3]);
            level.incorrect = Words(part[4]);
        }
        // The highest character number over all levels sets how many Character objects are made
        // below; with no level rows, Max throws.
        int characters = Children(levels).Max(l => l.GetComponent<Levels>().Character);

        GameObject manager = Make("GameManager", null);
        Manager = manager.AddComponent<GameManager>();
        UI = manager.AddComponent<UI_Controller>();
        Ads = manager.AddComponent<TapsellManager>();
        IAB_Unity store = manager.AddComponent<IAB_Unity>();

        // Screen reads child 0 of this bar as the coin count, so the Coins text must be made
        // before the particle holders.
        UI.Store_Score_Bar = Make("Store_Score_Bar", canvas);
        UI.Store_Score_Bar.tag = "Store_Score";
        UI.Store_Score_Bar.AddComponent<Animator>();
        store.myCoin = Make("Coins", UI.Store_Score_Bar).AddComponent<Text>();
        // Both of these holders are activated at once, unlike the other particle holders.
        WithParticles("HelpParticles", UI.Store_Score_Bar, 2).SetActive(true);
        WithParticles("WinParticles", UI.Store_Score_Bar, 2).SetActive(true);

        // UI_Controller.OptionBTN finds this object by tag and toggles its child 0, so OptionMenu
        // must stay its first child.
        GameObject option = Make("OptionBTN", canvas);
        option.tag = "OptionBTN";
        OptionMenu = Make("OptionMenu", option);
        // A y scale of 0 makes the menu start closed; Screen reports it open only while the y
        // scale is above 0.
        OptionMenu.transform.localScale = new Vector3(1, 0, 1);

        UI.PanelStart = Make("PanelStart", canvas);
        UI.Icon_InGame_Character = Make("Icon_InGame_Character", canvas);
        UI.WinPage = Make("WinPage", canvas, false);
        UI.WinPage.AddComponent<Animator>();
        UI.WinPage_CAR = Make("WinPage_CAR", UI.WinPage);
        // For characters = 3, this makes Character1 to Character3, inactive, under both the win
        // page holder and the in-game icon holder.
        for (int i = 1; i <= characters; i++)
        {
            Make("Character" + i, UI.WinPage_CAR, false);
            Make("Character" + i, UI.Icon_InGame_Character, false);
        }
        Manager.TextZarbolMasal_WinPage = Make("TextZarbolMasal_WinPage", UI.WinPage);
        Manager.TextZarbolMasal_WinPage.AddComponent<RTLTextMeshPro>();
        // Its child 0 holds the coin text that Screen prints after this object's name on the win
        // page.
        UI.WinPage_CoinAnim = Make("WinPage_CoinAnim", UI.WinPage, false);
        Make("Coins", UI.WinPage_CoinAnim).AddComponent<Text>();
        UI.WinPage_ParticalSystem = WithParticles("WinPage_ParticalSystem", UI.WinPage, 1);
        Manager.Advertising_Active = Make("Advertising_Active", UI.WinPage, false);
        Manager.Advertising_NotActive = Make("Advertising_NotActive", UI.WinPage, false);

        Manager.PanelHelpGame = Make("PanelHelpGame", canvas, false);
        // Six help objects, Help0 to Help5, all inactive.
        for (int i = 0; i < 6; i++) Make("Help" + i, Manager.PanelHelpGame, false);
        UI.PanelTapsell_Message = Make("PanelTapsell_Message", canvas, false);
        GameObject messages = Make("Messages", UI.PanelTapsell_Message);
        Make("PanelAdError", messages, false);
        // Title becomes child 0 and Coins child 1; Screen prints child 1's text as what was
        // received.
        UI.PanelReceive_Seke = Make("PanelReceive_Seke", messages, false);
        Make("Title", UI.PanelReceive_Seke).AddComponent<Text>();
        Make("Coins", UI.PanelReceive_Seke).AddComponent<Text>();
        UI.PanelNotEnoughCoin = Make("PanelNotEnoughCoin", canvas, false);
        UI.PanelStore = Make("PanelStore", canvas, false);
        Manager.ExitPage = Make("ExitPage", canvas, false);
        Manager.ParticalSystem_InGame = WithParticles("ParticalSystem_InGame", canvas, 1);

        Manager.Grid_Game1 = Make("Grid_Game1", canvas);
        Manager.Grid_Game1.AddComponent<HorizontalLayoutGroup>();
        Manager.Grid_Game2 = Make("Grid_Game2", canvas);
        Manager.Grid_Game2.AddComponent<HorizontalLayoutGroup>();
        Manager.Grid_GameAnswer = Make("Grid_GameAnswer", canvas);
        // Starts disabled; Screen adds a red or green mark to the answer only while it is enabled.
        Manager.Grid_GameAnswer.AddComponent<Image>().enabled = false;
        Manager.txtShow = Make("txtShow", canvas).AddComponent<Text>();
        Manager.BTN_Answer = blank;
        Manager.Text_Answer = word;

        // Makes PlatBTN3 to PlatBTN6, each inactive, with that many buttons BTN1 to BTNn placed
        // 100 apart on one row, so each button has its own pointer position. Every button shares
        // the DrawLine prefab.
        Plates = new[] { 3, 4, 5, 6 }.Select(count =>
        {
            GameObject plate = Make("PlatBTN" + count, canvas, false);
            for (int i = 0; i < count; i++)
            {
                GameObject button = Make("BTN" + (i + 1), plate);
                button.transform.localPosition = new Vector3(100 * i, -300, 0);
                BTN_Keyboard key = button.AddComponent<BTN_Keyboard>();
                key.Text_Character = Make("Label", button).AddComponent<Text>();
                key.Line_Prefab = line;
            }
            return plate;
        }).ToArray();
        Manager.PlatBTN3 = Plates[0];
        Manager.PlatBTN4 = Plates[1];
        Manager.PlatBTN5 = Plates[2];
        Manager.PlatBTN6 = Plates[3];
    }

    /// <summary>Does what a typed line says, lets its frames pass, and returns the screen.</summary>
    public string Do(string line)
    {
        string[] words = Words(line);
        // Any exception from a command, such as a missing or non-numeric argument, is logged as a
        // script error would be, and the frame still runs.
        try
        {
            switch (words.FirstOrDefault())
            {
                // The level buttons are on the start panel, and a tap on one leaves it.
                case "PrepareLevel": UI.PanelStart.SetActive(false); Manager.PrepareLevel(int.Parse(words[1])); break;
                // The win page's next button.
                case "Next": UI.WinPage.SetActive(false); Manager.PrepareLevel(GlobalVars.LevelGame); break;
                case "GetHelp_BTN": Manager.GetHelp_BTN(); break;
                case "Reset": Manager.Reset(); break;
                case "OptionBTN": UI.OptionBTN(); break;
                case "StoreBTN_Exit": UI.StoreBTN_Exit(); break;
                case "Request": Ads.Request(); break;
                case "Show": Ads.Show(); break;
                case "Request_Banner": Ads.Request_Banner(); break;
                case "Show_Banner": Ads.Show_Banner(); break;
                case "Request_Banner_2": Ads.Request_Banner_2(); break;
                case "Show_Banner_2": Ads.Show_Banner_2(); break;
                case "Hide": Ads.Hide(); break;
                case "Display": Ads.Display(); break;
                case "Destroy": Ads.Destroy(); break;
                // The mouse in the editor: pressed on a keyboard button, moved onto another, released.
                case "press": Input.mouseHeld = true; Point(words[1]); break;
                // Only the pointer changes; the next frame sends OnPointerEnter to the new button
                // when it differs from the last one.
                case "move": Point(words[1]); break;
                // Clearing pointerOver as well means that a later press without a move lands on no
                // button.
                case "release": Input.mouseHeld = false; EngineLoop.pointerOver = null; break;
                // A wait returns after its own frames, without the single frame the other commands
                // add: "wait 0.5" runs 10 frames.
                case "wait": Run(float.Parse(words[1], CultureInfo.InvariantCulture)); return Screen();
                case null: break;
                // An unknown first word is logged, and a frame still passes.
                default: Debug.Log("no such button: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            // This appears as a log line on the screen, just as a script's exception does.
            Debug.Log(e.GetType().Name + ": " + e.Message);
        }
        Run(Step);
        return Screen();
    }

    /// <summary>Puts the pointer on a keyboard button, named by its number or its word.</summary>
    void Point(string name)
    {
        // Keys follow the order of Manager.BTN, and a number picks a key by 1-based position: "2"
        // gives the second key. Other names, and numbers out of range, are matched against each
        // key's Character; if none matches, this throws and Do logs it.
        BTN_Keyboard[] keys = Manager.BTN.Select(b => b.GetComponent<BTN_Keyboard>()).ToArray();
        BTN_Keyboard key = int.TryParse(name, out int number) && number >= 1 && number <= keys.Length
            ? keys[number - 1] : keys.FirstOrDefault(k => k.Character == name);
        if (key == null) throw new ArgumentException("no keyboard button " + name);
        EngineLoop.pointerOver = key.gameObject;
        // The mouse also moves to the button's position, for scripts that read the pointer
        // position.
        Input.mousePosition = key.transform.position;
    }

    public void Run(float seconds)
    {
        // The 0.001 slack absorbs rounding from adding Step again and again, which could leave
        // passed just below seconds and add an extra frame. With it, Run(1) makes 20 frames and
        // Run(0) none.
        for (float passed = 0; passed < seconds - 0.001f; passed += Step) EngineLoop.Frame(Step);
    }

    /// <summary>
    /// Each child must carry an RTLTextMeshPro. Texts are joined from the last child to the first,
    /// so children "a", "b", "c" read "c b a".
    /// </summary>
    static string Row(GameObject grid) =>
        string.Join(" ", Children(grid).Reverse().Select(c => c.GetComponent<RTLTextMeshPro>().text));

    /// <summary>What the screen shows, and what the scripts logged since the last time.</summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // Child 0 of the score bar is the Coins text made first in Build.
        screen.AppendLine("coins: " + UI.Store_Score_Bar.transform.GetChild(0).GetComponent<Text>().text);
        screen.AppendLine("row 1: " + Row(Manager.Grid_Game1));
        screen.AppendLine("row 2: " + Row(Manager.Grid_Game2));
        GameObject plate = Plates.FirstOrDefault(p => p.activeInHierarchy);
        if (plate != null)
            screen.AppendLine("keyboard: " + string.Join("  ", Children(plate).Select((b, i) =>
                (i + 1) + " " + b.GetComponent<BTN_Keyboard>().Character + (b.GetComponent<BTN_Keyboard>().Sent ? "*" : ""))));
        Image answer = Manager.Grid_GameAnswer.GetComponent<Image>();
        // The mark is red when the image's red channel exceeds its green channel, and green
        // otherwise; nothing is added while the image is disabled.
        screen.AppendLine("answer: " + Row(Manager.Grid_GameAnswer) + (answer.enabled ? (answer.color.r > answer.color.g ? " (red)" : " (green)") : ""));
        // Each drawn line under DrawPanel shows its start, then either that it follows the
        // pointer, while act is set, or its x scale as its length.
        List<GameObject> lines = Children(GameObject.Find("DrawPanel")).ToList();
        if (lines.Count > 0)
            screen.AppendLine("lines: " + string.Join(", ", lines.Select(l => "from " + l.GetComponent<DrawLine>().firstPos
                + (l.GetComponent<DrawLine>().act ? " following the pointer" : " length " + l.transform.localScale.x))));
        List<string> open = new[] { UI.PanelStart, Manager.PanelHelpGame, UI.PanelNotEnoughCoin, UI.PanelStore, Manager.ExitPage, UI.PanelReceive_Seke }
            .Where(p => p.activeInHierarchy).Select(p => p.name).ToList();
        // The menu counts as open while its y scale is above 0, the state UI_Controller.OptionBTN
        // toggles.
        if (OptionMenu.transform.localScale.y > 0) open.Add("options menu");
        if (UI.PanelReceive_Seke.activeInHierarchy) open.Add("received " + UI.PanelReceive_Seke.transform.GetChild(1).GetComponent<Text>().text);
        if (open.Count > 0) screen.AppendLine("open: " + string.Join(", ", open));
        // The win page lists the active direct children of WinPage and of WinPage_CAR, leaving out
        // the text object and the WinPage_CAR holder itself; WinPage_CoinAnim is followed by its
        // coin text.
        if (UI.WinPage.activeInHierarchy)
            screen.AppendLine("win page: " + Manager.TextZarbolMasal_WinPage.GetComponent<RTLTextMeshPro>().text.Trim()
                + " | " + string.Join(" ", Children(UI.WinPage_CAR).Concat(Children(UI.WinPage)).Where(c => c.activeSelf && c.name != "TextZarbolMasal_WinPage" && c.name != "WinPage_CAR")
                    .Select(c => c.name + (c.name == "WinPage_CoinAnim" ? " " + c.transform.GetChild(0).GetComponent<Text>().text : ""))));
        string printed = Camera.main.GetComponent<FindError_Event>().Text_FindError.text;
        // Line breaks become spaces, so the text stays on one screen line.
        if (printed != "") screen.AppendLine("FindError text: " + printed.Replace("\n", " ").Trim());
        screen.AppendLine("banner: " + TapsellPlus.BannerState);
        // The log is drained here, so each Screen shows only what was logged since the previous
        // call.
        foreach (string message in Debug.Messages) screen.AppendLine("log: " + message);
        Debug.Messages.Clear();
        return screen.ToString();
    }
}

static class Program
{
    static void Main(string[] args)
    {
        // The first argument names the prefs file; without one, prefs.txt beside the executable is
        // used.
        Game game = Game.Launch(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "prefs.txt"));
        Console.Write(game.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // The loop ends when input reaches end of stream, and the prefs are saved after it.
            Console.Write(game.Do(line));
        }
        // As the engine saves the prefs when a game quits.
        ObscuredPrefs.Save();
    }
}
