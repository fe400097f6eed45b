/*
 * Drives the game through its text-command harness and checks what each action does to the screen
 * text, coins, saved prefs and scene objects. Launch resets the static GlobalVars and starts a
 * game on this test's prefs file. Open, Choose and Win build on each other to send commands
 * through game.Do, which returns the screen as text. Tests share the static GlobalVars,
 * ObscuredPrefs and Input state, so they cannot run side by side.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TapsellPlusSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test launches the example's scene on the engine stand-in's frame loop, with fresh prefs,
// and plays it with the example's typed lines. Level 0 is "better late than never", its blanks
// "than never", Score 20; level 1 has Score 30, season 2 and character 2.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty temp file and
    /// never sees another test's saved progress.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();

    /// <summary>
    /// Static fields outlive a test in the same process, so without this reset a level or line left
    /// by an earlier test would carry into the next launch.
    /// </summary>
    Game Launch()
    {
        // A launch starts with the game's static state as a new process has it.
        GlobalVars.LevelGame = 0;
        GlobalVars.PlayMode = false;
        GlobalVars.GetAdvertising_WinPage = false;
        GlobalVars.CurrentLine = null;
        return Game.Launch(prefs);
    }

    /// <summary>
    /// Relies on the children of LevelsGame being ordered by level number.
    /// </summary>
    static Levels Level(int number) => GameObject.Find("LevelsGame").transform.GetChild(number).GetComponent<Levels>();

    /// <summary>
    /// Returns the screen after half a second of frames, not the screen right after PrepareLevel.
    /// </summary>
    static string Open(Game game, int level)
    {
        game.Do("PrepareLevel " + level);
        return game.Do("wait 0.5");
    }

    /// <summary>
    /// The first word is pressed and the rest are reached by dragging, so the press is still held
    /// on return and callers must release it themselves. An empty words array throws on words[0].
    /// </summary>
    static string Choose(Game game, params string[] words)
    {
        string screen = game.Do("press " + words[0]);
        foreach (string word in words.Skip(1)) screen = game.Do("move " + word);
        return screen;
    }

    /// <summary>
    /// Waiting six seconds after the release is what brings up the win page in these tests.
    /// </summary>
    static void Win(Game game, int level)
    {
        Open(game, level);
        Choose(game, Level(level).SiniWord);
        game.Do("release");
        game.Do("wait 6");
    }

    /// <summary>
    /// Reads the second child's text, the amount shown on the received-coins panel.
    /// </summary>
    static string ReceivedCoins(Game game) => game.UI.PanelReceive_Seke.transform.GetChild(1).GetComponent<Text>().text;

    [Fact]
    public void FirstLaunchStartsAtLevelZeroWithCoinsAndMusic()
    {
        Game game = Launch();

        Assert.Equal(0, GlobalVars.LevelGame);
        Assert.Equal(280, game.Manager.Coin);
        Assert.Equal(298, game.Manager.CoinFake);
        Assert.True(GlobalVars.ActiveSound && GlobalVars.ActiveMusic);
        AudioSource music = GameObject.Find("FirstMusic").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal(1, music.volume);
        // Points ObscuredPrefs at this test's file before reading the flag back.
        ObscuredPrefs.Path = prefs;
        Assert.True(ObscuredPrefs.GetBool("ActiveSecond"));
    }

    [Fact]
    public void LaterLaunchResumesSavedProgress()
    {
        Win(Launch(), 0);
        // Writes the win to the file so that the second launch, whose statics are reset, can only
        // get level 1 from prefs. The coins are 280 plus the level's 20, which gives 300.
        ObscuredPrefs.Save();

        Game game = Launch();

        Assert.Equal(1, GlobalVars.LevelGame);
        Assert.Equal(2, GlobalVars.SeasonGame);
        Assert.Equal(2, GlobalVars.CharacterGame);
        Assert.Equal(300, game.Manager.Coin);
        Assert.Equal("1\n", Camera.main.GetComponent<FindError_Event>().Text_FindError.text);
    }

    [Fact]
    public void OpeningLevelFillsGridsAndKeyboard()
    {
        Game game = Launch();
        string screen = Open(game, 0);

        // Row 2 shows the blanks of "than never" as underscores. The keyboard words are sorted
        // because their button order is not checked.
        Assert.Contains("coins: 280\nrow 1: better late\nrow 2: ____ ____\n", screen);
        Assert.True(game.Manager.PlatBTN3.activeSelf);
        Assert.Equal(new[] { "ever", "never", "than" }, Game.Children(game.Manager.PlatBTN3).Select(b => b.GetComponent<BTN_Keyboard>().Character).OrderBy(w => w));
        Assert.True(game.Manager.PanelHelpGame.activeSelf && game.Manager.PanelHelpGame.transform.GetChild(2).gameObject.activeSelf);

        // Blanks first, on a plate of four.
        game.Do("Reset");
        // On level 1 the blanks come first and sit in row 1.
        Assert.Contains("row 1: ____ ____\nrow 2: money\n", Open(game, 1));
        Assert.True(game.Manager.PlatBTN4.activeSelf && !game.Manager.PlatBTN3.activeSelf);

        // Once the last level is won, the next one is the exit page.
        ObscuredPrefs.SetInt("Level", 3);
        // Saving level 3 makes the new launch start there. Winning it and pressing Next leads to
        // the exit page.
        ObscuredPrefs.Save();
        game = Launch();
        Win(game, 3);
        game.Do("Next");
        Assert.True(game.Manager.ExitPage.activeSelf);
    }

    [Fact]
    public void DraggingAcrossButtonsChoosesEachWordOnceWithLines()
    {
        Game game = Launch();
        Open(game, 2);

        // The second "catches" is ignored because that word is already chosen, so the answer lists
        // each word once.
        string screen = Choose(game, "catches", "the", "catches", "fish");

        Assert.Contains("answer: catches the fish\n", screen);
        DrawLine[] lines = Game.Children(GameObject.Find("DrawPanel")).Select(l => l.GetComponent<DrawLine>()).ToArray();
        Assert.Equal(3, lines.Length);
        // One line is drawn per chosen word, and only the last one has act set.
        Assert.Equal(new[] { false, false, true }, lines.Select(l => l.act));
        Vector2 the = game.Manager.BTN.First(b => b.GetComponent<BTN_Keyboard>().Character == "the").transform.position;
        // The first line runs from its start to the "the" button, so its x scale equals that
        // distance, checked to three decimals.
        Assert.Equal(Vector2.Distance(lines[0].firstPos, the), lines[0].transform.localScale.x, 3);
        Assert.Equal(the, lines[1].firstPos);
    }

    [Fact]
    public void ReleaseChecksTheOrder()
    {
        Game game = Launch();
        Open(game, 0);

        Choose(game, "never", "than");
        Assert.Contains("answer: never than (red)\n", game.Do("release"));
        // A wrong order is marked red, and 0.7 seconds later the answer is cleared.
        Assert.Contains("answer: \n", game.Do("wait 0.7"));

        Choose(game, "than", "never");
        Assert.Contains("row 2: than never\n", game.Do("release"));
        // The right order fills row 2 and removes every drawn line.
        Assert.Empty(Game.Children(GameObject.Find("DrawPanel")));
        string screen = game.Do("wait 6");
        Assert.Contains("win page: better late than never | Character1 ", screen);
        // 280 plus the reward of 20 gives 300, and the coins, the next level and the character are
        // all saved.
        Assert.Equal(300, game.Manager.Coin);
        Assert.Equal(300, ObscuredPrefs.GetInt("CoinGame"));
        Assert.Equal(1, ObscuredPrefs.GetInt("Level"));
        Assert.Equal(2, ObscuredPrefs.GetInt("Character"));
    }

    [Fact]
    public void ReplayOfWonLevelWinsWithoutReward()
    {
        Game game = Launch();
        Win(game, 0);

        // Winning level 0 again shows the win page but adds no coins and does not advance past
        // level 1.
        Win(game, 0);

        Assert.True(game.UI.WinPage.activeSelf);
        Assert.Equal(300, game.Manager.Coin);
        Assert.Equal(1, GlobalVars.LevelGame);
        Assert.True(game.Manager.Advertising_NotActive.activeSelf && !game.Manager.Advertising_Active.activeSelf);
    }

    [Fact]
    public void HintCosts45CoinsAndFillsABlank()
    {
        Game game = Launch();
        Open(game, 0);

        // One hint takes 45 from 280, leaving 235, and fills the first blank with "than".
        Assert.Contains("coins: 235\nrow 1: better late\nrow 2: than ____\n", game.Do("GetHelp_BTN"));
        // The second hint fills "never" and completes the level. That leaves 280 minus 90, which
        // is 190, plus the reward of 20.
        game.Do("GetHelp_BTN");
        game.Do("wait 6");
        Assert.True(game.UI.WinPage.activeSelf);
        Assert.Equal(190 + 20, game.Manager.Coin);

        ObscuredPrefs.SetInt("CoinGame", 40);
        ObscuredPrefs.Save();
        game = Launch();
        Open(game, 1);
        // With 40 coins, below the 45 a hint costs, nothing is charged or filled and the
        // not-enough-coins panel opens.
        Assert.Contains("coins: 40\nrow 1: ____ ____\n", game.Do("GetHelp_BTN"));
        Assert.True(game.UI.PanelNotEnoughCoin.activeSelf);
    }

    [Fact]
    public void RewardedAdGivesCoins()
    {
        Game game = Launch();
        game.Do("Request");
        // Before any win the ad adds 25: 280 becomes 305.
        game.Do("Show");
        Assert.Equal(305, game.Manager.Coin);
        Assert.Equal("25", ReceivedCoins(game));

        Win(game, 0);
        game.Do("Request");
        // After the win the coins go from 300 to 345 while the panel reads "+20".
        game.Do("Show");
        Assert.Equal(325 + 20, game.Manager.Coin);
        Assert.Equal("+20", ReceivedCoins(game));
        Assert.Equal(345, ObscuredPrefs.GetInt("CoinGame"));
    }

    [Fact]
    public void BannerIsShownHiddenAndRemovedWhenALevelStarts()
    {
        Game game = Launch();
        game.Do("Request_Banner");

        Assert.Contains("banner: shown\n", game.Do("Show_Banner"));
        Assert.Contains("banner: hidden\n", game.Do("Hide"));
        Assert.Contains("banner: shown\n", game.Do("Display"));
        // Preparing a level destroys the banner outright rather than hiding it.
        Assert.Contains("banner: destroyed\n", game.Do("PrepareLevel 0"));
    }

    [Fact]
    public void PurchaseAddsTheCoinsOfItsSku()
    {
        Game game = Launch();
        game.UI.PanelStore.SetActive(true);
        IAB_Unity store = game.Manager.GetComponent<IAB_Unity>();

        store.Successful_CoinUp("Masal160Coins");
        // 280 plus 160 gives 440. The unknown SKU adds nothing, and the total is also saved.
        store.Successful_CoinUp("NoSuchSku");

        Assert.Equal(440, game.Manager.Coin);
        Assert.False(game.UI.PanelStore.activeSelf);
        Assert.Equal("160", ReceivedCoins(game));
        ObscuredPrefs.Path = prefs;
        Assert.Equal(440, ObscuredPrefs.GetInt("CoinGame"));
    }

    [Fact]
    public void OptionsMenuOpensClosesAndClosesOnAPress()
    {
        Game game = Launch();

        // OptionBTN toggles the menu, and pressing a word button also closes it.
        Assert.Contains("options menu", game.Do("OptionBTN"));
        Assert.DoesNotContain("options menu", game.Do("OptionBTN"));
        Open(game, 0);
        game.Do("OptionBTN");
        Assert.DoesNotContain("options menu", game.Do("press than"));
    }

    [Fact]
    public void CoinChangedOnItsOwnIsRestoredBeforeRewardAndHint()
    {
        Game game = Launch();
        // The coin set directly to 5000 is discarded: the ad credits 25 on top of 280, and the
        // hint then charges 45 from 305, leaving 260.
        game.Manager.Coin = 5000;
        game.Do("Request");
        game.Do("Show");
        Assert.Equal(305, game.Manager.Coin);

        Open(game, 0);
        game.Manager.Coin = 5000;
        game.Do("GetHelp_BTN");
        Assert.Equal(260, game.Manager.Coin);
    }

    /// <summary>
    /// Runs one frame with a single touch in the given phase over the named button. After Ended the
    /// touch list is cleared, so later frames see no finger.
    /// </summary>
    static string Touch(Game game, TouchPhase phase, string word)
    {
        Input.touches.Clear();
        Input.touches.Add(new Touch { phase = phase });
        EngineLoop.pointerOver = game.Manager.BTN.First(b => b.GetComponent<BTN_Keyboard>().Character == word);
        EngineLoop.Frame(Game.Step);
        if (phase == TouchPhase.Ended) Input.touches.Clear();
        return game.Screen();
    }

    [Fact]
    public void AndroidTouchBeginClearsAndEndChecks()
    {
        Game game = Launch();
        // On Android the game reads input from Input.touches rather than the mouse commands.
        Application.platform = RuntimePlatform.Android;
        // Frames with no finger on the screen pass without a fault.
        Assert.DoesNotContain("Exception", Open(game, 0));

        Touch(game, TouchPhase.Began, "never");
        Touch(game, TouchPhase.Moved, "than");
        Assert.Contains("answer: never than (red)\n", Touch(game, TouchPhase.Ended, "than"));

        // A new Began clears the red answer and starts over from the touched word.
        Assert.Contains("answer: than\n", Touch(game, TouchPhase.Began, "than"));
        Touch(game, TouchPhase.Moved, "never");
        Assert.Contains("row 2: than never\n", Touch(game, TouchPhase.Ended, "never"));
        Assert.Contains("win page: better late than never", game.Do("wait 6"));
    }
}
