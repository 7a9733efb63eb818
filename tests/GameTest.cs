using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the start does, with the host's scene and commands, its own saved data and a
/// fixed Random seed.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly string prefsFile = Path.GetTempFileName();
    CommandRunner runner;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("BALLGAME_PREFS", prefsFile);
        Console.SetOut(output);
        AppStore.Clear();
        AdNetwork.ready = true;
    }

    // A new start of the program, with these saved lines (key=value) in its PlayerPrefs file.
    protected void Launch(string saved = "")
    {
        if (saved != "") File.WriteAllText(prefsFile, saved.Replace(' ', '\n'));
        PlayerLoop.Reset();
        // What a program start does to the saved data and UserPrefs.
        PlayerPrefs.Reload();
        UserPrefs.Load();
        UserPrefs.isGameStart = true;
        UnityEngine.Random.InitState(7);
        runner = new CommandRunner();
        runner.Start();
    }

    protected void LaunchToMenu(string saved = "")
    {
        Launch(saved);
        Play("wait 5");
    }

    protected void StartRun(string saved = "isTutorialShown=1")
    {
        LaunchToMenu(saved);
        Play("tap Play", "wait 1.1");
        // Only the launches that a test makes come down.
        ProgressionManager.instance.hurdleSpawner.StopAllCoroutines();
    }

    // Runs the commands; returns what they printed.
    protected string Play(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands) runner.Run(command);
        return output.ToString();
    }

    protected string Screen() => Play("show");

    // Runs the start as a program of its own on the same saved data; returns what it printed.
    protected string RunProgram(string input)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        start.Environment["BALLGAME_PREFS"] = prefsFile;
        using Process program = Process.Start(start);
        program.StandardInput.Write(input);
        program.StandardInput.Close();
        string printed = program.StandardOutput.ReadToEnd();
        program.WaitForExit();
        return printed;
    }

    // Waits in steps of 0.1 s, at most 10 s, until the text is printed; returns all that was.
    protected string WaitFor(string text)
    {
        string all = "";
        for (int i = 0; i < 100 && !all.Contains(text); i++) all += Play("wait 0.1");
        Assert.Contains(text, all);
        return all;
    }

    protected static string Saved(string key) =>
        File.ReadAllLines(Environment.GetEnvironmentVariable("BALLGAME_PREFS")).FirstOrDefault(l => l.StartsWith(key + "="));

    public void Dispose()
    {
        Console.SetOut(console);
        PlayerLoop.Reset();
        File.Delete(prefsFile);
    }
}
