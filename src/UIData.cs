/*
 * A persistent singleton that links the game to the Android activity. It caches the current
 * activity and forwards ad, banner, purchase and exit requests as static Java calls by method
 * name. Reward flows record viewstate and viewnode, and ShowAdXX or viewsuccess then calls
 * viewsuccess on that node's matching component. It also keeps a once-per-day PlayerPrefs check
 * and a percent-chance helper.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class UIData : MonoBehaviour
{
    public static UIData _Instance;
    public int Switch = 0;

    public static AndroidJavaObject s_jo;
    public int viewstate;//1,购买车
    public  GameObject viewnode;

    void Awake()
    {
        // The first instance survives scene loads; later copies destroy themselves, so _Instance
        // keeps the original.
        if (_Instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            _Instance = this;
        }
        else if(_Instance != this)
        {
            Destroy(this.gameObject);
        }
        AndroidSingle();

        print("awake");
    }
    //初始化安卓
    public void AndroidSingle()
    {
        // s_jo is static, so the lookup runs once per process; if it fails, s_jo stays null, which
        // the banner and icon calls check before calling.
        if(s_jo == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            s_jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            if(s_jo == null)
            {
                Debug.LogError("get static object fail***");
                return;
            }

            Debug.Log("jni init finish");
        }
    }

    public void ShowAd(string a)
    {
        Debug.Log("调用安坐原生==========" + a);

        s_jo.CallStatic("showAdInGame", a);
    }
    public void ShowAdXX()
    {
        // 1 is ShopAnVehicle, 2 is nomoney, 3 is GameManager, 4 is qiandao; viewnode must carry
        // that component. The callback runs immediately, with no Java call in between.
        if (viewstate == 1)
        {
            viewnode.GetComponent<ShopAnVehicle>().viewsuccess();
        }
        if (viewstate == 2)
        {
            viewnode.GetComponent<nomoney>().viewsuccess();
        }
        if (viewstate == 3)
        {
            viewnode.GetComponent<GameManager>().viewsuccess();
        }
        if (viewstate == 4)
        {
            viewnode.GetComponent<qiandao>().viewsuccess();
        }
    }

    public void ShowAdZS()
    {
   

        Debug.Log("开始调用安卓");
        s_jo.CallStatic("exitGame", "2");
        Debug.Log("显示广告2");
    }
    public void ShowAdBN()
    {


        Debug.Log("开始调用安卓");
        if(s_jo!=null)
            s_jo.CallStatic("showBannerInGame");
        Debug.Log("显示广告3");
    }

    public void hideAdBN()
    {


        Debug.Log("开始调用安卓");
        if(s_jo!=null)
        s_jo.CallStatic("hideBannerInGame");
        Debug.Log("显示广告4");
    }

    public void showAdicon()
    {
        Debug.Log("显示原生icon");
        if(s_jo!=null)
        {if( PlayerPrefs.GetInt("isshowads",0)!=1)
        s_jo.CallStatic("showAdiconInGame");
        }
    }
    public void hideAdicon()
    {
        Debug.Log("隐藏原生icon");
        if(s_jo!=null)
        s_jo.CallStatic("hideAdiconInGame");
    }
    
	//Java方法调用该函数初始化开关，0为关闭，1为开启
	public void SwitchPay(string b)
	{ 
        // int.Parse throws on text that is not an integer.
        Switch = int.Parse(b);
        Debug.Log("==========java调用Unity+++++++++==call set ad switchUnity" + b);

    }
    
	public void UnityStar()
	{
		s_jo.CallStatic("JavaStar");
		Debug.Log("==========调用java+++++++++==JavaStar");
	}
   //购买
   public void buyshow(string pid)
        {
        s_jo.CallStatic("startbuy", pid);

    }
  


    public static bool isNewDay()
    {
        // Dates are appended to AllDay after a "/", so the first call on each calendar day returns
        // true and records the date, and later calls that day return false; matching uses the long
        // date string of the current culture.
        if (!PlayerPrefs.GetString("AllDay").Contains(DateTime.Now.ToLongDateString()))
        {
            PlayerPrefs.SetString("AllDay", PlayerPrefs.GetString("AllDay") + "/" + DateTime.Now.ToLongDateString());

            return true;
        }
        else
        {
            return false;
        }
    }
    public void QuitGame()
    {
        Debug.Log("开始调用安卓");
        s_jo.CallStatic("QuitGame");
        Debug.Log("退出游戏");
    }
    void Update()
    {
    }


    //概率函数
    public bool Probability(int id)
    {
        // The integer Range gives 1 to 100, so id works as a percent: 30 returns true about 30% of
        // the time, 0 or less never does, and 100 or more always does.
        if (UnityEngine.Random.Range(1, 101) <= id)
        {
            return true;
        }

        return false;
    }

    public void buysuccess(string pid)
    {
        // Finding by path requires an active object at "Game/Game Manager"; only the "removeads"
        // id is acted on.
        GameObject gamemanager = GameObject.Find("Game/Game Manager");
        if(pid=="removeads")
        {
            gamemanager.GetComponent<GameManager>().buysuccess();
        }
      
    }
    /// <summary>
    /// Uses the same viewstate dispatch as ShowAdXX.
    /// </summary>
    public void viewsuccess()
    {
        if(viewstate==1)
        {
            viewnode.GetComponent<ShopAnVehicle>().viewsuccess();
        }
        if (viewstate == 2)
        {
            viewnode.GetComponent<nomoney>().viewsuccess();
        }
        if (viewstate == 3)
        {
            viewnode.GetComponent<GameManager>().viewsuccess();
        }
        if (viewstate == 4)
        {
            viewnode.GetComponent<qiandao>().viewsuccess();
        }
    }
}
