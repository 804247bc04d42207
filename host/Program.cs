// The engine's part of a start: creates the game's boot object, runs frames, and reads commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Length of each simulated frame, so 30 steps make one second of game time.
    /// </summary>
    const float Frame = 1f / 30f;

    static void Main()
    {
        new GameObject("UIStart").AddComponent<UIStart>();
        // Steps one frame before the first command is read.
        PlayerLoop.Step(Frame);
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            // Splits on single spaces and drops empty entries, so an object or panel name
            // containing a space cannot be passed.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped without an echo.
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // A failing command prints its error and the loop goes on; an exception from a method
            // called through reflection arrives wrapped, so its inner message is printed.
            try { Run(w); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
        PlayerPrefs.Save();
    }

    static void Run(string[] w)
    {
        // A command missing its argument, such as frames alone, throws an index error that Main
        // prints like any other.
        switch (w[0])
        {
            case "frames": for (int i = int.Parse(w[1]); i > 0; i--) PlayerLoop.Step(Frame); break;
            // Seconds are parsed with the invariant culture, so 0.5 reads the same under any
            // locale.
            case "wait": PlayerLoop.Run(float.Parse(w[1], CultureInfo.InvariantCulture), Frame); break;
            case "click": Click(w[1], w[2], w.Skip(3).ToArray()); break;
            case "tap":
                // GameObject.Find only finds active objects, so a hidden target also gives this
                // error.
                GameObject go = GameObject.Find(w[1]);
                if (go == null) throw new Exception("no active object " + w[1]);
                PlayerLoop.Click(go);
                PlayerLoop.Step(Frame);
                break;
            case "back": PlayerLoop.PressKey(KeyCode.Escape); PlayerLoop.Step(Frame); break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            default: throw new Exception("unknown command " + w[0]);
        }
    }

    static void Click(string panel, string method, string[] args)
    {
        Transform t = UIStart.instance.transform.Find(panel);
        // A panel that exists but is inactive anywhere up its hierarchy counts as not open.
        if (t == null || !t.gameObject.activeInHierarchy) throw new Exception("panel not open: " + panel);
        foreach (MonoBehaviour b in t.GetComponentsInChildren<MonoBehaviour>())
        {
            // Matches by name and parameter count only, among public methods including inherited
            // ones; only the first component in the panel's active subtree that has a match is
            // invoked.
            MethodInfo m = b.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            // Enum arguments are parsed by member name and others converted with the invariant
            // culture, so click PanelSelectAoteman OnClickSwitch -1 passes the int -1.
            object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum
                ? Enum.Parse(p.ParameterType, args[i])
                : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            m.Invoke(b, values);
            PlayerLoop.Step(Frame);
            return;
        }
        throw new Exception("no method " + method + " on " + panel);
    }

    static void Show()
    {
        foreach (Transform panel in UIStart.instance.transform)
        {
            // Lists only direct children that are active themselves, skipping the UI camera's
            // object.
            if (!panel.gameObject.activeSelf || panel == UIStart.instance.UICamera.transform) continue;
            Console.WriteLine("[" + panel.name + "]");
            foreach (Text text in panel.GetComponentsInChildren<Text>(false))
                if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text);
            Button[] buttons = panel.GetComponentsInChildren<Button>(false);
            if (buttons.Length > 0) Console.WriteLine("  buttons: " + string.Join(" ", buttons.Select(b => b.name)));
        }
    }
}
