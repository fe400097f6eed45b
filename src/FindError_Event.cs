/*
 * Appends each given text as a new line to a UI Text element; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindError_Event : MonoBehaviour
{
    public Text Text_FindError;
    void Start()
    {

    }

    void Update()
    {

    }

    public void FindError_Print(string txt)
    {
        Text_FindError.text += (txt + "\n");
    }

}
