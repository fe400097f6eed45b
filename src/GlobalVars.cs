/*
 * Static game state shared by all components: current level, season, character, coin balance, play
 * mode, sound flags and ad-reward flags.
 */
using UnityEngine;

public class GlobalVars : MonoBehaviour
{
    public static int LevelGame, SeasonGame, CharacterGame;
    public static int CoinGame;
    public static bool PlayMode = false;
    public static bool ActiveSound, ActiveMusic;
    public static GameObject CurrentLine;
    public static bool GetAdvertising_WinPage = false;
    public static bool Tapsell_Advertise = new bool();
}
