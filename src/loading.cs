/*
 * Fills a loading bar by 0.01 each frame. Once it is full, it shows the garage, money and start UI
 * and hides itself. It also opens the sign-in panel when today's date differs from the one last
 * saved under newday.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class loading : MonoBehaviour
{
    private float loadnum=0;
    public GameObject garagebtn, garagemenu, moneypanel,toptostart,qiandao;
    public bool newday;

    // Start is called before the first frame update

    private void Start()
    {
        var nowtime = DateTime.Now.ToString("yyyy':'MM':'dd").Split(':');
        // Joins the year, month and day digits into one string, the same form the sign-in panel
        // saves.
        var tody = nowtime[0] + nowtime[1] + nowtime[2];
        print("登录日====="+tody);
        // The default "1" never matches a date string, so a first launch counts as a new day.
        if (PlayerPrefs.GetString("newday","1")!= tody)
        {
            print("新的一天");
            newday = true;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        loadnum = loadnum + 0.01f;
        gameObject.GetComponent<Scrollbar>().size = loadnum;

        if (loadnum>=1)
        {
            print("显示原生");
            UIData._Instance.ShowAd("noshow");
            garagebtn.SetActive(true);
            garagemenu.SetActive(true);
            moneypanel.SetActive(true);
            toptostart.SetActive(true);



            gameObject.SetActive(false);

            if (newday)
            {
                qiandao.SetActive(true);
            }
        }
    }

}
