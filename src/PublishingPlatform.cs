/*
 * Inspector flags naming a publishing store. Start and Update are empty.
 */
using RTLTMPro;
using UnityEngine;
using UnityEngine.Purchasing;

public class PublishingPlatform : MonoBehaviour
{
    public bool CafeBzzar;
    public bool Myket;
    public bool Charkhoneh;
    
    void Start()
    {

    }
    void Update()
    {

    }

}
