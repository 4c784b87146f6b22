/*
 * Plays the game through the Player and Engine hosts as xUnit facts, and reads what it printed to
 * the console. xUnit builds a new Jobs for each fact, and the constructor sends console output
 * into a buffer, forces the invariant culture, wipes the in-memory prefs and starts the player, so
 * each fact begins with empty saved data. Commands such as "wait", "click" and "drag" go through
 * Player.Do, while Poll steps Engine.Frame until a condition holds or its time runs out. Lines
 * starting "activity:" show what the ad and store bridge was asked to do. Parallel runs are
 * disabled because the console, culture, prefs and engine are static and shared by every fact.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs as a player plays them: the example's scenes, started and clicked through its
/// commands, with what the activity is asked read from the printed lines.</summary>
public class Jobs
{
    /// <summary>
    /// Collects everything written to the console since the last Printed call, including Debug.Log
    /// lines and the bridge's activity lines.
    /// </summary>
    readonly StringWriter screen = new StringWriter();

    public Jobs()
    {
        Console.SetOut(screen);
        // Resets the culture, because some facts switch the thread to fi-FI partway through.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // PlayerPrefs live in a static dictionary, so without this, money and unlocks would carry
        // over from the fact that ran before.
        PlayerPrefs.DeleteAll();
        Player.Start();
    }

    static void Play(params string[] commands)
    {
        foreach (var command in commands)
        {
            Player.Do(command);
        }
    }

    /// <summary>What was printed since the last call.</summary>
    string Printed()
    {
        var text = screen.ToString();
        screen.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>
    /// Each step runs one frame and counts Engine.FrameTime toward the limit, stopping early once
    /// done is true; if done is already true, no frame runs. The final assert fails the fact when
    /// the time ran out first.
    /// </summary>
    static void Poll(Func<bool> done, float seconds)
    {
        for (float waited = 0f; waited < seconds && !done(); waited += Engine.FrameTime)
        {
            Engine.Frame();
        }
        Assert.True(done());
    }

    static bool Shown(string name) => GameObject.Find(name) != null;
    static GameManager Manager => Object.FindObjectOfType<GameManager>();
    static int Money => PlayerPrefs.GetInt("Money");
    static VehiclesController[] Cars() => Object.FindObjectsOfType<VehiclesController>();
    static int Speed(VehiclesController car) => int.Parse(car.SpeedText.text);
    /// <summary>
    /// Gives the punishment the game counts as right for a speed: 40 or less is LetGo, 41 to 49 is
    /// Fine, and 50 or more is Arrest; a car at 45 gives Fine.
    /// </summary>
    static string RightCall(VehiclesController car) => Speed(car) <= 40 ? "LetGo" : Speed(car) < 50 ? "Fine" : "Arrest";

    /// <summary>Pulls over a car that is close ahead, and waits for the punishment menu.</summary>
    static VehiclesController StopACar(float within = 30f)
    {
        // Waits until some car is ahead of the patrol, with z between 10 and the limit (30 unless
        // given), so that the pull-over has a car in reach.
        Poll(() => Cars().Any(c => c.transform.position.z > 10f && c.transform.position.z < within), 20f);
        Play("click PullOver");
        Poll(() => Shown("PunishmentMenu"), 5f);
        return Manager.TargetVehicale.GetComponent<VehiclesController>();
    }

    /// <summary>A fresh start of the Game scene on a new day, after daynum check-ins.</summary>
    static void NewDay(int daynum)
    {
        // Clears everything except the check-in count, including the stored newday date, so the
        // check-in counts as not yet claimed today.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("daynum", daynum);
        SceneManager.LoadScene("Game");
        // Gives the scene the same 2.5 seconds that the loading fact needs before Tap To Start
        // shows.
        Play("wait 2.5");
    }

    /// <summary>
    /// Picks the punishment, confirms it with Sure, and waits 1.3 seconds, after which PullOver is
    /// shown again and the next car can be stopped.
    /// </summary>
    static void Judge(string call) => Play("click " + call, "click Sure", "wait 1.3");

    static int CompleteDay()
    {
        // Each right call fills a quarter of the bar, so four in a row fill it and end the day.
        for (int call = 0; call < 4; call++)
        {
            Judge(RightCall(StopACar()));
        }
        return Manager.EarnedDay;
    }

    [Fact]
    public void SplashLoadsTheGameAfterTwoAndAHalfSecondsAndKeepsTheAdBridge()
    {
        // At 2.4 seconds the splash scene (index 0) is still active, and by 2.6 seconds the Game
        // scene (index 1) is.
        Play("wait 2.4");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        var bridge = UIData._Instance;
        Play("wait 0.2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // The bridge captured before the load must be the same object afterwards, so it outlives
        // the scene change.
        Assert.True(bridge != null && bridge == UIData._Instance && UIData.s_jo != null);
    }

    [Fact]
    public void LoadingRevealsTheStartScreenAndOpensTheCheckInOnANewDayOnly()
    {
        Play("wait 3.5");
        Assert.False(Shown("Tap To Start"));
        Play("wait 1.5");
        Assert.All(new[] { "Tap To Start", "Garage_Button", "GarageMenu", "MoneyPanel", "CheckIn" },
            name => Assert.True(Shown(name)));
        Assert.Contains("activity: showAdInGame(noshow)", Printed());
        // After claiming, a reload on the same day shows the start screen but no check-in.
        Play("click Claim");
        SceneManager.LoadScene("Game");
        Play("wait 2.5");
        Assert.True(Shown("Tap To Start"));
        Assert.False(Shown("CheckIn"));

        // A device whose time separator is a dot.
        CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
        NewDay(0);
        Assert.True(Shown("CheckIn"));
    }

    [Fact]
    public void CheckInMarksTheClaimedSlotsAndTheVideoPaysTwice()
    {
        // Nine earlier check-ins are expected to leave only the first two of the seven slot marks
        // on.
        PlayerPrefs.SetInt("daynum", 9);
        Play("wait 5");
        var panel = GameObject.Find("CheckIn").transform;
        Assert.Equal(new[] { true, true, false, false, false, false, false },
            Enumerable.Range(1, 7).Select(i => panel.GetChild(i).GetChild(0).gameObject.activeSelf));
        Play("click ClaimDouble");
        // The doubled claim pays 2000, raises daynum from 9 to 10 and stores today's date as
        // yyyyMMdd.
        Assert.Equal(2000, Money);
        Assert.False(Shown("CheckIn"));
        Assert.Equal(10, PlayerPrefs.GetInt("daynum"));
        Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), PlayerPrefs.GetString("newday"));

        CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
        NewDay(9);
        Assert.True(GameObject.Find("CheckIn").transform.GetChild(2).GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void CheckInPaysBySlotAndTheLastSlotUnlocksCarFive()
    {
        Play("wait 5");
        // NewDay wipes the money each round, so each claim is measured from zero: slots 0 and 1
        // pay 500, slot 3 pays 1000, slot 5 pays 2000, and slot 6 pays nothing but sets key "5" to
        // 1.
        foreach (var (day, pay) in new[] { (0, 500), (1, 500), (3, 1000), (5, 2000), (6, 0) })
        {
            NewDay(day);
            Play("click Claim");
            Assert.Equal(pay, Money);
            Assert.Equal(day == 6 ? 1 : 0, PlayerPrefs.GetInt("5"));
        }
    }

    [Fact]
    public void TapToStartShowsTheGameAndCarsDriveDownTheRoadUntilTheBoundary()
    {
        Play("wait 5", "click Tap To Start");
        Assert.All(new[] { "Tap To Start", "Cop", "Garage_Button" }, name => Assert.False(Shown(name)));
        Assert.True(Shown("GameMenu") && Shown("GameMenu_2"));
        Play("wait 1");
        Assert.Equal(Manager.CameraInGame.position, Manager.Cam.transform.position);
        // Spawned cars become children of the manager; after the poll, the fact checks that the
        // first one moves toward lower z and is finally destroyed, which Unity's null check
        // reports.
        Poll(() => Manager.transform.childCount > 0, 7f);
        var car = Manager.transform.GetChild(0);
        float z = car.position.z;
        Play("wait 0.5");
        Assert.True(car.position.z < z);
        Poll(() => car == null, 20f);
    }

    [Fact]
    public void DraggingMovesTheScannerLineAndACarOnItShowsItsSpeedInItsColour()
    {
        // A drag of -8 is expected to move the scanner line's far end to x -4, checked to three
        // decimals.
        Play("wait 5", "click Tap To Start", "drag -8");
        var scaner = Object.FindObjectOfType<ScanerController>();
        Assert.Equal(-4f, scaner.lineRenderer.GetPosition(1).x, 3);
        // The first Scan click turns scanning off and hides the line, and the second turns it back
        // on.
        Play("click Scan");
        Assert.False(scaner.allowScan || scaner.lineRenderer.enabled);
        Play("click Scan");
        Poll(() => Cars().Any(c => c.Scaned), 15f);
        var car = Cars().First(c => c.Scaned);
        Assert.True(car.SpeedText.gameObject.activeInHierarchy);
        // The progress colour follows the same thresholds as RightCall: red from 50, yellow from
        // 41 to 49, white otherwise.
        Assert.Equal(Speed(car) >= 50 ? Color.red : Speed(car) > 40 ? Color.yellow : Color.white,
            car.ScanerProgress.color);
    }

    [Fact]
    public void PullOverStopsACloseCarAndShowsItsViolationsDriverAndPunishments()
    {
        Play("wait 5", "click Tap To Start");
        var wheel = Object.FindObjectOfType<WheelsRotation>().transform;
        // Throws away earlier output, so the ad check below sees only what the pull-over printed.
        Printed();
        var car = StopACar();
        Assert.NotEqual(0f, wheel.rotation.eulerAngles.x);
        // Positions that are the same half a second later show that every car stays frozen while
        // the punishment menu is open.
        var positions = Cars().Select(c => c.transform.position).ToList();
        Play("wait 0.5");
        Assert.Equal(positions, Cars().Select(c => c.transform.position));
        Assert.True(Shown("Laptop") && Shown("LetGo") && Shown("Fine") && Shown("Arrest"));
        Assert.Single(Manager.randomSample.Characters, driver => driver.activeSelf);
        var list = car.GetComponent<IrregularitiesList>();
        // The violation text must come from the car's list for its speed band, and the panel
        // colour goes green, yellow or red with it.
        var (expected, colour) = Speed(car) <= 40 ? (list.NoIrregularities, Color.green)
            : Speed(car) < 50 ? (list.MinorInfraction, Color.yellow) : (list.DangerousIrregularities, Color.red);
        Assert.Contains(Manager.text_2.text, expected);
        Assert.Equal(colour, Manager.text_2.transform.parent.GetComponent<Image>().color);
        Assert.Contains("activity: showAdInGame(noshow)", Printed());

        // A lane away from the world origin, pulled over as soon as a car is in reach: the patrol
        // car stops across the lane.
        foreach (var spawn in Manager.SpawnPosition)
        {
            spawn.position = new Vector3(-6f, 0f, 90f);
        }
        Judge(RightCall(car));
        var patrol = Object.FindObjectOfType<ScanerController>().transform;
        StopACar(34f);
        Assert.InRange(patrol.position.x, -7.5f, -4.5f);
    }

    [Fact]
    public void SpikesStopTheCarThatRunsOverThemAndGoASecondLater()
    {
        Play("wait 5", "click Tap To Start", "click Spikes");
        // Single also asserts that exactly one box carries the Spikes tag.
        var strip = Object.FindObjectsOfType<BoxCollider>().Single(b => b.CompareTag("Spikes"));
        Poll(() => Manager.TargetVehicale != null, 20f);
        Assert.True(Manager.TargetVehicale.transform.GetChild(0).GetComponent<Animator>().enabled);
        // At 0.9 seconds the strip still exists and the menu is up; by 1.02 seconds the strip has
        // been destroyed.
        Play("wait 0.9");
        Assert.True(strip != null && Shown("PunishmentMenu"));
        Play("wait 0.12");
        Assert.True(strip == null);
    }

    [Fact]
    public void APullOverWithNoCarCloseShowsBeCloserAndStartsThePatrolOver()
    {
        Play("wait 5", "click Tap To Start", "click PullOver", "wait 0.9");
        Assert.True(Shown("BeMoreCloser(Clone)"));
        Play("wait 1.1");
        var scaner = Object.FindObjectOfType<ScanerController>();
        // About two seconds after the failed pull-over, the patrol is back at x 4, scanning is
        // allowed again and every car is gone.
        Assert.Equal(new Vector3(4f, 0f, 0f), scaner.transform.position);
        Assert.True(scaner.allowScan && !scaner.pullOver && Shown("PullOver"));
        Assert.Equal(0, Manager.transform.childCount);
    }

    [Fact]
    public void TheRightCallEarnsAndFillsAQuarterAndAWrongOneEarnsNothing()
    {
        Play("wait 5", "click Tap To Start");
        var car = StopACar();
        Printed();
        // The first click only opens Confirm and asks for an ad; Close cancels it without judging
        // the car.
        Play("click " + RightCall(car));
        Assert.True(Shown("Confirm"));
        Assert.Contains("activity: showAdInGame(show)", Printed());
        Play("click Close");
        Assert.False(Shown("Confirm"));
        Play("click " + RightCall(car), "click Sure", "wait 0.02");
        int earned = Manager.EarnedDay;
        // A right call earns between 50 and 100, and within 0.02 seconds the bar is at a quarter
        // and the car is removed.
        Assert.InRange(earned, 50, 100);
        Assert.Equal(0.25f, Manager.ProgessBar.fillAmount);
        Assert.Empty(Cars());
        Play("wait 1.3");
        Assert.True(Shown("PullOver") && !Shown("Laptop") && Shown("Police Car"));

        car = StopACar();
        // A call that is surely wrong: Arrest for a slow car, LetGo for a fast one. It earns
        // nothing, and the coin text turns red.
        Play("click " + (Speed(car) <= 40 ? "Arrest" : "LetGo"), "click Sure");
        Assert.Equal(earned, Manager.EarnedDay);
        Assert.Equal(0.25f, Manager.ProgessBar.fillAmount);
        Assert.Equal(Color.red, GameObject.Find("EarnedCoinText(Clone)/Text").GetComponent<Text>().color);
    }

    [Fact]
    public void AFullBarEndsTheDayAndNextDayOrTheVideoAddsTheEarnings()
    {
        Play("wait 5", "click Tap To Start");
        int earned = CompleteDay();
        Assert.True(Shown("DayCompletedMenu"));
        Assert.Equal(earned + "$", Manager.EarnedDayText.text);
        // The video doubles the day's earnings into Money and raises Day to 1.
        Play("click DoubleEarnings", "wait 0.02");
        Assert.Equal(2 * earned, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("Day"));

        // 2.5 seconds let the reloaded scene show Tap To Start again before the second day.
        Play("wait 2.5", "click Tap To Start");
        int second = CompleteDay();
        // NextDay adds the second day's earnings once, not doubled, and empties the bar.
        Play("click NextDay", "wait 0.02");
        Assert.Equal(2 * earned + second, Money);
        Assert.Equal(2, PlayerPrefs.GetInt("Day"));
        Assert.Equal(0f, Manager.ProgessBar.fillAmount);
    }

    [Fact]
    public void AThreeItemResultAfterATwoItemOneShowsAllThreeSlots()
    {
        Play("wait 5", "click Tap To Start");
        var car = StopACar();
        // Reaches the private speed tier and the fill method, so each tier can be tried many times
        // on one stopped car.
        var tier = typeof(VehiclesController).GetField("RandomSpeed", BindingFlags.Instance | BindingFlags.NonPublic);
        var fill = typeof(VehiclesController).GetMethod("Getirregularities", BindingFlags.Instance | BindingFlags.NonPublic);
        var third = Manager.text_3;
        foreach (int threeItemTier in new[] { 3, 4 })
        {
            bool seen = false;
            for (int i = 0; i < 64 && !seen; i++)
            {
                tier.SetValue(car, 0);
                fill.Invoke(car, null);
                // Tier 0 must always hide the third slot.
                Assert.False(third.transform.parent.gameObject.activeSelf);
                // Clears the text, so that text left from an earlier fill is not taken as a third
                // item.
                third.text = "";
                tier.SetValue(car, threeItemTier);
                fill.Invoke(car, null);
                seen = third.text != "";
                // Each fill is random, so up to 64 tries are made for a three-item result, and the
                // slot must be visible exactly when it has text.
                Assert.Equal(seen, third.transform.parent.gameObject.activeSelf);
            }
            Assert.True(seen);
        }
    }

    [Fact]
    public void TheGarageSellsCarsForMoneyOrVideosAndSelectsOwnedOnes()
    {
        Play("wait 5", "click Claim", "click Garage_Button");
        Assert.Equal(new Vector3(1f, 1f, 1f), Manager.GarageMenu.localScale);
        Func<int[]> models = () => Enumerable.Range(0, 6).Where(i => Shown("Police Car/Model " + i)).ToArray();
        Play("click 3");
        // The claim on day 0 paid 500, and buying car 3 takes all of it.
        Assert.Equal(0, Money);
        Assert.Equal(1, PlayerPrefs.GetInt("3"));
        Assert.Equal(new[] { 3 }, models());
        // With no money left, car 1 still becomes owned and the only model shown, and its Video
        // marker is gone.
        Play("click 1");
        Assert.Equal(1, PlayerPrefs.GetInt("1"));
        Assert.Equal(new[] { 1 }, models());
        Assert.False(Shown("GarageMenu/1/Video"));
        // Car 5 stays locked when clicked; test CheckInPaysBySlot shows it unlocking from the last
        // check-in slot.
        Play("click 5");
        Assert.Equal(0, PlayerPrefs.GetInt("5"));
        Play("click Choose 3");
        Assert.Equal(new[] { 3 }, models());
        Play("click ExitGarage");
        Printed();
        Play("click 3");
        // Once the garage is closed, Player prints that the button is missing instead of clicking
        // it.
        Assert.Contains("no button \"3\" on the screen", Printed());
    }

    [Fact]
    public void NoMoneyOpensForADearCarAndItsVideoPaysAThousand()
    {
        Play("wait 5", "click Garage_Button");
        Printed();
        Play("click 4");
        Assert.True(Shown("NoMoney"));
        Assert.Contains("activity: showAdInGame(show)", Printed());
        // The NoMoney video pays 1000 and closes the panel; a second try at car 4 that ends with
        // NoMoneyClose leaves it unbought.
        Play("click NoMoneyVideo");
        Assert.Equal(1000, Money);
        Assert.False(Shown("NoMoney"));
        Play("click 4", "click NoMoneyClose");
        Assert.False(Shown("NoMoney"));
        Assert.Equal(0, PlayerPrefs.GetInt("4"));
    }

    [Fact]
    public void RemoveAdsStaysUnpaidUntilTheStorePaysThenTheButtonAndNextDaysAdGo()
    {
        Play("wait 5", "click RemoveAds");
        Assert.Contains("activity: startbuy(removeads)", Printed());
        Assert.True(Shown("RemoveAds"));
        // The purchase only completes when the store's success callback is invoked on the bridge
        // directly; the click alone leaves the button shown.
        UIData._Instance.buysuccess("removeads");
        Assert.False(Shown("RemoveAds"));
        Assert.Contains("activity: hideBannerInGame()", Printed());
        Play("click Tap To Start");
        CompleteDay();
        Printed();
        Play("click NextDay");
        // After ads are removed, ending a day asks for no ad.
        Assert.DoesNotContain("showAdInGame", Printed());
    }

    [Fact]
    public void TheBridgeAsksNoIconOnceAdsAreRemovedAndANewDayOnce()
    {
        Play("wait 5");
        Printed();
        UIData._Instance.showAdicon();
        Assert.Contains("activity: showAdiconInGame()", Printed());
        UIData._Instance.buysuccess("removeads");
        UIData._Instance.showAdicon();
        Assert.DoesNotContain("showAdiconInGame", Printed());
        // isNewDay answers true only for the first question on a day; asking again in the same run
        // gives false.
        Assert.True(UIData.isNewDay());
        Assert.False(UIData.isNewDay());
    }
}
