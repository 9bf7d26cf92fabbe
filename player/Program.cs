// The start: what the engine's player does. It registers the scenes, loads Splash, runs the frames
// and passes on the device's input, typed as commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GhostBuster;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// One simulated frame is 1/30 s, so Boot's cap of 30 * 60 steps equals 60 seconds of game
    /// time.
    /// </summary>
    const float Frame = 1 / 30f;

    public static void Main()
    {
        // Web.Start comes before Boot so the proxy variables are already set when the first scene
        // makes a web request.
        Web.Start();
        Boot();
        Look();
        string line;
        // The loop stops at the end of input or when Command returns false. PlayerPrefs is saved
        // in both cases.
        while ((line = Console.ReadLine()) != null && Command(line.Trim()))
        {
        }
        PlayerPrefs.Save();
    }

    // Registers the scenes and prefabs, loads Splash and runs frames until the main menu is ready.
    public static void Boot()
    {
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        // The loop stops as soon as MainMenu is active and Model.MainScreenOpened is set.
        // Otherwise it gives up after 1800 frames without reporting anything.
        for (int i = 0; i < 30 * 60 && !(SceneManager.GetActiveScene().name == "MainMenu" && Model.MainScreenOpened); i++)
        {
            Engine.Step(Frame);
        }
    }

    // Runs one command; false on quit.
    public static bool Command(string line)
    {
        Console.WriteLine("> " + line);
        // Example: "slide SFX 40" gives words[0] "slide", arg "SFX 40", name "SFX" and value "40".
        // Because the split is at the last space, a name may contain spaces; "click Play" gives
        // name "Play" and value "".
        string[] words = line.Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1] : "";
        int last = arg.LastIndexOf(' ');
        string name = last < 0 ? arg : arg.Substring(0, last);
        string value = last < 0 ? "" : arg.Substring(last + 1);
        switch (words[0])
        {
            case "":
                return true;
            case "quit":
                return false;
            case "look":
                Look();
                return true;
            case "wait":
                Engine.Run(Number(arg));
                return true;
            case "click":
                Button button = Find<Button>(arg);
                if (button != null)
                {
                    // The click goes straight to the button rather than through a raycast, so
                    // whatever covers it on screen does not block it.
                    button.OnPointerClick(new PointerEventData(null));
                }
                break;
            case "tap":
                Engine.Tap(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
                break;
            case "aim":
                Aim(arg);
                break;
            case "slide":
                Slider slider = Find<Slider>(name);
                if (slider != null)
                {
                    slider.value = Number(value);
                }
                break;
            case "type":
                // The field name ends at the first space and the rest is the text, spaces
                // included. "type Message hi there" sets the field Message to "hi there"; with no
                // text, the field is emptied.
                int space = arg.IndexOf(' ');
                InputField field = Find<InputField>(space < 0 ? arg : arg.Substring(0, space));
                if (field != null)
                {
                    field.text = space < 0 ? "" : arg.Substring(space + 1);
                }
                break;
            case "drag":
                ScrollRect scroll = Find<ScrollRect>(name);
                if (scroll != null)
                {
                    PointerEventData drag = new PointerEventData(null);
                    // Only a horizontal delta is sent, e.g. "drag Scroll -300" moves the content
                    // by -300 in x.
                    drag.delta = new Vector2(Number(value), 0);
                    scroll.OnDrag(drag);
                }
                break;
            case "alert":
                if (!NativeAlertListener.Press(arg))
                {
                    Console.WriteLine("no alert button " + arg);
                }
                break;
            case "grant":
                GameObject.Find("PermissionManager").SendMessage("onCallBack", "1");
                break;
            case "net":
                // Any argument other than "on" takes the network down. Both the page server and
                // Engine.Reachability switch together.
                Web.Up = arg == "on";
                Engine.Reachability = Web.Up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            default:
                Console.WriteLine("unknown command " + words[0] + " (wait S, click NAME, tap, aim NAME, slide NAME V, type NAME TEXT, drag NAME DX, alert LABEL, grant, net on|off, look, quit)");
                return true;
        }
        // Each acting command advances one frame so that the listeners and coroutines it starts
        // get to run.
        Engine.Step(Frame);
        return true;
    }

    static float Number(string text)
    {
        // The invariant culture makes "0.5" parse the same on every machine locale; text that is
        // not a number throws.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    // The active object of that name ("Parent/Name" where names repeat); while an overlay is shown,
    // it covers the screen, so only what it shows can be touched.
    public static T Find<T>(string name) where T : Component
    {
        // OrderByDescending puts true before false. While the overlay shows, matches inside it
        // therefore come first; otherwise the first match found wins, and null is returned when
        // nothing matches.
        T found = Object.FindObjectsOfType<T>().Where(o => Named(o.transform, name))
            .OrderByDescending(o => GenericOverlay.isShowing && Under(o.transform, GenericOverlay.self.transform))
            .FirstOrDefault();
        if (found == null)
        {
            Console.WriteLine("no " + typeof(T).Name + " " + name);
        }
        return found;
    }

    static bool Under(Transform t, Transform parent)
    {
        // Walks up the parent chain and counts t itself as being under parent.
        return t != null && (t == parent || Under(t.parent, parent));
    }

    static bool Named(Transform t, string name)
    {
        // Only one parent level takes part, so "A/B/C" never matches.
        return t.name == name || (t.parent != null && t.parent.name + "/" + t.name == name);
    }

    // Turns the device so the main camera faces the object; a living ghost comes before a dead one.
    static void Aim(string name)
    {
        // Objects with a Ghost on themselves or their children sort ahead of plain objects that
        // have the same name.
        Transform target = Object.FindObjectsOfType<Transform>().Where(o => Named(o, name))
            .OrderByDescending(o => o.GetComponentInChildren<Ghost>() != null).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("no object " + name);
            return;
        }
        // Only the camera's rotation changes; its position stays where it was.
        Camera.main.transform.LookAt(target.position);
    }

    static bool OnScreen(Transform t)
    {
        // World positions are compared with screen pixels. This works for UI under scene roots
        // placed at the screen centre.
        return t.position.x >= 0 && t.position.x <= Screen.width && t.position.y >= 0 && t.position.y <= Screen.height;
    }

    // Reads the screen: the active scene, what is shown, the buttons, sliders and targets.
    public static void Look()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name + (GenericOverlay.isShowing ? " (popup shown)" : ""));
        // Labels whose parent has a Button are left out here, because the buttons line reports
        // them.
        List<string> texts = Object.FindObjectsOfType<Text>()
            .Where(t => !string.IsNullOrEmpty(t.text) && t.transform.parent.GetComponent<Button>() == null)
            .Select(t => t.name + ": " + t.text.Replace("\n", " ")).ToList();
        Console.WriteLine("texts: " + string.Join(" | ", texts));
        // A button whose label differs from its name prints as Parent/Name "label", e.g. a level
        // button reading "3". Otherwise only the name prints. " (locked)" marks a button that is
        // not interactable.
        Console.WriteLine("buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Where(b => OnScreen(b.transform))
            .Select(b => (b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text != b.name
                ? b.transform.parent.name + "/" + b.name + " \"" + b.GetComponentInChildren<Text>().text + "\"" : b.name)
                + (b.interactable ? "" : " (locked)"))));
        Stars3Script[] stars = Object.FindObjectsOfType<Stars3Script>();
        if (stars.Length > 0)
        {
            // Prints the parent's name and the filled count, e.g. "Win 2/3".
            Console.WriteLine("stars: " + string.Join(", ", stars.Select(s => s.transform.parent.name + " "
                + s.stars.Count(star => star.Filled) + "/" + s.stars.Length)));
        }
        Slider[] sliders = Object.FindObjectsOfType<Slider>();
        if (sliders.Length > 0)
        {
            Console.WriteLine("sliders: " + string.Join(", ", sliders.Select(s => s.name + " " + s.value)));
        }
        Ghost[] ghosts = Object.FindObjectsOfType<Ghost>();
        if (ghosts.Length > 0 && Camera.main != null)
        {
            RaycastHit hit;
            // The ray goes through the screen centre, where the crosshair is. It only matches when
            // the collider hit is on the Ghost's own transform.
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            Transform aimed = Physics.Raycast(ray, out hit) ? hit.transform : null;
            Console.WriteLine("targets: " + string.Join(", ", ghosts.Select(g => g.transform.parent.name
                + " " + Vector3.Distance(g.transform.position, Camera.main.transform.position).ToString("0.0", CultureInfo.InvariantCulture) + "m"
                + (aimed == g.transform ? " (in the crosshair)" : ""))));
        }
        if (SceneManager.GetActiveScene().name == "GhostBusterAR")
        {
            // Health, timer, pause and sound state only exist in the game scene.
            Console.WriteLine("health " + Model.Health + ", time left " + Timer.ValueInt + (GameManager.Paused ? ", paused" : "") + (Model.Sound.On ? "" : ", sound off"));
        }
    }
}
