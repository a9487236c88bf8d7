// The host's part for the AR app: builds its scene, runs the stand-in engine's frames in real time and
// passes on the user's actions read from standard input, one a line, until the input ends:
//   type <object> <text> | click <object> <method> [argument] | see <target> | lose <target>
//   offline | online | wait <seconds> | show <object>
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
    /// <summary>
    /// Returns 1 with a usage message when neither the argument nor APP_BACKEND gives an address,
    /// otherwise 0 once standard input ends.
    /// </summary>
    public static int Main(string[] args) {
        string backend = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("APP_BACKEND");
        if (string.IsNullOrEmpty(backend)) {
            Console.Error.WriteLine("usage: Example <backend base address, e.g. http://127.0.0.1:8080/> (or APP_BACKEND)");
            return 1;
        }
        // Adds a trailing slash when it is missing, so AppScene's path concatenations stay valid.
        AppScene.Build(backend.EndsWith("/") ? backend : backend + "/");

        BlockingCollection<string> input = new BlockingCollection<string>();
        // Console.ReadLine blocks, so a background thread reads the input and CompleteAdding marks
        // its end; being a background thread, it does not keep the process alive.
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) input.Add(line); input.CompleteAdding(); }) { IsBackground = true }.Start();
        // Each pass runs about one frame interval of frames and then every line queued in the
        // meantime, so actions happen between frames on this thread; IsCompleted becomes true only
        // once input has ended and the queue is empty.
        while (!input.IsCompleted) {
            Engine.RunFor(Engine.FrameInterval);
            while (input.TryTake(out string line)) Run(line.Trim());
        }
        return 0;
    }

    static void Run(string line) {
        // Splits into at most three words, and the third keeps its spaces: "type Login a b" sets
        // the text "a b".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        Console.WriteLine("> " + line);
        GameObject go = words.Length > 1 ? AppScene.Find(words[1]) : null;
        if (go == null && (words[0] == "type" || words[0] == "click")) { Console.WriteLine(words[1] + ": not found"); return; }
        switch (words[0]) {
            case "type": go.GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty; break;
            // The third word splits once more into a method and an optional argument: "Login x y"
            // calls Login("x y").
            case "click": Click(go, words[2].Split(' ', 2)); break;
            case "see": case "lose": Target(words[1], words[0] == "see"); break;
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            // Parsed with the invariant culture, so "0.5" means half a second under any locale.
            case "wait": Engine.RunFor(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "show": Show(go, words[1]); break;
            default: Console.WriteLine("unknown action: " + words[0]); break;
        }
    }

    /// <summary>What a Button's onClick does: the public method of that name on a component of the object.</summary>
    static void Click(GameObject go, string[] call) {
        // Any argument is passed as a string; the first component, in component order, that has a
        // public method with that name and parameter count receives the call.
        object[] arguments = call.Length > 1 ? new object[] { call[1] } : new object[0];
        foreach (MonoBehaviour component in go.GetComponents<MonoBehaviour>()) {
            MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == call[0] && m.GetParameters().Length == arguments.Length);
            if (method != null) { method.Invoke(component, arguments); return; }
        }
        Console.WriteLine("no method " + call[0] + " on " + go.name);
    }

    static void Target(string name, bool tracked) {
        Vuforia.TrackableBehaviour target = UnityEngine.Object.FindObjectsOfType<Vuforia.TrackableBehaviour>().FirstOrDefault(t => t.TrackableName == name || t.name == name);
        if (target == null) Console.WriteLine(name + ": not found"); else target.SetTracked(tracked);
    }

    static void Show(GameObject go, string name) {
        if (go == null) { Console.WriteLine(name + ": not found"); return; }
        string state = go.activeSelf ? "active" : "inactive";
        Achievment.Badge badge = go.GetComponent<Achievment.Badge>();
        // A badge counts as unlocked when its unlockedImage is active; a Text's content is shown
        // in preference to an InputField's.
        if (badge != null) state += badge.unlockedImage.activeSelf ? ", unlocked" : ", locked";
        Text text = go.GetComponent<Text>();
        InputField field = go.GetComponent<InputField>();
        if (text != null || field != null) state += ", \"" + (text != null ? text.text : field.text) + "\"";
        Console.WriteLine(name + ": " + state);
    }
}
