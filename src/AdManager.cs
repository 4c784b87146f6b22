/*
 * Holds the inspector-set ad network choice, test flag and ad identifiers; no code in this file
 * reads them.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
    [Space]
    public adNetwork AdNetwork;


    public enum adNetwork
    {
        Admob,
        UnityAds
    };

    public bool UnityTestMode; 

    public string appId = "";
    public string BannerId = "";
    public string interstitialId = "";
    public string RewardedId = "";
    public string UnityGameId;

}
