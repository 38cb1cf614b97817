/*
 * Plays a built game example as a separate process and checks what it prints. Each test builds a
 * script of input commands (axis moves, button and key presses, waits), Play sends it to standard
 * input and returns all the output, and the assertions pick that text apart. Screens splits the
 * output into one chunk per wait. Lines keeps the lines for one named object, written as "Name (x,
 * y): ...". The tests depend on timings in seconds and on object positions, so changing the
 * script's waits shifts which screen each assertion reads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Each test plays the built example as a user would: typed commands in, the printed screens read back.
public class GameTests
{
    const string A = "press joystick 1 button 0\n";
    // From the menu into Level 1 until just after GO!; the battle starts at 2.03 s.
    const string Level1 = A + "wait 2.2\n";
    /// <summary>
    /// Moving the stick right for 0.1 s changes the menu choice from Level 1 to Level 2, then A
    /// confirms it; no wait follows, so callers append their own.
    /// </summary>
    const string Level2 = "axis SLH1 1\nwait .1\naxis SLH1 0\n" + A;
    /// <summary>
    /// Player 1 goes up and left from its start for 0.6 s, then space tapes the hole; space acts
    /// for player 1 and return for player 2, as the Ammo1 and Ammo2 checks show.
    /// </summary>
    static readonly string TapeSmallHole = Move(1, -1, 1) + "press space\nwait .5\n";

    /// <summary>
    /// Holds both axes, then sets them back to 0 so the player stops; Move(1, -1, 1) prints "axis
    /// SLH1 -1", "axis SLV1 1", "wait .6", then both axes at 0, and the wait yields one screen.
    /// </summary>
    static string Move(int player, int h, int v, string seconds = ".6") =>
        $"axis SLH{player} {h}\naxis SLV{player} {v}\nwait {seconds}\naxis SLH{player} 0\naxis SLV{player} 0\n";

    [Fact]
    public void MenuCyclesLevelNamesBothWaysPlaysTheChosenLevelAndQuits()
    {
        // Right, release, right, release, left, release: the names read Level 2, Level 2, Level 1,
        // Level 1, Level 2, so two rights wrap around and one left wraps back.
        var output = Play("axis SLH1 1\nwait .1\naxis SLH1 0\nwait .1\naxis SLH1 1\nwait .1\naxis SLH1 0\nwait .1\n"
            + "axis SLH1 -1\nwait .1\naxis SLH1 0\n" + A + "wait .1");
        // Split('"')[1] takes the quoted text out of each LevelText line.
        Assert.Equal("Level 2,Level 2,Level 1,Level 1,Level 2", string.Join(",", Lines(output, "LevelText").Select(l => l.Split('"')[1])));
        Assert.Contains("scene: Level2", output);
        // Choosing down from the menu ends the run with a final "quit" line.
        Assert.EndsWith("quit\n", Play("axis SLV1 1\nwait .1\n" + A + "wait .1"));
    }

    [Fact]
    public void CreditsOpenFromTheMenuAndReturnToIt()
    {
        // Screen 0 is the menu after moving up, the first A opens Credits in screen 1, and the
        // second A returns to the menu in screen 2.
        var output = Play("axis SLV1 -1\nwait .1\n" + A + "wait .1\n" + A + "wait .1");
        Assert.StartsWith("scene: Credits\n", Screens(output)[1]);
        Assert.StartsWith("scene: MainMenu\n", Screens(output)[2]);
    }

    [Fact]
    public void BattleStartsAfterReadyAndGoThenTheTremblingBarrelLeaks()
    {
        // The waits give screens at 0.6, 1.6, 2.6 and 5.1 s into Level 2, and the last three show
        // READY, GO! and the battle.
        var output = Play(Level2 + "wait .5\nwait 1\nwait 1\nwait 2.5");
        var screens = Screens(output);
        Assert.Contains("text \"READY\"", screens[1]);
        Assert.Contains("text \"GO!\"", screens[2]);
        Assert.DoesNotContain("ReadyText", screens[3]);
        Assert.Equal(2, Regex.Matches(screens[3], "sound: Damage").Count);
        Assert.Contains("ShoutBubble2", screens[3]);
        // Only the first tremble speed is checked, and it must fall between 4 and 5.
        var speeds = Regex.Matches(output, @"Barrel .*Tremble, speed ([\d.]+)").Select(m => double.Parse(m.Groups[1].Value)).ToList();
        Assert.InRange(speeds[0], 4, 5);
        Assert.Contains("LeftHole (-3.00, 2.00): hidden", screens[3]);
        Assert.Contains("log: Open Holes: 2", screens[4]);
        Assert.Contains("LeftHole (-3.00, 2.00): sprite", screens[4]);
        // In Level 1 the small hole is already open at 2.2 s, while Level 2's left hole opens
        // later.
        var leakAtOnce = Screens(Play(Level1))[0];
        Assert.Contains("SmallHole (-3.00, 2.00): sprite", leakAtOnce);
    }

    [Fact]
    public void PlayerWalksToASmallHoleAndTapesIt()
    {
        // Holding the axis at .1 for 0.3 s leaves Player1 at its start of (-1, 0).
        var output = Play(Level1 + "axis SLH1 .1\nwait .3\naxis SLH1 0\n" + TapeSmallHole);
        Assert.Contains("Player1 (-1.00, 0.00)", Screens(output)[1]);
        var screen = Screens(output).Last();
        // Taping costs one of the five ammo and drops the open holes from 2 to 1.
        Assert.Contains("log: Open Holes: 1\nsound: TapeSlap\n", screen);
        Assert.Contains("SmallHole (-3.00, 2.00): hidden", screen);
        Assert.Contains("text \"iiii\"", Lines(screen, "Ammo1")[0]);
    }

    [Fact]
    public void BigHoleNeedsBothPlayersWithinTheWindow()
    {
        // Both players stand under the big hole at (0, 2), and the second press comes within 0.1 s
        // of the first, so the hole is taped and each player pays one ammo.
        var output = Play(Level1 + Move(1, 0, 1) + Move(2, 0, 1) + "press space\nwait .1\npress return\nwait .5");
        Assert.Contains("BigHole (0.00, 2.00): hidden, Taped", output);
        Assert.Contains("Shake", Lines(output, "Main Camera").Last());
        Assert.Contains("\"iiii\"", Lines(output, "Ammo1").Last());
        Assert.Contains("\"iiii\"", Lines(output, "Ammo2").Last());

        // Screens: 0 level, 1 and 2 moves, 3 after 0.4 s (Semitaped), 4 after 1 s (the tape is
        // gone), 5 shows the hole open again.
        var alone = Play(Level1 + Move(1, 0, 1) + Move(2, 0, 1) + "press space\nwait .4\nwait 1\npress return\nwait .5");
        var screens = Screens(alone);
        Assert.Contains("Semitaped", Lines(screens[3], "BigHoleTape")[0]);
        Assert.Empty(Lines(screens[4], "BigHoleTape"));
        Assert.Contains("BigHole (0.00, 2.00): sprite", screens[5]);
        Assert.DoesNotContain("Shake", alone);
    }

    [Fact]
    public void AmmoRunsOutStopsSlapsAndRefillsAtTheStorage()
    {
        var slap = "press return\nwait .4\n";
        // One Ammo2 line per screen: four full screens (the level and three moves), then one per
        // slap. The fifth slap empties the ammo, the sixth finds none, and the 0.8 s move to the
        // storage refills it to five.
        var output = Play(Level1 + Move(2, 1, -1) + Move(2, -1, 1) + Move(2, 0, 1) + string.Concat(Enumerable.Repeat(slap, 6))
            + Move(2, 1, -1, ".8"));
        var ammo = string.Join(",", Lines(output, "Ammo2").Select(l => l.Split('"')[1]));
        Assert.Equal("iiiii,iiiii,iiiii,iiiii,iiii,iii,ii,i,,,iiiii", ammo);
        var screens = Screens(output);
        Assert.Contains("OutOfAmmo", Lines(screens[8], "AmmoPopUp2")[0]);
        Assert.DoesNotContain("Slap", Lines(screens[9], "Player2")[0]);
        Assert.Equal(5, Regex.Matches(output, "warning: Ammos").Count);
        Assert.Single(Regex.Matches(output, "sound: Recharge"));
        Assert.Contains("AmmoTrigger", Lines(screens.Last(), "AmmoPopUp2")[0]);
    }

    [Fact]
    public void BananaBoyTearsTapeAndWalksBackUnlessSlapped()
    {
        // Screens: 0 level, 1 move, 2 tape, 3 a particle at (4, 3), 4 none, 5 the tape torn, 6
        // BananaBoy back near x 3.5.
        var output = Play(Level1 + TapeSmallHole + "wait 2\nwait 1\nwait 2.5\nwait 4");
        var screens = Screens(output);
        Assert.Contains("SpawnParticle (4.00, 3.00)", screens[3]);
        Assert.DoesNotContain("SpawnParticle", screens[4]);
        Assert.Contains("log: Open Holes: 2\nsound: TapeTear", screens[5]);
        Assert.Contains("SmallHole (-3.00, 2.00): sprite", screens[5]);
        Assert.StartsWith("BananaBoy (3.5", Lines(screens[6], "BananaBoy")[0]);

        // Slapping 4.5 s after taping stops the tear, and the slap costs a second ammo, leaving
        // "iii".
        var slapped = Play(Level1 + TapeSmallHole + "wait 4.5\npress space\nwait .5\nwait 2");
        Assert.Contains("sound: MobSlap", slapped);
        Assert.DoesNotContain("TapeTear", slapped);
        Assert.Contains("Taped", Lines(slapped, "BananaTape").Last());
        Assert.Contains("\"iii\"", Lines(slapped, "Ammo1").Last());

        // Slapped on its way back, it claims no hole: the second banana boy tears the retaped one.
        var slappedGoingBack = Play(Level1 + TapeSmallHole + "wait 5\npress space\nwait 3");
        Assert.Equal(2, Regex.Matches(slappedGoingBack, "sound: TapeTear").Count);
    }

    [Fact]
    public void WaterRisesUntilTheBattleIsLostThenTheLevelRestarts()
    {
        // Screen 1 comes at about 12 s with the water half full, and screen 2 shows the loss. The
        // stick input during the loss panel is then checked for no effect, and after 5 s the level
        // restarts.
        var output = Play(Level1 + "wait 9.85\nwait 10.5\naxis SLH1 1\nwait 1\nwait 5");
        var half = Screens(output)[1];
        Assert.Contains("Water (0.00, -5.00): fill 0.50", half);
        Assert.Contains("BaseMask (0.00, 0.00): cutoff 0.50", half);
        Assert.Contains("MidMask (0.00, 0.00): cutoff 0.25", half);
        Assert.Contains("DeepMask (0.00, 0.00): cutoff 0.10", half);
        var lost = Screens(output)[2];
        Assert.Contains("pause: Level1Theme", lost);
        Assert.Contains("LosePanel (0.00, 0.00): text \"FLOODED\"", lost);
        // Screen 3 starts with the same "== " line that screen 2 ends with, and Player1 has not
        // moved.
        Assert.Equal(lost.Split('\n').Last(l => l.StartsWith("== ")), Screens(output)[3].Split('\n')[0]);
        Assert.Contains("Player1 (-1.00, 0.00)", Screens(output)[3]);
        Assert.Contains("scene: Level1\nplay: Level1Theme", Screens(output)[4]);
    }

    [Fact]
    public void WinningLoadsTheNextLevelThenTheCredits()
    {
        // Screens: 0 to 4 tape Level 1's two holes, 5 shows victory, and 6 shows Level 2 loaded.
        // Screens 7 to 10 tape Level 2, and 11 shows Credits.
        var output = Play(Level1 + TapeSmallHole + Move(2, 0, 1) + Move(1, 1, 0, ".6")  + "press space\npress return\nwait .5\nwait 5.5\n"
            + "wait 4.5\n" + Move(1, -1, 1) + Move(2, 1, 1) + "press space\npress return\nwait .5\nwait 5.5");
        Assert.Contains("VictoryPanel (0.00, 0.00): text \"VICTORY\"", Screens(output)[5]);
        Assert.Single(Regex.Matches(output, "pause: Level1Theme"));
        Assert.Contains("scene: Level2", Screens(output)[6]);
        Assert.StartsWith("scene: Credits", Screens(output)[11]);
    }

    [Fact]
    public void SortingOrderFollowsThePlayerAndFishSwimEveryTwoSeconds()
    {
        var output = Play(A + "wait 2.5\nwait 1\nwait 1\n" + Move(1, 0, 1));
        // At 2.5, 3.5 and 4.5 s the Background line shows, then doesn't, then shows again.
        Assert.Equal(new[] { true, false, true }, Screens(output).Take(3).Select(s => s.Contains("Background")));
        Assert.Contains("Player1 (-1.00, 1.50): sprite -15", Screens(output).Last());
    }

    [Fact]
    public void EscapeQuitsFromALevel()
    {
        Assert.EndsWith("quit\n", Play(Level1 + "press escape\nwait .1\nwait 1"));
    }

    [Fact]
    public void OneAudioManagerPlaysSoundsAfterSceneLoadsAndEachLevelItsMusic()
    {
        // The game goes to Credits and back before Level 1, and Damage is still heard only twice,
        // so the sound isn't doubled after scenes load.
        var output = Play("axis SLV1 -1\nwait .1\naxis SLV1 0\n" + A + "wait .1\n" + A + "wait .1\n" + Level1 + TapeSmallHole);
        Assert.Contains("scene: Level1\nplay: Level1Theme", output);
        Assert.Equal(2, Regex.Matches(output, "sound: Damage").Count);
        Assert.Contains("sound: TapeSlap", output);
    }

    /// <summary>
    /// Matching "Name (" rather than just the name keeps longer names such as BigHoleTape out of a
    /// BigHole query.
    /// </summary>
    static string[] Lines(string output, string name) =>
        output.Split('\n').Where(l => l.StartsWith(name + " (")).ToArray();

    // What each wait printed: what happened, then the screen.
    static string[] Screens(string output) => output.TrimEnd().Split("\n\n");

    // Runs the built example with the commands typed on its standard input; returns all it printed.
    static string Play(string commands)
    {
        // Runs example.dll from the test's output folder through the dotnet host.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var game = Process.Start(start);
        // The extra newline ends the last command, and closing the input lets the game see the end
        // of the script.
        game.StandardInput.Write(commands + "\n");
        game.StandardInput.Close();
        // Reading all the output before WaitForExit keeps a full output pipe from blocking the
        // game.
        var output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }
}
