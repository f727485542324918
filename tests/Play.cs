using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as a user does: the host with a save file, settings and commands on standard
/// input, or in this process for what the screen does not print.
/// </summary>
static class Play
{
    public static string Save(string text)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, text);
        return path;
    }

    public static string Run(string save, string scene, string commands, params string[] settings)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "play.dll " + scene)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["GAME_SAVE"] = save;
        foreach (string setting in settings)
            start.Environment[setting.Split('=')[0]] = setting.Split('=')[1];
        using Process game = Process.Start(start);
        game.StandardInput.Write(commands.Replace(";", "\n"));
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        Assert.Equal(0, game.ExitCode);
        return output;
    }

    // The screen printed after the last command.
    public static string Last(string output) { return output.Substring(output.LastIndexOf("> ")); }

    static StringWriter output;

    /// <summary>
    /// Starts the scene in this process, on a save of this text, and runs the commands.
    /// </summary>
    public static string Here(string save, string scene, string commands)
    {
        Console.SetOut(output = new StringWriter());
        PlayerPrefs.path = Save(save);
        PlayerPrefs.Reload();
        SAVEDATA.data = GameSaveLoad.Load();
        Program.Start(scene);
        return Do(commands);
    }

    // Runs more commands in the scene started here; what they printed.
    public static string Do(string commands)
    {
        foreach (string line in commands.Split(';'))
            Program.Command(line);
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }
}
