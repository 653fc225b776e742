/*
 * Each test starts the host as a separate process, writes every command to its input at once, and
 * checks the text it prints. Each printed line starts with the game time. Play runs the host from
 * the nearest folder that holds a scripts folder; PlayIn runs it from any folder, such as the bare
 * output folder. Visit builds the usual call-the-mechanic opening. FirstTime and MoneyChanges turn
 * the printed lines into times and money deltas for the asserts.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Plays the real CarMechanic script in the host of stubs/Host as a player would: typed commands in, what the
/// game shows out. Vehicle 2 is the player's car, ped 4 the mechanic.
/// </summary>
public class CarMechanicTests
{
    /// <summary>
    /// The test output folder. Host.exe is started from here, and the folder also serves as a
    /// working directory with no settings file.
    /// </summary>
    private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    private const string Breakdown = "Vehicle broke-down, please call mechanic or Take another Car";

    /// <summary>
    /// Walks up from Bin, one parent at a time, until a folder with a scripts subfolder is found,
    /// and uses that folder as the working directory.
    /// </summary>
    private static string Play(params string[] commands)
    {
        string root = Bin;
        while (!Directory.Exists(Path.Combine(root, "scripts")))
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        return PlayIn(root, commands);
    }

    private static string PlayIn(string folder, params string[] commands)
    {
        // Host.exe runs under mono. The working directory decides whether the script finds its
        // settings.
        var start = new ProcessStartInfo("mono", $"\"{Path.Combine(Bin, "Host.exe")}\"")
        {
            WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
        };
        // Makes Mono resolve file paths case-insensitively and accept backslashes.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (Process host = Process.Start(start))
        {
            // The commands go in as one newline-separated block. Closing input then gives the host
            // end of file, and ReadToEnd returns only once the host closes its output.
            host.StandardInput.WriteLine(string.Join("\n", commands));
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    /// <summary>
    /// Sets the money, spawns a car of that health and dials the mechanic at 0 s. It then waits 4 s
    /// before the extra commands run.
    /// </summary>
    private static string Visit(int health, int money, params string[] then) =>
        Play(new[] { $"money {money}", $"car {health}", "dial Car Mechanic", "wait 4000" }.Concat(then).ToArray());

    /// <summary>The game time in seconds of the first line that holds the text.</summary>
    private static double FirstTime(string output, string text) =>
        double.Parse(output.Split('\n').First(line => line.Contains(text)).Substring(1, 9), CultureInfo.InvariantCulture);

    /// <summary>
    /// Skips the first match, which is the money command's own set, and returns new minus old for
    /// each later change. For example, "Money: 1000 -&gt; 800" gives -200.
    /// </summary>
    private static int[] MoneyChanges(string output) =>
        Regex.Matches(output, @"Money: (-?\d+) -> (-?\d+)").Cast<Match>().Skip(1)
            .Select(match => int.Parse(match.Groups[2].Value) - int.Parse(match.Groups[1].Value)).ToArray();

    [Fact]
    public void LoadingGreetsAndReadsTheSettingsOrStaysInactiveWithoutThem()
    {
        string loaded = Play("car 500", "wait 1000");
        Assert.StartsWith("[    0.000 s] Notification: Car Mechanic 1.1 by  taltalix aka BELMEDOR \n", loaded);
        // This native is called by number, so the stub shows its hash in hex. 2 is the handle of
        // the player's car.
        Assert.Contains("[    1.000 s] Native 0x59BF8C3D52C92F66(2, True)", loaded);

        // Run from Bin, where there is no settings file. Nothing stamped at 1 s may follow, even
        // after 200 s.
        string missing = PlayIn(Bin, "car 500", "wait 200000");
        Assert.Matches(@"\] Notification: .*CarMechanic\.ini", missing);
        Assert.DoesNotContain("[    1.000 s]", missing);
    }

    [Fact]
    public void TheCarBreaksDownAfter90SecondsInIt()
    {
        string output = Play("car 500", "wait 91000");
        Assert.Equal(91, FirstTime(output, Breakdown));
        Assert.Contains("[   91.000 s] Native SET_VEHICLE_ENGINE_ON(2, False, True, True)", output);
    }

    [Theory]
    [InlineData("F", false)]
    [InlineData("G", true)]
    public void OnlyTheExitKeyPushesTheBreakdownPast12Minutes(string key, bool breaksDown)
    {
        // 737000 ms is 12 min 17 s. With F no breakdown line may appear in that time; with G the
        // car still breaks down.
        Assert.Equal(breaksDown, Play("car 500", "key " + key, "wait 737000").Contains(Breakdown));
    }

    [Fact]
    public void CallingTheMechanicNeedsACar()
    {
        // The phone is dialled at 1 s, and the reply shows at 5 s, after the 4 s wait.
        string onFoot = Play("car 500", "wait 1000", "walk", "dial Car Mechanic", "wait 4000");
        Assert.Contains("[    5.000 s] Subtitle for 2500 ms: No Car found to service, please remain seated in the car.", onFoot);
        Assert.DoesNotContain("DOORS_LOCKED", onFoot);

        string inCar = Visit(500, 1000);
        Assert.Contains("[    4.000 s] Native SET_VEHICLE_DOORS_LOCKED(2, 4)", inCar);
        // Handles come from one counter shared by all entities in creation order, so the mechanic
        // is ped 4.
        Assert.Contains("Blip on ped 4 (S_M_Y_AIRWORKER): name Mechanic", inCar);
        Assert.Matches(@"\[    9\.000 s\] Notification: Mechanic is [\d.]+ meters away", inCar);
    }

    [Theory]
    [InlineData(400)]
    [InlineData(1000)]
    public void TheMechanicRepairsHealthFrom400To1000AndBills200(int health)
    {
        string output = Visit(health, 1000);
        Assert.Contains("Subtitle for 4000 ms: I think, I can fix that", output);
        Assert.Contains("Native SET_VEHICLE_FIXED(2)", output);
        int unlocked = output.IndexOf("Native SET_VEHICLE_DOORS_LOCKED(2, 0)");
        // IndexOf checks the order: the doors unlock before the car is unfrozen.
        Assert.True(unlocked > 0 && output.IndexOf("Native FREEZE_ENTITY_POSITION(2, False)") > unlocked);
        Assert.Equal(new[] { -200 }, MoneyChanges(output));
        Assert.Contains("your bill is 200 (blinking)", output);
        Assert.DoesNotContain("TOW", output);
    }

    [Theory]
    [InlineData(399)]
    public void OtherHealthIsTowedBilledUpTo10TimesAndPaidForAsScrap(int health)
    {
        // 399 is just below the repair range. 5000 covers the highest bill of 2000.
        string output = Visit(health, 5000);
        Assert.Contains("I will have to call the TOW Truck", output);
        int left = output.IndexOf("Task: ped 1 (player) leave vehicle 2 (Blista)");
        Assert.True(left > 0 && output.IndexOf("Native ATTACH_VEHICLE_TO_TOW_TRUCK(5, 2, False, 0, 0, 0)") > left);
        Assert.Contains("Deleted vehicle 2 (Blista)", output);
        int[] changes = MoneyChanges(output);
        Assert.Equal(2, changes.Length);
        // Together with the remainder check, this allows only bills of 200 to 2000 in steps of
        // 200. For example, -1400 gives 7.
        Assert.InRange(-changes[0] / 200, 1, 10);
        Assert.Equal(0, changes[0] % 200);
        Assert.Contains("your bill is " + -changes[0] + " (blinking)", output);
        int[] scrap = { 10, 1, 1000, 1700, 1587, 741, 214, 142, 569, 1245, 421, 143, 535, 600, 457, 422, 144, 1152, 1143, 411, 4153, 6378, 4254, 5381, 4542, 145, 1125, 2342 };
        // The second change is the scrap payment and must be one of these amounts.
        Assert.Contains(changes[1], scrap);
    }

    [Fact]
    public void NotBeingAbleToPayTakesNoMoneyAndSetsWantedLevel2()
    {
        // 200 equals the bill and already counts as not enough. Only the skipped starting money
        // line appears, so the list is empty.
        string output = Visit(500, 200);
        Assert.Empty(MoneyChanges(output));
        Assert.Contains("Wanted level: 2", output);
    }

    [Fact]
    public void AFinishedVisitSetsTheNextBreakdown3To10MinutesLater()
    {
        string output = Visit(500, 1000, "wait 600000");
        // Measured from the unfreeze that ends the visit to the next breakdown line.
        double delay = FirstTime(output, Breakdown) - FirstTime(output, "Native FREEZE_ENTITY_POSITION(2, False)");
        Assert.InRange(delay, 182.226, 596.975);
    }
}
