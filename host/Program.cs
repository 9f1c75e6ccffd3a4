// The host: does Unity's part at start (data folder, preload scene, frames) and turns stdin commands into taps, values, waits and a text view of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Printed for any line that fits no command form, including a known command with bad arguments
    /// such as "wait abc" or "quit now".
    /// </summary>
    private const string Usage = "commands: click <path> | set <path> <value> | wait <seconds> | show [<path>] | quit";

    public static int Main(string[] args)
    {
        // The folder after "--data" holds the saves; when the flag is absent or is the last
        // argument, it defaults to .idle-rpg in the user's home.
        int d = Array.IndexOf(args, "--data");
        string data = d >= 0 && d + 1 < args.Length ? args[d + 1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".idle-rpg");
        Directory.CreateDirectory(data);
        // The folder is created before use and stored as an absolute path, so a relative --data
        // value is resolved once here.
        Application.persistentDataPath = Path.GetFullPath(data);
        // A missing preload scene only prints a notice; commands are still read and run.
        if (!Engine.LoadFirstScene("preload"))
        {
            Console.WriteLine("no preload scene loaded; reading commands anyway");
        }
        Run(0.5f);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped, so a command script can carry
            // notes.
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    // A failing command is logged and the loop moves on to the next line instead
                    // of ending the host.
                    Debug.LogException(e);
                }
            }
        }
        Application.Quit();
        return 0;
    }

    private static void Execute(string line)
    {
        // The command is the text up to the first space. For set, the last space in the rest
        // splits path from value, so a path may hold spaces but a value may not: "set Panel/Name
        // Box 42" gives path "Panel/Name Box" and value "42".
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        // Set needs last > 0: "set x" has no second word, so last is -1 and the line falls through
        // to the usage text.
        int last = rest.LastIndexOf(' ');
        if (command == "click" && rest.Length > 0)
        {
            GameObject target = Find(rest);
            if (target != null)
            {
                if (!EventSystem.Click(target))
                {
                    Console.WriteLine("nothing to click at " + rest);
                }
                // Half a second of frames runs after a click or set, even a failed one, before the
                // next command.
                Run(0.5f);
            }
        }
        else if (command == "set" && last > 0)
        {
            string path = rest.Substring(0, last).TrimEnd();
            string value = rest.Substring(last + 1);
            GameObject target = Find(path);
            if (target != null)
            {
                if (!EventSystem.SetValue(target, value))
                {
                    Console.WriteLine("cannot set " + path + " to " + value);
                }
                Run(0.5f);
            }
        }
        else if (command == "wait" && float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            Run(seconds);
        }
        else if (command == "show")
        {
            Show(rest);
        }
        else if (command == "quit" && rest.Length == 0)
        {
            Application.Quit();
            Environment.Exit(0);
        }
        else
        {
            Console.WriteLine(Usage);
        }
    }

    private static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        // "<path>#<n>": the n-th (from 0) active object of that name under the parent (e.g. the known-spell slots).
        int hash = path.LastIndexOf('#'), slash = path.LastIndexOf('/');
        // The fallback needs the "#" inside the last path segment and a parent part before the
        // last slash; an n that is not an integer leaves go null.
        if (go == null && hash > slash && slash > 0 && int.TryParse(path.Substring(hash + 1), out int n) && GameObject.Find(path.Substring(0, slash)) is GameObject parent)
        {
            // Example: "Canvas/Spells/Slot#2" looks in "Canvas/Spells" for children named "Slot"
            // that are themselves active and takes the third; an n past their count yields null.
            go = parent.transform.Cast<Transform>().Where(t => t.name == path.Substring(slash + 1, hash - slash - 1) && t.gameObject.activeSelf).ElementAtOrDefault(n)?.gameObject;
        }
        if (go == null)
        {
            Console.WriteLine("no active object at " + path);
        }
        return go;
    }

    // Runs frames for that much game time, leaving as soon as the game asked to quit.
    private static void Run(float seconds)
    {
        // Frames advance by Engine.Step until the time is covered; the loop stops once t is within
        // 1e-4 of the target, so rounding in t does not add a frame, and a time of zero or less
        // runs none.
        for (float t = 0f; t < seconds - 1e-4f; t += Engine.Step)
        {
            Engine.RunFrame();
            if (Engine.QuitRequested)
            {
                Environment.Exit(0);
            }
        }
    }

    private static void Show(string path)
    {
        IEnumerable<GameObject> objects = Engine.SceneObjects();
        if (path.Length > 0)
        {
            GameObject root = Find(path);
            if (root == null)
            {
                return;
            }
            // Transform.IsChildOf is also true for root itself, so the named object is listed
            // along with its descendants.
            objects = objects.Where(go => go.transform.IsChildOf(root.transform));
        }
        // Only objects active in the hierarchy are listed, and the list is fixed before any line
        // is written.
        foreach (GameObject go in objects.Where(go => go.activeInHierarchy).ToList())
        {
            // Each enabled Behaviour is checked on its own, so an object with both a button and a
            // text prints two lines; other components print nothing.
            foreach (Behaviour b in go.GetComponents<Behaviour>().Where(b => b.enabled))
            {
                string text = b is Text t ? t.text : b is TMP_Text tmp ? tmp.text : null;
                if (text != null)
                {
                    Console.WriteLine(PathOf(go) + ": \"" + text.Replace("\n", "\\n") + "\"");
                }
                else if (b is Button button)
                {
                    Console.WriteLine(PathOf(go) + (button.interactable ? " [button]" : " [button, not interactable]"));
                }
                else if (b is Dropdown || b is TMP_Dropdown)
                {
                    IEnumerable<DropdownOption> options = b is Dropdown d ? d.options : ((TMP_Dropdown)b).options;
                    Console.WriteLine(PathOf(go) + " [dropdown: " + string.Join(" | ", options.Select(o => o.text)) + "]");
                }
            }
        }
    }

    /// <summary>
    /// Builds the slash-separated path from the scene root down, the form Find is given.
    /// </summary>
    private static string PathOf(GameObject go)
    {
        Transform parent = go.transform.parent;
        return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
    }
}
