/*
 * Drives a reward-video panel. view stores state 2 and this panel on UIData and requests the ad.
 * viewsuccess adds 1000 to the saved Money. Both viewsuccess and closepanel call hideAdBN and hide
 * the panel.
 */
using UnityEngine;

public class nomoney : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void view()
    {
        print("看视频");

        UIData._Instance.viewstate = 2;
        UIData._Instance.viewnode = this.gameObject;

        UIData._Instance.ShowAdXX();

    }

    public void viewsuccess()
    {
        int num = PlayerPrefs.GetInt("Money") ;
        num = num + 1000;
        PlayerPrefs.SetInt("Money", num);

        this.gameObject.SetActive(false);
        UIData._Instance.hideAdBN();
    }

    public void closepanel()
    {
        UIData._Instance.hideAdBN();

        this.gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
