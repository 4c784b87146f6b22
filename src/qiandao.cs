/*
 * Runs a seven-day sign-in cycle kept in PlayerPrefs, where daynum counts claims and daynum mod 7
 * selects the reward slot. Start marks the slots already claimed this cycle. qiandaoget grants the
 * normal reward, while view requests a video whose success path, viewsuccess, grants double money.
 * Every claim increments daynum, saves today's date under newday so the loading screen stops
 * reopening the panel, and hides the panel.
 */
using UnityEngine;
using System;

public class qiandao : MonoBehaviour
{

    /// <summary>
    /// Today's date as joined digits, set in Start and written back on every claim.
    /// </summary>
    private string newday;
    // Start is called before the first frame update
    void Start()
    {
        var nowtime = DateTime.Now.ToString("yyyy':'MM':'dd").Split(':');
        newday = nowtime[0]+nowtime[1]+nowtime[2];
        // Position within the current week; for example, daynum 9 gives 2, so children 1 and 2 get
        // their first child shown, and child 0 is never touched.
        var sheng = PlayerPrefs.GetInt("daynum",0) % 7;
        if (sheng!=0)
        {
            for (int i = 1; i <= sheng; i++)
            {
                gameObject.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    public void qiandaoget()
    {
        int num = PlayerPrefs.GetInt("daynum", 0);
        var sheng = num % 7;

        // Rewards rise every two days: slots 0 and 1 give 500, 2 and 3 give 1000, and 4 and 5 give
        // 2000, while slot 6 sets key "5" to 1 instead of giving money.
        if (sheng == 0 || sheng == 1)
        {
            getmoney(500);
            num = num + 1;

            PlayerPrefs.SetInt("daynum", num);
            PlayerPrefs.SetString("newday", newday);
            gameObject.SetActive(false);

        }
        else if (sheng == 2 || sheng == 3)
        {
            getmoney(1000);
            num = num + 1;

            PlayerPrefs.SetInt("daynum", num);
            PlayerPrefs.SetString("newday", newday);
            gameObject.SetActive(false);
        }
        else if (sheng == 4 || sheng == 5)
        {
            getmoney(2000);
            num = num + 1;

            PlayerPrefs.SetInt("daynum", num);
            PlayerPrefs.SetString("newday", newday);
            gameObject.SetActive(false);
        }
        else if (sheng == 6)
        {
            PlayerPrefs.SetInt("5", 1);
            num = num + 1;

            PlayerPrefs.SetInt("daynum", num);
            PlayerPrefs.SetString("newday", newday);
            gameObject.SetActive(false);
        }
    }

    public void view()
    {
        print("看视频");
        UIData._Instance.viewstate = 4;
        UIData._Instance.viewnode = this.gameObject;

        UIData._Instance.ShowAdXX();
    }

    public void viewsuccess()
    {
        int num = PlayerPrefs.GetInt("daynum", 0);
        var sheng = num % 7;

        // Same slot ladder as qiandaoget with every money reward doubled; slot 6 is unchanged.
        if (sheng == 0 || sheng == 1)
        {
            getmoney(1000);
            num = num + 1;

            PlayerPrefs.SetInt("daynum", num);
            PlayerPrefs.SetString("newday", newday);
            gameObject.SetActive(false);

        }
        else if (sheng == 2 || sheng == 3)
        {
            getmoney(2000);
            num = num + 1;

            PlayerPrefs.SetInt("daynum", num);
            PlayerPrefs.SetString("newday", newday);
            gameObject.SetActive(false);
        }
        else if (sheng == 4 || sheng == 5)
        {
            getmoney(4000);
            num = num + 1;

            PlayerPrefs.SetInt("daynum", num);
            PlayerPrefs.SetString("newday", newday);
            gameObject.SetActive(false);
        }
        else if (sheng == 6)
        {
            PlayerPrefs.SetInt("5", 1);
            num = num + 1;

            PlayerPrefs.SetInt("daynum", num);
            PlayerPrefs.SetString("newday", newday);
            gameObject.SetActive(false);
        }
    }

    public void getmoney(int x)
    {
        // A missing Money key reads as 0, so the first grant starts from zero.
        int num = PlayerPrefs.GetInt("Money");
        num = num + x;
        PlayerPrefs.SetInt("Money", num);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
