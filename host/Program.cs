// The start: builds the first scene, then runs frames at Application.targetFrameRate while it
// reads commands, one a line, from standard input (a file or a pipe works the same).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Appended to every error line that Main prints.
    /// </summary>
    const string Help = "commands: wait SECONDS | frames N | screen | click N | toggle N [on|off] | move X Y | press [BUTTON] | release [BUTTON] | key NAME | quit";

    public static int Main(string[] args)
    {
        // The data folder comes from "--data PATH" first, then HOUSE_DATA, then
        // LocalApplicationData/house-renovation; a trailing "--data" with no value falls through
        // to the next two.
        int i = Array.IndexOf(args, "--data");
        string data = i >= 0 && i + 1 < args.Length ? args[i + 1]
            : Environment.GetEnvironmentVariable("HOUSE_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "house-renovation");
        // GetFullPath resolves a relative folder against the current directory here, once.
        Player.Reset(Path.GetFullPath(data));
        GameScene.Build();
        // One frame runs before any input is read, so MainMono has started before the first
        // command.
        Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped, so a command file can carry
            // notes.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            // Input after quit is never read; end of input also ends the loop, and both return 0.
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                // Any exception, such as a missing argument, a bad number or an unknown command,
                // is printed after "?" and the loop goes on; steps done before the throw stay
                // done.
                Command(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + line + ": " + e.Message + "  (" + Help + ")");
            }
        }
        return 0;
    }

    static void Command(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                // Seconds become frames, rounded up: wait 0.5 at 30 fps runs 15 frames, wait 0.01
                // still runs 1, and zero or a negative value runs none.
                Frames((int)Math.Ceiling(float.Parse(w[1]) * Rate()));
                break;
            case "frames":
                Frames(int.Parse(w[1]));
                break;
            case "screen":
                ListScreen();
                break;
            case "click":
            case "toggle":
                // N is 1-based into the current list, so 0 or a number past the end throws; a
                // number from an older listing may now point at another control.
                Selectable s = Selectables()[int.Parse(w[1]) - 1];
                // Either command works on either kind: a button is clicked, and a toggle is set on
                // by "on", off by any other third word, or flipped when there is none.
                bool reached = s is Button b ? b.Click() : ((Toggle)s).Set(w.Length > 2 ? w[2] == "on" : !((Toggle)s).isOn);
                Console.WriteLine(reached ? "> " + w[0] + " " + PathOf(s.transform) : "> not reachable: " + PathOf(s.transform));
                Frames(1);
                break;
            case "move":
                // Only stores the position; no frame runs until the next command that runs one.
                Player.MovePointer(float.Parse(w[1]), float.Parse(w[2]));
                break;
            case "press":
                Player.PressPointer(w.Length > 1 ? int.Parse(w[1]) : 0);
                Frames(1);
                break;
            case "release":
                Player.ReleasePointer(w.Length > 1 ? int.Parse(w[1]) : 0);
                Frames(1);
                break;
            case "key":
                // The key name is matched ignoring case, so "key escape" gives KeyCode.Escape.
                Player.HoldKey(Enum.Parse<KeyCode>(w[1], true));
                Frames(1);
                break;
            default:
                // Caught in Main, which prints the line with the help text.
                throw new FormatException();
        }
    }

    static float Rate()
    {
        // Unity's default targetFrameRate is -1, so with no rate set every step is 1/30 s.
        return Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
    }

    static void Frames(int n)
    {
        // The rate is read again each frame, so if the game changes targetFrameRate mid-count the
        // count stays but each later step changes.
        for (int i = 0; i < n; i++)
        {
            Player.Frame(1f / Rate());
        }
    }

    // Buttons and toggles a player could reach now, numbered from 1 in scene order.
    static List<Selectable> Selectables()
    {
        // Sliders and other Selectables are left out, and disabled or non-interactable controls
        // stay in, so numbers match the listing that marks them.
        return Player.SceneComponents<Selectable>().Where(s => s is Button || s is Toggle).ToList();
    }

    static void ListScreen()
    {
        // A panel is an active object exactly two levels under a root named Canvas:
        // Canvas/Normal/Home is listed, while Canvas/Normal and Canvas/Normal/Home/Button are not.
        foreach (GameObject panel in Player.SceneObjects().Where(o => o.activeInHierarchy && o.transform.parent != null && o.transform.parent.parent != null && o.transform.parent.parent.parent == null && o.transform.parent.parent.name == "Canvas"))
        {
            // Each panel line names its children that are active themselves.
            Console.WriteLine("  panel " + PathOf(panel.transform) + ": " + string.Join(" ", panel.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.name)));
        }
        foreach (Text t in Player.SceneComponents<Text>())
        {
            Console.WriteLine("  text " + PathOf(t.transform) + ": " + t.text);
        }
        List<Selectable> list = Selectables();
        for (int i = 0; i < list.Count; i++)
        {
            // Toggles show [on] or [off]; a control that is disabled or not interactable is
            // marked, since click will report it not reachable.
            string state = (list[i] is Toggle t ? (t.isOn ? " [on]" : " [off]") : "") + (list[i].enabled && list[i].interactable ? "" : " (not reachable)");
            Console.WriteLine("  [" + (i + 1) + "] " + (list[i] is Button ? "button " : "toggle ") + PathOf(list[i].transform) + state);
        }
        foreach (Slider s in Player.SceneComponents<Slider>())
        {
            Console.WriteLine("  slider " + PathOf(s.transform) + ": " + s.value.ToString("0.00"));
        }
    }

    public static string PathOf(Transform t)
    {
        // Builds the path from the root down, as in Canvas/Normal/Home.
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
