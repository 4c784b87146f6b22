// The host's part: the game's two scenes, built in code as the engine's scene files would hold
// them. Art is left blank; the names that the scripts look up are kept exact.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder only creates objects and wires their fields. The engine runs the builder first and
/// then wakes the scene's roots, so every reference set here is already in place when Awake runs.
/// </summary>
public static class Scenes
{
    /// <summary>Build index 0 is the splash, 1 the game.</summary>
    public static void Register()
    {
        // Registration order is the build index, so swapping these lines would make LoadScene(0)
        // open the game.
        Engine.RegisterScene("zhonggao", Splash);
        Engine.RegisterScene("Game", Game);
    }

    static void Splash()
    {
        // The splash holds just these two root objects and nothing else.
        Make("UIData").AddComponent<UIData>();
        Make("zhonggao").AddComponent<zhonggao>();
    }

    /// <summary>A road along z with lanes at x 0 and -3; cars come from z 90 and drive down it. The
    /// patrol car waits beside the road at x 4 and drives across it to x -8.</summary>
    static void Game()
    {
        // Every menu below is a child of this root canvas.
        var canvas = Make("Canvas").transform;
        // Prefabs marked as assets stay out of the scene: they are not found, updated or
        // triggered. Their clones, by contrast, are ordinary objects.
        var transition = Engine.Asset(Make("Transition"));
        transition.AddComponent<Image>();
        // The coin prefab keeps its text on a child named "Text" rather than on itself.
        var coinText = Engine.Asset(Make("EarnedCoinText"));
        Label("Text", coinText.transform, "");
        var closer = Engine.Asset(Make("BeMoreCloser"));
        closer.AddComponent<Text>().text = "再靠近一点";
        // A trigger 6 wide centred at x -1.5 spans -4.5 to 1.5, so it covers both lanes at 0 and
        // -3. Being a prefab, it has no effect until instantiated.
        var spikes = Engine.Asset(Box(Make("Spikes", null, new Vector3(-1.5f, 0f, 15f)), "Spikes",
            new Vector3(6f, 1f, 1f), true));

        // The manager sits under a "Game" parent, so GameObject.Find with the path "Game/Game
        // Manager" matches it.
        var manager = Make("Game Manager", Make("Game").transform).AddComponent<GameManager>();
        // Both cars come out of Car already marked as assets, so the manager holds prefabs to
        // instantiate, not cars already on the road.
        manager.Vehicles = new List<GameObject> { Car("Sedan", transition, coinText), Car("Truck", transition, coinText) };
        // The spawn points lie at z 90 on the two lanes, the far end of the road.
        manager.SpawnPosition = new List<Transform>
        {
            Make("Spawn 1", null, new Vector3(0f, 0f, 90f)).transform,
            Make("Spawn 2", null, new Vector3(-3f, 0f, 90f)).transform
        };
        // A trigger across the road at z -30, 12 wide so it covers both lanes. Unlike the spikes,
        // it is in the scene from the start.
        Box(Make("Boundery", null, new Vector3(-1.5f, 0f, -30f)), "Boundery", new Vector3(12f, 4f, 2f), true);
        manager.SpeedLimit = 40;
        // The camera starts higher and farther back than CameraInGame, which marks a second,
        // closer spot.
        manager.Cam = Make("Main Camera", null, new Vector3(10f, 10f, -20f)).AddComponent<Camera>();
        manager.CameraInGame = Make("CameraInGame", null, new Vector3(6f, 6f, -12f)).transform;
        manager.Transition = transition;

        // The patrol car's box is a trigger, so a car that drives into it raises OnTriggerEnter
        // even though the cars' own boxes are solid.
        var police = Box(Make("Police Car", null, new Vector3(4f, 0f, 0f)), "Police Car", new Vector3(3f, 1.5f, 4f), true);
        var scaner = police.AddComponent<ScanerController>();
        scaner.lineRenderer = police.AddComponent<LineRenderer>();
        // Point 0 is at the patrol car and point 1 far up the second lane. The renderer stays off
        // until a script enables it.
        scaner.lineRenderer.SetPosition(0, police.transform.position);
        scaner.lineRenderer.SetPosition(1, new Vector3(-3f, 0f, 60f));
        scaner.lineRenderer.enabled = false;
        // Target is the spot across the road, at x -8, given to the scanner as its TargetMovement.
        scaner.TargetMovement = Make("Target", null, new Vector3(-8f, 0f, 0f)).transform;
        scaner.Spikes = spikes;
        scaner.BeMoreCloser = closer;
        // Two wheel sets, each with RotationSpeed 360. Look reports only the first one it finds.
        foreach (var wheel in new[] { "Front Wheels", "Back Wheels" })
        {
            Make(wheel, police.transform).AddComponent<WheelsRotation>().RotationSpeed = 360f;
        }
        // Six models, one per garage entry, given to every entry as CarsInGame. This count must
        // stay equal to the length of the price list.
        var models = Enumerable.Range(0, 6).Select(i => Make("Model " + i, police.transform)).ToList();
        Make("Cop");

        // The money and day texts share one panel, which starts hidden and is handed to the loader
        // below.
        var moneyPanel = Make("MoneyPanel", canvas);
        manager.MoneyText = Label("Money", moneyPanel.transform, "");
        manager.Day = Label("Day", moneyPanel.transform, "");
        moneyPanel.SetActive(false);

        // The second game menu holds the speed limit text and a progress image whose fill starts
        // at zero.
        manager.GameMenu_2 = Make("GameMenu_2", canvas);
        manager.SpeedLimitText = Label("SpeedLimit", manager.GameMenu_2.transform, "");
        manager.ProgessBar = Make("Progress", manager.GameMenu_2.transform).AddComponent<Image>();
        manager.ProgessBar.fillAmount = 0f;
        manager.GameMenu_2.SetActive(false);

        // Pulling over and laying the spikes put the game menu away until the patrol starts over.
        manager.GameMenu = Make("GameMenu", canvas);
        // The three patrol commands share one menu, which starts hidden.
        ButtonObject("Scan", manager.GameMenu.transform, scaner.Scan);
        ButtonObject("PullOver", manager.GameMenu.transform, () =>
        {
            scaner.PullOver();
            manager.GameMenu.SetActive(false);
        });
        ButtonObject("Spikes", manager.GameMenu.transform, () =>
        {
            scaner.ActivateSpikes();
            manager.GameMenu.SetActive(false);
        });
        manager.GameMenu.SetActive(false);

        // Three slots, each pairing an image with a Violation text. The manager receives the texts
        // in slot order as text_1 to text_3.
        manager.Laptop = Make("Laptop", canvas);
        var violations = Enumerable.Range(1, 3).Select(i =>
        {
            var slot = Make("Slot " + i, manager.Laptop.transform);
            slot.AddComponent<Image>();
            return Label("Violation", slot.transform, "");
        }).ToList();
        manager.text_1 = violations[0];
        manager.text_2 = violations[1];
        manager.text_3 = violations[2];
        // Three driver labels, all hidden at first, for RandomSample to pick from.
        var drivers = Make("Drivers", manager.Laptop.transform);
        manager.randomSample = drivers.AddComponent<RandomSample>();
        manager.randomSample.Characters = new[] { "A", "B", "C" }
            .Select(d => Label("Driver " + d, drivers.transform, "司机 " + d).gameObject).ToList();
        manager.randomSample.Characters.ForEach(d => d.SetActive(false));
        manager.Laptop.SetActive(false);

        // Each verdict button calls the manager method of the same name.
        manager.PunishmentMenu = Make("PunishmentMenu", canvas);
        ButtonObject("LetGo", manager.PunishmentMenu.transform, manager.LetGo);
        ButtonObject("Fine", manager.PunishmentMenu.transform, manager.Fine);
        ButtonObject("Arrest", manager.PunishmentMenu.transform, manager.Arrest);
        manager.PunishmentMenu.SetActive(false);
        // The confirm panel is stored as pandingpanel. Its buttons call surechoose and
        // closepanding.
        manager.pandingpanel = Make("Confirm", canvas);
        ButtonObject("Sure", manager.pandingpanel.transform, manager.surechoose);
        ButtonObject("Close", manager.pandingpanel.transform, manager.closepanding);
        manager.pandingpanel.SetActive(false);
        // On this menu, DoubleEarnings calls viewnextDay, not NextDay.
        manager.DayCompletedMenu = Make("DayCompletedMenu", canvas);
        manager.EarnedDayText = Label("Earned", manager.DayCompletedMenu.transform, "");
        ButtonObject("NextDay", manager.DayCompletedMenu.transform, manager.NextDay);
        ButtonObject("DoubleEarnings", manager.DayCompletedMenu.transform, manager.viewnextDay);
        manager.DayCompletedMenu.SetActive(false);
        // RemoveAds is the one button on the canvas left active from the start. The manager keeps
        // it as showads.
        manager.showads = ButtonObject("RemoveAds", canvas, manager.buy);

        // The no-money panel starts hidden and is handed to every garage entry as nomoney.
        var noMoney = Make("NoMoney", canvas);
        var noMoneyPanel = noMoney.AddComponent<nomoney>();
        ButtonObject("NoMoneyVideo", noMoney.transform, noMoneyPanel.view);
        ButtonObject("NoMoneyClose", noMoney.transform, noMoneyPanel.closepanel);
        noMoney.SetActive(false);

        // Child 0 the title, 1 to 7 the days with their marks, then the claim buttons.
        var checkIn = Make("CheckIn", canvas);
        // The title is added first, which puts the day labels at sibling indexes 1 to 7. Each day
        // label holds a hidden Mark child.
        var checkInPanel = checkIn.AddComponent<qiandao>();
        Label("Title", checkIn.transform, "七日签到");
        for (int i = 1; i <= 7; i++)
        {
            Label("Mark", Label("Day " + i, checkIn.transform, "第" + i + "天").transform, "已签到").gameObject.SetActive(false);
        }
        // The claim buttons come after the seven days, at sibling indexes 8 and 9.
        ButtonObject("Claim", checkIn.transform, checkInPanel.qiandaoget);
        ButtonObject("ClaimDouble", checkIn.transform, checkInPanel.view);
        checkIn.SetActive(false);

        // The entries' sibling indexes are the car indexes: "0" is owned, "1" and "2" come by video,
        // "5" by the check-in. Child 4 of an entry is its video mark.
        var garage = new GameObject("GarageMenu", typeof(RectTransform));
        // The garage becomes a child of the canvas before any of its entries are made.
        garage.transform.parent = canvas;
        // A zero scale keeps the garage out of what look and click treat as on screen, on top of
        // its being inactive.
        garage.transform.localScale = Vector3.zero;
        // The cast holds because passing RectTransform to the constructor replaces the default
        // Transform.
        manager.GarageMenu = (RectTransform)garage.transform;
        // Entry 0 costs nothing. Six prices make six entries.
        var prices = new[] { 0, 800, 800, 500, 3000, 5000 };
        var shop = new List<ShopAnVehicle>();
        for (int i = 0; i < prices.Length; i++)
        {
            // Naming each entry by its loop index keeps its name equal to its sibling index.
            var entry = Make(i.ToString(), garage.transform);
            var car = entry.AddComponent<ShopAnVehicle>();
            // The entry itself is a button calling ShopThisCar, while its Choose child is a
            // separate button calling choosecar.
            entry.AddComponent<Button>().onClick.AddListener(car.ShopThisCar);
            car.Price = prices[i];
            // Children are added in the order Price, Choose, Selected, Icon, Video, which puts the
            // video mark at child 4. Adding any child earlier would shift it.
            car.PriceText = Label("Price", entry.transform, "");
            car.choose = ButtonObject("Choose " + i, entry.transform, car.choosecar);
            car.choose.SetActive(false);
            car.unchoose = Label("Selected", entry.transform, "使用中").gameObject;
            car.unchoose.SetActive(false);
            Make("Icon", entry.transform);
            // Only entries 1 and 2 show the video mark.
            Label("Video", entry.transform, "看视频").gameObject.SetActive(i == 1 || i == 2);
            // Every entry shares this one list, which holds all six entries only once the loop has
            // ended.
            car.CarsInShop = shop;
            car.CarsInGame = models;
            car.GarageMenu = garage;
            car.nomoney = noMoney;
            shop.Add(car);
        }
        // ExitGarage is added after the six entries, so it takes index 6 and the entries keep
        // indexes 0 to 5.
        ButtonObject("ExitGarage", garage.transform, manager.ExitGarageButton);
        garage.SetActive(false);

        var garageButton = ButtonObject("Garage_Button", canvas, manager.GarageButton);
        garageButton.SetActive(false);
        // The garage button, Tap To Start, the money panel, the garage and the check-in all start
        // hidden and are handed to the loader.
        var tapToStart = ButtonObject("Tap To Start", canvas, manager.StartGame);
        tapToStart.SetActive(false);
        var bar = Make("Loading", canvas);
        bar.AddComponent<Scrollbar>();
        var loader = bar.AddComponent<loading>();
        loader.garagebtn = garageButton;
        loader.garagemenu = garage;
        loader.moneypanel = moneyPanel;
        loader.toptostart = tapToStart;
        loader.qiandao = checkIn;
    }

    /// <summary>Child 0 holds the animator, its child 0 the scan bar and the hidden speed.</summary>
    static GameObject Car(string name, GameObject transition, GameObject coinText)
    {
        // Cars get a solid box tagged Vehicle plus a rigidbody. Their trigger events come from the
        // trigger boxes they meet, such as the spikes and the patrol car.
        var car = Box(Make(name), "Vehicle", new Vector3(2f, 1.5f, 4f), false);
        car.AddComponent<Rigidbody>();
        var body = Make("Body", car.transform);
        // The animator is added but starts disabled.
        body.AddComponent<Animator>().enabled = false;
        // Body is child 0 of the car and Scan is child 0 of Body, which is where the scan image
        // and the hidden speed text hang.
        var scan = Make("Scan", body.transform);
        var list = car.AddComponent<IrregularitiesList>();
        // Three fixed lists of three entries each, one list per severity.
        list.NoIrregularities = new List<string> { "证件齐全", "车灯正常", "已系安全带" };
        list.MinorInfraction = new List<string> { "尾灯损坏", "未系安全带", "轮胎磨损" };
        list.DangerousIrregularities = new List<string> { "酒后驾驶", "无证驾驶", "严重超速" };
        var vehicle = car.AddComponent<VehiclesController>();
        vehicle.ScanerProgress = scan.AddComponent<Image>();
        vehicle.SpeedText = Label("SpeedText", scan.transform, "");
        vehicle.SpeedText.gameObject.SetActive(false);
        vehicle.Transition = transition;
        vehicle.EarnedCoinText = coinText;
        // The car is marked as an asset only after all its children exist. The children of an
        // asset count as out of the scene too.
        return Engine.Asset(car);
    }

    /// <summary>
    /// The parent is set first because setting it keeps the world position. localPosition is
    /// written afterwards, so it ends up measured from the parent; a position given with a null
    /// parent, such as z 90 for Spawn 1, is simply the world position.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = localPosition;
        return made;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Returns the object, not the Button, so callers can hide the button or hand it to a script.
    /// </summary>
    static GameObject ButtonObject(string name, Transform parent, Action click)
    {
        var made = Make(name, parent);
        made.AddComponent<Button>().onClick.AddListener(click);
        return made;
    }

    /// <summary>
    /// Of any overlapping pair, at least one box must be a trigger for OnTriggerEnter to be sent,
    /// so this flag decides which pairs report.
    /// </summary>
    static GameObject Box(GameObject made, string tag, Vector3 size, bool trigger)
    {
        made.tag = tag;
        var box = made.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return made;
    }
}
