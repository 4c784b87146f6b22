/*
 * Runs one in-game day of the traffic-stop loop. After StartGame it glides the camera into place
 * and spawns random vehicles under its own transform on a timer. A punishment choice goes through
 * a confirm panel before the scanner is reset and spawning restarts. Start must run first, because
 * it caches the scanner and its starting position, which every reset reuses. Money and the day
 * count live in PlayerPrefs; ending the day writes the earnings back and reloads the active scene,
 * so no field state carries over. Ad and purchase calls go through the UIData singleton.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>Lists of the Vehicles and the Spawn Positions</summary>
    public List<GameObject> Vehicles;
    public List<Transform> SpawnPosition;

    /// <summary>Variables for the Spawning of the Vehicles</summary>
    [HideInInspector]
    public bool Spawn = true;
    public float SpeedLimit;

    /// <summary>Speed limit text  </summary>
    public Text SpeedLimitText;

         public bool isshow = true;

    /// <summary>Main Camera and Camera Transition variabiles</summary>
    public Camera Cam;
    public Transform CameraInGame;
    bool gameStart;

    /// <summary>Variables for the ProgressBar of the Game Manger</summary>
    public RectTransform GarageMenu;
    public Image ProgessBar;
    public Text Day;
    public Text text_1;
    public Text text_2;
    public Text text_3;
    /// <summary>Variables for the EarnedDay and money in the game</summary>
    bool DayCompleted;
    public Text EarnedDayText;
    [HideInInspector]
    public int EarnedDay;
    public Text MoneyText;

    /// <summary>Variables for the menus of the game</summary>
    public GameObject PunishmentMenu;
    public GameObject GameMenu;
    public GameObject GameMenu_2;
    public GameObject DayCompletedMenu;
    public GameObject Laptop;

    /// <summary>Transtion object</summary>
    public GameObject Transition;
    public GameObject showads;
    /// <summary>Scaner controller variables</summary>
    private ScanerController scanerController;
    Vector3 PoliceCarFirstPos;

    /// <summary>Random Sample Variables</summary>
    public RandomSample randomSample;

    /// <summary>Target Vehicale Variable</summary>
    [HideInInspector]
    public GameObject TargetVehicale;

    /// <summary>Punishment panding panel Variables</summary>
    
    public GameObject pandingpanel;

    public int chose;


    void Start()
    {
        /// <summary>Find the scanner controller/// </summary>
        scanerController = FindObjectOfType<ScanerController>();

        /// <summary>Change the Speed limit variable to a string type 
        /// and show it at the main game screen/// </summary>
        SpeedLimitText.text = SpeedLimit.ToString();

        /// <summary>Take the scanner position at the start of the game/// </summary>
        PoliceCarFirstPos = scanerController.gameObject.transform.position;
    }

    void Update()
    {

        /// <summary>Take money and day variables in player prefs 
        /// and show it at the main game screen/// </summary>
        MoneyText.text = PlayerPrefs.GetInt("Money").ToString();
        // PlayerPrefs stores the day zero-based, so a stored 0 shows as "Day 1"; both texts are
        // refreshed every frame from PlayerPrefs, and missing keys read as 0.
        Day.text = "Day " + (PlayerPrefs.GetInt("Day") + 1);

        /// <summary>If game starts - move the camera till target position/// </summary>
        if (gameStart)
        {
            // Moves at 12 units per second; once within 0.1 of CameraInGame, gameStart is cleared
            // so later frames leave the camera alone.
            Cam.transform.position = Vector3.MoveTowards(Cam.transform.position,
                CameraInGame.position, 12 * Time.deltaTime);
            if (Vector3.Distance(Cam.transform.position, CameraInGame.position) <= 0.1f)
            {
                gameStart = false;
            }
        }

        /// <summary>When the progress bar is full - the day is completed/// </summary>
        if (ProgessBar.fillAmount == 1)
        {   
            EarnedDayText.text = EarnedDay + "$";
            DayCompleted = true;
            StartCoroutine(WaitTheCompletedMenu());
            if(isshow){
                   isshow = false;
                print("原生111");
                 UIData._Instance.ShowAd("noshow");
                }
           
           
        }
    }

    IEnumerator WaitTheCompletedMenu()
    {
        // The one-second delay lets the day end show before the completed menu replaces the
        // punishment and game menus.
        yield return new WaitForSeconds(1f);
        PunishmentMenu.SetActive(false);
        GameMenu_2.SetActive(false);
        DayCompletedMenu.SetActive(true);
    }

    /// <summary>Spawning the Vehicle
    /// Random waiting time
    /// Getting the Vehicle and Position/// </summary>
    IEnumerator Spawning()
    {
        yield return new WaitForSeconds(1f);
        while (Spawn)
        {
            // Integer Random.Range excludes the upper bound, so both indices stay inside their
            // lists; an empty list still yields index 0, which is out of range.
            int RandomVehicle = Random.Range(0, Vehicles.Count);
            int RandomPosition = Random.Range(0, SpawnPosition.Count);

            // The vehicle takes x and z from the spawn point but y and rotation from the prefab,
            // and is parented under this object so FailedChatch can clear vehicles by destroying
            // children.
            Instantiate(Vehicles[RandomVehicle], new Vector3(SpawnPosition[RandomPosition].position.x,
                Vehicles[RandomVehicle].transform.position.y,
                SpawnPosition[RandomPosition].position.z),
                Vehicles[RandomVehicle].transform.rotation,
                this.transform);

            // Each gap between vehicles is a random float from 2.5 to 6 seconds; the loop only
            // exits when Spawn is false at the next check.
            float Wait = Random.Range(2.5f, 6f);
            yield return new WaitForSeconds(Wait);
        }
    }

    /// <summary>Activating the game
    /// Spawning cams
    /// Camera transition and the game manager spawning </summary>
    public void StartGame()
    { isshow = true;
        gameStart = true;
        scanerController.lineRenderer.enabled = true;
        // GameObject.Find only returns active objects, so these three must be active under these
        // exact names, or SetActive is called on a null result and throws.
        GameObject.Find("Tap To Start").SetActive(false);
        GameObject.Find("Cop").SetActive(false);
        GameObject.Find("Garage_Button").SetActive(false);
        GameMenu.SetActive(true);
        GameMenu_2.SetActive(true);
        StartCoroutine(Spawning());
    }


    #region Punishment Menu
    /// <summary>Choosing a punishment</summary>

    public void LetGo()
    {
        // Each choice only records its code in chose and opens the confirm panel; nothing is
        // applied to the vehicle until surechoose.
        UIData._Instance.ShowAd("show");
        pandingpanel.SetActive(true);
        chose = 1;
    }

    public void Fine()
    {
        UIData._Instance.ShowAd("show");
        pandingpanel.SetActive(true);
        chose = 2;
    }

    public void Arrest()
    {
        UIData._Instance.ShowAd("show");
        pandingpanel.SetActive(true);
        chose = 3;
    }

    /// <summary>
    /// Hides the banner and the confirm panel; surechoose also calls this after every confirmed
    /// choice.
    /// </summary>
    public void closepanding()
    {
        UIData._Instance.hideAdBN();
        pandingpanel.SetActive(false);
    }
    public void surechoose()
    {
        
        // 1 is LetGo, 2 is Fine, 3 is Arrest; any other value, including the default 0, does
        // nothing. TargetVehicale must already be set and carry a VehiclesController.
        if (chose == 1)
        {
            TargetVehicale.GetComponent<VehiclesController>().LetGo();
            StartCoroutine(WaitForTransition());
            closepanding();
           
        }
        else if (chose == 2)
        {
            TargetVehicale.GetComponent<VehiclesController>().Fine();
            StartCoroutine(WaitForTransition());
            closepanding();

        }
        else if (chose == 3)
        {
            TargetVehicale.GetComponent<VehiclesController>().Arrest();
            StartCoroutine(WaitForTransition());
            closepanding();
           
        }
    }
    #endregion

    public void RandoeCharacter()
    {
        randomSample.RandomizeCharacter();
    }

    IEnumerator WaitForTransition()
    {
        // After the 1.22 second wait, StopAllCoroutines ends any running Spawning loop, so
        // restarting it below leaves a single loop.
        yield return new WaitForSeconds(1.22f);
        StopAllCoroutines();
        // If the day completed in the meantime, the scanner is not reset and spawning stays
        // stopped, leaving the completed menu in place.
        if (!DayCompleted)
        {
            // The transition effect is destroyed 1.2 seconds after it is created.
            Destroy(Instantiate(Transition), 1.2f);
            Laptop.SetActive(false);
            scanerController.gameObject.SetActive(true);
            scanerController.gameObject.transform.position = PoliceCarFirstPos;
            scanerController.pullOver = false;
            scanerController.lineRenderer.enabled = true;
            Spawn = true;
            scanerController.allowScan = true;
            PunishmentMenu.SetActive(false);
            GameMenu.SetActive(true);
            StartCoroutine(Spawning());
        }
    }


    public void FailedChatch()
    {
        Destroy(Instantiate(Transition), 1.2f);
        // Destroys every child, which means all spawned vehicles, since Spawning parents them
        // here.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        // Same scanner reset as WaitForTransition, but the laptop and punishment menu are left
        // untouched.
        scanerController.gameObject.transform.position = PoliceCarFirstPos;
        scanerController.pullOver = false;
        scanerController.lineRenderer.enabled = true;
        scanerController.allowScan = true;
        GameMenu.SetActive(true);
        Spawn = true;
        // Stopping before starting keeps exactly one Spawning loop running.
        StopAllCoroutines();
        StartCoroutine(Spawning());
    }
    public void NextDay()
    {
        // An isshowads value of 1 is written by buysuccess and skips this ad.
        if(PlayerPrefs.GetInt("isshowads",0)!=1){
         UIData._Instance.ShowAd("noshow");}
         // EarnedDay is added once; reloading the scene then rebuilds this object, so EarnedDay
         // and every other field return to their scene values.
         PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + EarnedDay);
        PlayerPrefs.SetInt("Day", PlayerPrefs.GetInt("Day") +1);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex,
                LoadSceneMode.Single);
    }
    /// <summary>
    /// Sets UIData to state 3 so its dispatch calls viewsuccess on this object.
    /// </summary>
    public void viewnextDay()
    {
        print("看视频");
        UIData._Instance.viewstate = 3;
        UIData._Instance.viewnode = this.gameObject;
        UIData._Instance.ShowAdXX();
    }
    public void viewsuccess()
    {
        // Doubles the day's earnings, so an EarnedDay of 40 adds 80 to Money, then advances the
        // day and reloads like NextDay.
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + EarnedDay*2);
        PlayerPrefs.SetInt("Day", PlayerPrefs.GetInt("Day") + 1);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex,
                LoadSceneMode.Single);
    }
    public void GarageButton()
    {
UIData._Instance.ShowAd("show");
          // The garage is shown and hidden by scale rather than by activation, so it stays active
          // while hidden.
          GarageMenu.localScale = new Vector3(1f, 1f, 1f);
     
    }
    public void ExitGarageButton()
    {
        GarageMenu.localScale = new Vector3(0f, 0f, 0f);
    }
    public void buy()
    {
        UIData._Instance.buyshow("removeads");
    }
    public void buysuccess()
    {
        // The persisted flag keeps the ad checks off after reloads; showads is the object hidden
        // once the purchase succeeds.
        PlayerPrefs.SetInt("isshowads",1);
        UIData._Instance.hideAdBN();
        showads.SetActive(false);
    }
}
