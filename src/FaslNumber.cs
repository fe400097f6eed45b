/*
 * Holds one public integer, NumberSeason, for other code; Start is empty.
 */
using UnityEngine;

public class FaslNumber : MonoBehaviour
{
    public int NumberSeason;

    void Start()
    {
        
    }
}
