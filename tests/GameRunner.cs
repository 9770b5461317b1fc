using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the example does, on a fresh device: an empty persistent data folder and the example's scenes.
public sealed class GameRunner : IDisposable
{
    /// <summary>
    /// A new folder per runner, so no save or settings carry over between tests.
    /// </summary>
    public readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameRunner()
    {
        // The persistent data folder is taken from this variable, so it is set before any scene
        // runs.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Device.fast = true;
        FreshProcess();
        Scenes.Register();
    }

    public Main Main => UnityEngine.Object.FindObjectOfType<Main>();

    // Loads scene 0 (Title) or, skipping it, scene 1 (Loading), and runs frames until Main's startup is complete.
    public Main Start(bool title = false)
    {
        SceneManager.LoadScene(title ? 0 : 1);
        return WaitForStartup();
    }

    // Runs frames until Main has finished starting up and its loading overlay is gone.
    public Main WaitForStartup(float seconds = 60f)
    {
        // Time counts simulated frames, not wall-clock time: 60 s is 60 / FRAME_TIME frames.
        for (float time = 0; time < seconds; time += Device.FRAME_TIME)
        {
            Device.Frame();
            Main main = Main;
            // Startup is complete only once the job panels exist and the loading overlay is
            // hidden.
            if (main != null && main.jobPanelDict != null && !main.loadingOverlay.activeSelf) return main;
        }
        throw new TimeoutException("Main did not finish its startup in " + seconds + " s");
    }

    public void Wait(float seconds) => Device.Wait(seconds);

    // A line typed on the device: a console command, or tap/screen/wait as the example takes them.
    public void Type(string line) => Device.Handle(line);

    public void Tap(string path, string method, string argument = "") => Device.Handle("tap " + path + " " + method + " " + argument);

    // The app closes (OnApplicationQuit saves).
    public void Quit() => Host.Quit();

    // Closes the app and starts it again in a new process on the same device.
    public Main Restart(bool title = false)
    {
        // Quit saves first; then the statics are put back, as a new process would see them.
        Quit();
        FreshProcess();
        return Start(title);
    }

    public void Dispose()
    {
        // The host is reset before the folder is deleted, and the variable is cleared so a later
        // runner sets its own.
        Host.Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    // A new process: no objects, Time at zero, and the game's static fields as they were first seen.
    private static void FreshProcess()
    {
        Host.Reset();
        // Only the reference is restored. An object the game changed in place keeps its changes.
        foreach ((FieldInfo field, object value) in startValues) field.SetValue(null, value);
    }

    /// <summary>
    /// Captured once, the first time it is needed. Every later runner restores these same values.
    /// </summary>
    private static readonly List<(FieldInfo, object)> startValues = StartValues();

    private static List<(FieldInfo, object)> StartValues()
    {
        var values = new List<(FieldInfo, object)>();
        foreach (Type type in typeof(Main).Assembly.GetTypes())
        {
            // Static fields of an open generic type cannot be read without type arguments.
            if (type.IsGenericTypeDefinition) continue;
            // DeclaredOnly keeps inherited statics from being recorded twice. Const and readonly
            // fields are skipped, so restoring writes only ordinary static fields.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral && !field.IsInitOnly) values.Add((field, field.GetValue(null)));
        }
        return values;
    }
}
