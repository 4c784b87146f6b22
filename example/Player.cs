// The host's part: starts the game at the splash scene and plays the player's commands, one a line
// on standard input: "wait S", "click NAME", "drag DX" and "look".
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Player
{
    /// <summary>
    /// Commands run one by one until standard input ends. Each is echoed after "&gt; ", so the
    /// printed transcript shows every command just above what it caused.
    /// </summary>
    public static void Main()
    {
        // Start must come first: it clears whatever an earlier run left in the engine and
        // registers the scenes, so that index 0 given to LoadScene names the splash.
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Do(line);
        }
    }

    /// <summary>A fresh engine with both scenes, loading scene 0.</summary>
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
    }

    public static void Do(string line)
    {
        // Splitting into at most two parts keeps the rest of the line whole, so "click Tap To
        // Start" gives the name "Tap To Start" with its spaces.
        var words = line.Trim().Split(' ', 2);
        var argument = words.Length > 1 ? words[1].Trim() : "";
        // The invariant culture makes "0.5" read the same on any machine. The parsed number is
        // only used by wait and drag, so "click 3" still clicks a button named 3.
        bool number = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float amount);
        // A wait or drag whose argument is missing or not a number falls through to the usage line
        // below.
        if (words[0] == "wait" && number)
        {
            Engine.Run(amount);
        }
        else if (words[0] == "drag" && number)
        {
            Drag(amount);
        }
        else if (words[0] == "click")
        {
            Click(argument);
        }
        else if (words[0] == "look")
        {
            Look();
        }
        else if (words[0] != "")
        {
            Console.WriteLine("commands: wait SECONDS, click NAME, drag PIXELS, look");
        }
    }

    /// <summary>Presses the active, visible button of that name.</summary>
    static void Click(string name)
    {
        // Only buttons not hidden by a zero scale count. If two share the name, the first one the
        // engine returns is pressed.
        var button = Visible<Button>().FirstOrDefault(b => b.name == name);
        if (button == null)
        {
            Console.WriteLine("no button \"" + name + "\" on the screen");
            return;
        }
        // The listeners are called straight away, with no pointer handling, so the press has taken
        // effect before the next command.
        button.onClick.Invoke();
    }

    /// <summary>Presses the mouse, moves it over a few frames and releases it.</summary>
    static void Drag(float pixels)
    {
        // Drag 100 holds the mouse at x 0, then 25, 50, 75 and 100, and releases it at 100: six
        // frames in all, with the button up only on the last.
        Engine.Mouse(true, 0f);
        Engine.Frame();
        for (int step = 1; step <= 4; step++)
        {
            Engine.Mouse(true, pixels * step / 4f);
            Engine.Frame();
        }
        Engine.Mouse(false, pixels);
        Engine.Frame();
    }

    static void Look()
    {
        // Groups print in a fixed order: texts, buttons, scrollbars, images, cars, spike strips,
        // the patrol car, then the camera. Within a group the order is whatever the engine
        // returns.
        foreach (var text in Visible<Text>())
        {
            Console.WriteLine("text " + Path(text.transform) + ": " + text.text + Tint(text.color));
        }
        foreach (var button in Visible<Button>())
        {
            Console.WriteLine("button " + button.name);
        }
        foreach (var bar in Visible<Scrollbar>())
        {
            Console.WriteLine("bar " + bar.name + ": " + bar.size.ToString("0.00", CultureInfo.InvariantCulture));
        }
        foreach (var image in Visible<Image>())
        {
            Console.WriteLine("image " + Path(image.transform) + ": filled "
                + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + Tint(image.color));
        }
        // Cars and spike strips skip the scale check and are listed whenever their objects are
        // active.
        foreach (var car in Object.FindObjectsOfType<VehiclesController>())
        {
            Console.WriteLine("car " + car.name + " at " + car.transform.position);
        }
        foreach (var strip in Object.FindObjectsOfType<BoxCollider>().Where(b => b.CompareTag("Spikes")))
        {
            Console.WriteLine("spikes at " + strip.transform.position);
        }
        // The patrol car exists only in the game scene, so on the splash this part prints nothing.
        var scaner = Object.FindObjectOfType<ScanerController>();
        if (scaner != null)
        {
            // The wheel angle is the x Euler angle of the first WheelsRotation found. The line's
            // far end is renderer position 1, the point away from the car.
            Console.WriteLine("patrol car at " + scaner.transform.position + ", wheels turned "
                + Object.FindObjectOfType<WheelsRotation>().transform.rotation.eulerAngles.x + "°, scanner line "
                + (scaner.lineRenderer.enabled ? "to " + scaner.lineRenderer.GetPosition(1) : "off"));
        }
        // Without a camera the null-conditional gives null, and the line ends right after "camera
        // at ".
        Console.WriteLine("camera at " + Object.FindObjectOfType<Camera>()?.transform.position);
    }

    /// <summary>
    /// Keeps the components of active objects whose own transform and every ancestor have a scale
    /// other than zero.
    /// </summary>
    static T[] Visible<T>() where T : Component =>
        Object.FindObjectsOfType<T>().Where(c => Shown(c.transform)).ToArray();

    /// <summary>A menu scaled to nothing is not on the screen.</summary>
    static bool Shown(Transform t) => t == null || (t.localScale != Vector3.zero && Shown(t.parent));

    /// <summary>
    /// Joins names from the root down, giving for example "Canvas/GameMenu_2/SpeedLimit".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>
    /// Colours are compared exactly. White adds nothing, so only tinted texts and images carry a
    /// mark, and any colour besides the four named ones prints " (coloured)".
    /// </summary>
    static string Tint(Color color) =>
        color.Equals(Color.white) ? "" : color.Equals(Color.green) ? " (green)"
        : color.Equals(Color.yellow) ? " (yellow)" : color.Equals(Color.red) ? " (red)" : " (coloured)";
}
