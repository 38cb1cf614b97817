using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class GameTests
{
    [Fact]
    public void Smoke()
    {
        Assert.Contains("scene: MainMenu", Play("wait .1"));
    }

    // Runs the built example with the commands typed on its standard input; returns all it printed.
    static string Play(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var game = Process.Start(start);
        game.StandardInput.Write(string.Join("\n", commands) + "\n");
        game.StandardInput.Close();
        var output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }
}
