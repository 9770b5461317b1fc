// The start: plays the engine's part (scenes, 30 frames per second) and the device's (touch screen, display,
// sending the app to the background, closing it); each line typed on standard input is handled between frames.
//   dotnet run --project example -- [--fast]
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Stopwatch = System.Diagnostics.Stopwatch;

Device.fast = args.Contains("--fast");
var lines = new BlockingCollection<string>();
// Input is read on its own thread so frames keep running while nothing is typed. Being a
// background thread, it does not keep the process alive.
new Thread(() =>
{
    string typed;
    while ((typed = Console.ReadLine()) != null) lines.Add(typed);
    // At the end of input the loop treats the next empty take as "quit".
    lines.CompleteAdding();
}) { IsBackground = true }.Start();

Scenes.Register();
SceneManager.LoadScene(0);
while (true)
{
    if (!Device.paused) Device.Frame();
    string line;
    // In fast mode or while paused, this blocks until a line comes, so no frames run between
    // lines. Otherwise it takes only a line already waiting.
    bool taken = Device.fast || Device.paused ? lines.TryTake(out line, Timeout.Infinite) : lines.TryTake(out line);
    // No line is ready yet, so run the next frame.
    if (!taken && !lines.IsCompleted) continue;
    if (!Device.Handle(taken ? line : "quit")) break;
}

public static class Device
{
    public const float FRAME_TIME = 1f / 30;

    // Frames run without sleeping (scripted runs).
    public static bool fast;

    // The app is in the background: no frames run, and waited time is time away.
    public static bool paused;
    private static float away;

    private static readonly Stopwatch clock = Stopwatch.StartNew();

    public static void Frame()
    {
        Host.Frame(FRAME_TIME);
        if (fast) return;
        // This sleeps out the rest of the 33 ms frame; a slow frame is not made up.
        int rest = (int)(FRAME_TIME * 1000 - clock.ElapsedMilliseconds);
        if (rest > 0) Thread.Sleep(rest);
        clock.Restart();
    }

    public static void Wait(float seconds)
    {
        // Example: wait 1 runs round(1 / (1/30)) = 30 frames, and 0.02 s still runs 1. While
        // paused, the time is added to the time away instead.
        if (paused) away += seconds;
        else for (int i = (int)Math.Round(seconds / FRAME_TIME); i > 0; i--) Frame();
    }

    // One typed line; false once the app is closed.
    public static bool Handle(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "":
                return true;
            case "quit":
                Host.Quit();
                return false;
            case "screen":
                Screen();
                return true;
            case "wait":
                if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Wait(seconds);
                else Console.WriteLine("Usage: wait <seconds>");
                return true;
            case "tap":
                Tap(rest);
                return true;
            case "pause":
            case "resume":
                Pause(words[0] == "pause");
                return true;
            case "help":
                Console.WriteLine("tap <object path> <Component>.<Method> [argument] - touch a button");
                Console.WriteLine("screen - show what the display shows; wait <seconds> - let time pass; quit - close the app");
                Console.WriteLine("pause / resume - send the app to the background and bring it back");
                // Help is not returned here, so the line also goes on to the command handlers,
                // like any unknown word.
                break;
        }
        CommandHandlers.Execute(line);
        return true;
    }

    // The app goes to the background or comes back; the clock moves on by the time waited while away.
    private static void Pause(bool pause)
    {
        // A repeated pause or resume is ignored, so the time away is not lost.
        if (pause == paused) return;
        Main main = UnityEngine.Object.FindObjectOfType<Main>();
        // This runs before Host.Pause, so the resume handler sees the waited time as time away.
        if (!pause && main != null) main.pausedDateTime = main.pausedDateTime.AddSeconds(-away);
        paused = pause;
        away = 0f;
        Host.Pause(pause);
    }

    // Calls the method that the touched object's button or trigger calls: its component is on the object or a parent.
    private static void Tap(string text)
    {
        string[] words = text.Split(' ');
        // The first Component.Method word ends the path, so paths may hold spaces. at < 1 covers
        // both no match and an empty path.
        int at = Array.FindIndex(words, w => Regex.IsMatch(w, @"^[A-Za-z_]\w*\.[A-Za-z_]\w*$"));
        if (at < 1)
        {
            Console.WriteLine("Usage: tap <object path> <Component>.<Method> [argument]");
            return;
        }
        string path = string.Join(" ", words.Take(at));
        string[] names = words[at].Split('.');
        string argument = string.Join(" ", words.Skip(at + 1));
        GameObject target = Host.Find(path);
        Main main = UnityEngine.Object.FindObjectOfType<Main>();
        // Nothing can be touched under the loading overlay.
        if (target == null || !target.activeInHierarchy || (main != null && main.loadingOverlay.activeInHierarchy))
        {
            Console.WriteLine("Nothing on screen at " + path);
            return;
        }
        MonoBehaviour component = null;
        // Walks up from the touched object. Only components on each object itself count, matched
        // by type name.
        for (Transform touched = target.transform; touched != null && component == null; touched = touched.parent)
            component = touched.gameObject.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(c => c.gameObject == touched.gameObject && c.GetType().Name == names[0]);
        // The first public method with that name and at most one parameter is used.
        MethodInfo method = component?.GetType().GetMethods().FirstOrDefault(m => m.Name == names[1] && m.GetParameters().Length <= 1);
        if (method == null)
        {
            Console.WriteLine("No " + words[at] + " on " + path);
            return;
        }
        try
        {
            ParameterInfo[] parameters = method.GetParameters();
            method.Invoke(component, parameters.Length == 0 ? null : new[] { Argument(argument, parameters[0].ParameterType) });
        }
        catch (TargetInvocationException e)
        {
            // Errors thrown by the called method are logged and do not stop the loop.
            Debug.LogException(e.InnerException ?? e);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException || e is InvalidCastException)
        {
            Console.WriteLine("Bad argument '" + argument + "' for " + words[at] + ": " + e.Message);
        }
    }

    // A button's argument as set in the scene: a number, a name, or an object's Animator by path.
    private static object Argument(string text, Type type)
    {
        if (type == typeof(Animator)) return Host.Find(text)?.GetComponent<Animator>();
        // Takes a member name or a number.
        if (type.IsEnum) return Enum.Parse(type, text);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    // The display: every active Text that the device shows, under the part of the screen that holds it – the current
    // page by its name, each other shown part (overlay, popup, menu) by its path. The loading overlay, while it shows,
    // covers all else.
    private static void Screen()
    {
        Main main = UnityEngine.Object.FindObjectOfType<Main>();
        NavMenuView navMenu = main != null ? main.navMenu : null;
        bool loading = main != null && main.loadingOverlay.activeInHierarchy;
        foreach (Transform root in Host.FindAll<Transform>().Where(t => t.parent == null))
            foreach (Transform part in root)
            {
                // While loading, only the overlay is listed, even when it has no text.
                if (!part.gameObject.activeInHierarchy || (loading && part.gameObject != main.loadingOverlay)) continue;
                var texts = part.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)).ToList();
                if (texts.Count == 0 && !loading) continue;
                bool page = navMenu != null && navMenu.pages != null && navMenu.pages[navMenu.currentPage].gameObject == part.gameObject;
                Console.WriteLine("[" + (page ? navMenu.currentPage + " page" : root.name + "/" + part.name) + "]");
                foreach (Text text in texts) Console.WriteLine(text.text);
            }
    }
}
