/*
 * Stretches and turns this UI element into a line from firstPos to the pointer while play mode is
 * on. On Android it follows the first touch, in the Windows editor the held left mouse button, and
 * on other platforms it does nothing. The pointer is converted into the canvas's local space, and
 * the angle and x scale are set from it. Releasing destroys the object. fix sets the same kind of
 * angle and length toward a given point, starting from the element's own local position.
 */
using UnityEngine;

public class DrawLine : MonoBehaviour
{
    Canvas myCanvas = null;
    public Vector2 firstPos;
    public Vector2 CurrentPos;
    public bool act = true;



    bool isEditor;
    private RectTransform canvasRectTransform;
    private RectTransform panelRectTransform;
    private Vector2 local_pos;
    private Vector2 current_pos;
    void Start()
    {
        // The first active Canvas found in the scene; every pointer conversion uses it and its
        // camera.
        myCanvas = FindObjectOfType<Canvas>();
    }
    void Update()
    {
        if (GlobalVars.PlayMode)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Only the first touch drives the line; with no touch, nothing happens this frame.
                if (Input.touchCount == 0)
                    return;
                Touch touch = Input.GetTouch(0);
               
                // && binds before ||, so act gates both the Moved and the Stationary case.
                if (touch.phase == TouchPhase.Moved && act || touch.phase == TouchPhase.Stationary && act)
                {
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, touch.position, myCanvas.worldCamera, out current_pos);
                    CurrentPos = current_pos;
                    Vector2 direction = (Vector2)Camera.main.ScreenToWorldPoint(CurrentPos) - (Vector2)Camera.main.ScreenToWorldPoint(firstPos);
                    // FromToRotation uses only the direction of its arguments, so the factor of 10
                    // gives the same turn as Vector3.right.
                    transform.rotation = Quaternion.FromToRotation(Vector3.right * 10, direction);
                    // X scale is the canvas-local distance, e.g. firstPos (0,0) and pointer
                    // (30,40) give 50; y scale is kept.
                    GetComponent<RectTransform>().localScale = new Vector2(Vector2.Distance(CurrentPos, firstPos), transform.localScale.y);
                }
                // Ended, or a touch the system canceled, removes the line.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    act = false;
                    Destroy(gameObject);
                }
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (Input.GetMouseButton(0) && act)
                {
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, Input.mousePosition, myCanvas.worldCamera, out current_pos);
                    CurrentPos = current_pos;
                    Vector2 direction = (Vector2)Camera.main.ScreenToWorldPoint(CurrentPos) - (Vector2)Camera.main.ScreenToWorldPoint(firstPos);
                    transform.rotation = Quaternion.FromToRotation(Vector3.right * 10, direction);
                    GetComponent<RectTransform>().localScale = new Vector2(Vector2.Distance(CurrentPos, firstPos), transform.localScale.y);
                }
                if (Input.GetMouseButtonUp(0))
                {
                    act = false;
                    Destroy(gameObject);
                }
            }
        }
    }
    public void fix(Vector2 end)
    {
        Vector2 direction = (Vector2)Camera.main.ScreenToWorldPoint(end) - (Vector2)Camera.main.ScreenToWorldPoint(GetComponent<RectTransform>().localPosition);
        transform.rotation = Quaternion.FromToRotation(Vector3.right, direction);
        GetComponent<RectTransform>().localScale = new Vector2(Vector2.Distance(end, GetComponent<RectTransform>().localPosition), transform.localScale.y);

    }

}
