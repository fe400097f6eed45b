/*
 * A letter button for a word game: a press, or a drag onto it with the left mouse button held,
 * sends its character to the GameManager once and starts a line at the button. The line kept in
 * GlobalVars.CurrentLine is pinned here first, so lines chain from letter to letter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BTN_Keyboard : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    public string Character;
    /// <summary>
    /// Set on the first pick and never cleared in this class, so the letter counts once until reset
    /// elsewhere.
    /// </summary>
    public bool Sent;

    public Text Text_Character;
    public GameObject Line_Prefab;

    public void SetString()
    {
        Text_Character.text = Character;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GetWord();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A drag across buttons picks each one it enters.
        if (Input.GetMouseButton(0))
        {
            GetWord();
        }
    }

    /// <summary>
    /// Takes this word once a press, and draws a line from it; the line before it is fixed onto this
    /// button and stops following the pointer.
    /// </summary>
    void GetWord()
    {
        if (GlobalVars.PlayMode && !Sent)
        {
            Sent = true;
            GameObject.Find("GameManager").GetComponent<GameManager>().GetChar(Character);

            GameObject Line_Clone = Instantiate(Line_Prefab, transform.position, Quaternion.identity);
            Line_Clone.transform.SetParent(GameObject.Find("DrawPanel").transform, true);
            Line_Clone.GetComponent<DrawLine>().firstPos = transform.position;

            // Null when no line is in progress yet, as with the first letter picked.
            if (GlobalVars.CurrentLine != null)
            {
                GlobalVars.CurrentLine.GetComponent<DrawLine>().fix(transform.position);
                GlobalVars.CurrentLine.GetComponent<DrawLine>().act = false;
            }
            GlobalVars.CurrentLine = Line_Clone;
        }
    }
}
