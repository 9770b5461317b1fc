// The start: plays the engine's part (scenes, 30 frames per second) and the device's (touch screen, display,
// closing the app); each line typed on standard input is handled between frames.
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
new Thread(() =>
{
    string typed;
    while ((typed = Console.ReadLine()) != null) lines.Add(typed);
    lines.CompleteAdding();
}) { IsBackground = true }.Start();

Scenes.Register();
SceneManager.LoadScene(0);
while (true)
{
    Device.Frame();
    string line;
    bool taken = Device.fast ? lines.TryTake(out line, Timeout.Infinite) : lines.TryTake(out line);
    if (!taken && !lines.IsCompleted) continue;
    if (!Device.Handle(taken ? line : "quit")) break;
}

public static class Device
{
    public const float FRAME_TIME = 1f / 30;

    // Frames run without sleeping (scripted runs).
    public static bool fast;

    private static readonly Stopwatch clock = Stopwatch.StartNew();

    public static void Frame()
    {
        Host.Frame(FRAME_TIME);
        if (fast) return;
        int rest = (int)(FRAME_TIME * 1000 - clock.ElapsedMilliseconds);
        if (rest > 0) Thread.Sleep(rest);
        clock.Restart();
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FRAME_TIME); i > 0; i--) Frame();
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
            case "help":
                Console.WriteLine("tap <object path> <Component>.<Method> [argument] - touch a button");
                Console.WriteLine("screen - show the current page; wait <seconds> - let time pass; quit - close the app");
                break;
        }
        CommandHandlers.Execute(line);
        return true;
    }

    // Calls the method that the object's button or trigger calls, as a touch does.
    private static void Tap(string text)
    {
        string[] words = text.Split(' ');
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
        if (target == null || !target.activeInHierarchy)
        {
            Console.WriteLine("Nothing on screen at " + path);
            return;
        }
        MonoBehaviour component = target.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(c => c.gameObject == target && c.GetType().Name == names[0]);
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
            Debug.LogException(e.InnerException ?? e);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
        {
            Console.WriteLine("Bad argument '" + argument + "' for " + words[at] + ": " + e.Message);
        }
    }

    // A button's argument as set in the scene: a number, a name, or an object's Animator by path.
    private static object Argument(string text, Type type)
    {
        if (type == typeof(Animator)) return Host.Find(text)?.GetComponent<Animator>();
        if (type.IsEnum) return Enum.Parse(type, text);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    // The display: the active Texts of the current page (or of the whole scene before Main shows one).
    private static void Screen()
    {
        Main main = UnityEngine.Object.FindObjectOfType<Main>();
        NavMenuView navMenu = main != null ? main.navMenu : null;
        Text[] texts = navMenu != null && navMenu.pages != null
            ? navMenu.pages[navMenu.currentPage].gameObject.GetComponentsInChildren<Text>()
            : Host.FindAll<Text>();
        Console.WriteLine("[" + (navMenu != null && navMenu.pages != null ? navMenu.currentPage.ToString() : SceneManager.GetActiveScene().name) + "]");
        foreach (Text text in texts)
            if (!string.IsNullOrEmpty(text.text)) Console.WriteLine(text.text);
    }
}
