/*
 * Level data set in the Inspector. Number is parsed from the object's name at Start, so the name
 * must be an integer.
 */
using UnityEngine;

public class Levels : MonoBehaviour
{
    public int Number;
    public int Season;
    public int Character;
    public int Score;
    public bool ActiveLevel;
    public string TomarLevelGame;

    public string[] mainTens;
    public string[] upWord;
    public string[] SiniWord;
    public string[] incorrect;


    private void Start()
    {
        Number = int.Parse(transform.name);
    }
}
