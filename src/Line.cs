/*
 * Draws a freehand stroke with a LineRenderer while the mouse button is held in play mode. The
 * stroke is cleared on release.
 */
using System.Collections.Generic;
using UnityEngine;
public class Line : MonoBehaviour
{
    LineRenderer Ln;
    public Vector2 MousePos;
    public List<Vector2> SavePos;
    void Start()
    {
        Ln = GetComponent<LineRenderer>();
    }
    void Update()
    {
        if (Input.GetMouseButton(0) && GlobalVars.PlayMode)
        {
            MousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (SavePos.Count > 0)
            {
                // A point is added only after the pointer has moved more than 0.3 world units from
                // the last saved point. This keeps the vertex count down while the button is held
                // still.
                if (Vector3.Distance(MousePos, SavePos[SavePos.Count - 1]) > 0.3f)
                {
                    UpdateLine(MousePos);
                }
            }
            else
            {
                UpdateLine(MousePos);
            }
        }
        if (Input.GetMouseButtonUp(0) && GlobalVars.PlayMode)
        {
            SavePos.Clear();
            Ln.SetVertexCount(0);
        }
    }
    /// <summary>
    /// Grows the vertex count to match SavePos, then writes only the newest vertex. Earlier
    /// vertices keep the positions they already have.
    /// </summary>
    public void UpdateLine(Vector2 GetPos)
    {
        SavePos.Add(GetPos);
        Ln.SetVertexCount(SavePos.Count);
        Ln.SetPosition(SavePos.Count - 1, GetPos);
    }
}
