using System.Collections.Concurrent;
using System.Diagnostics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)] // one LSDP port, one set of players at a time

// The module started by the example's host code against stand-in players. Slots are in name order:
// Kitchen 1, Lounge 2, Study 3, Zone 2 4 (a CI580's second node), neither the order of the announces nor that of the addresses.
public class GroupingTests : IDisposable
{
    static readonly HttpClient http = new HttpClient();
    readonly Players players;
    readonly Player kitchen, study;
    readonly ConcurrentDictionary<string, string> outputs = new();
    readonly ConcurrentQueue<string> printed = new();

    public GroupingTests()
    {
        Environment.SetEnvironmentVariable("BLUOS_DISCOVERY", "127.0.0.1");
        // Zone 2 listens on 11010 instead of the default 11000; the zone test expects the module
        // to reach it by giving zone 2 with the bare address 127.0.0.5.
        players = new Players("Study@127.0.0.2", "Kitchen@127.0.0.3", "Lounge@127.0.0.4", "Zone 2@127.0.0.5:11010");
        kitchen = players["Kitchen"];
        study = players["Study"];
    }

    public void Dispose() => players.Dispose();

    Host Start(string nameOrIp, ushort zone = 0) => new Host(nameOrIp, zone, line =>
    {
        printed.Enqueue(line);
        var parts = line.Split(' ', 2);
        outputs[parts[0]] = parts[1];
    });

    /// <summary>
    /// Signals not printed yet read as "" if they end in $ and "0" otherwise, so Until can expect
    /// those values before the module reports anything.
    /// </summary>
    string Output(string signal) => outputs.GetValueOrDefault(signal, signal.EndsWith("$") ? "" : "0");

    void Until(params (string Signal, string Value)[] expected)
    {
        var clock = Stopwatch.StartNew();
        while (!expected.All(e => Output(e.Signal) == e.Value) && clock.ElapsedMilliseconds < 5000) Thread.Sleep(50);
        Assert.Equal(expected, expected.Select(e => (e.Signal, Output(e.Signal))));
    }

    /// <summary>
    /// A 1 then a 0 makes the press-and-release a button gives; tests read player fields right
    /// after Press without waiting.
    /// </summary>
    static void Press(Host host, string signal)
    {
        host.Send($"{signal} 1");
        host.Send($"{signal} 0");
    }

    static void Get(string url) => http.GetStringAsync(url).Wait();

    /// <summary>
    /// Sorted so that assertions do not depend on the order in which secondaries joined.
    /// </summary>
    string[] SecondariesOf(Player player) => player.Secondaries.Select(p => p.Name).Order().ToArray();

    [Fact]
    public void StartShowsThePrimaryThenFollowsChangesMadeElsewhere()
    {
        Start("Lounge");
        Until(("GROUPMASTER$", "Lounge"), ("GROUPACTIVE", "0"), ("GROUPSIZE#", "0"), ("GROUPVOLUME_FB#", "50"));
        Get("http://127.0.0.4:11000/AddSlave?slave=127.0.0.2&port=11000"); // another controller groups Study
        // The label lists the primary first, then its secondaries; Kitchen, slot 1, stays out of
        // the group.
        Until(("GROUPACTIVE", "1"), ("GROUPSIZE#", "2"), ("GROUPLABEL$", "Lounge+Study"),
            ("PLAYERINGROUP[1]", "0"), ("PLAYERINGROUP[2]", "1"), ("PLAYERINGROUP[3]", "1"));
        Get("http://127.0.0.4:11000/Volume?level=30"); // on the player itself
        // A change made on the player, not through the module, must still reach the feedback.
        Until(("GROUPVOLUME_FB#", "30"));
    }

    [Fact]
    public void PrimaryGivenByAddressIsOnItsZonesPort()
    {
        Start("127.0.0.5", 2);
        Until(("GROUPMASTER$", "Zone 2"));
    }

    [Fact]
    public void UnknownNameOrIpStaysUnknown()
    {
        Start("127.0.0.9");
        // A fixed wait instead of Until, because the value must still read Unknown after the
        // module has had time to look, not merely read it at some moment.
        Thread.Sleep(2500);
        Assert.Equal("Unknown", Output("GROUPMASTER$"));
    }

    [Fact]
    public void ConfigureMakesTheGroupTheSelectedPlayersAndDissolveEndsIt()
    {
        var host = Start("Kitchen");
        // Slots 2 and 3 are Lounge and Study.
        host.Send("PLAYERSELECTED[2] 1");
        host.Send("PLAYERSELECTED[3] 1");
        Press(host, "CONFIGUREGROUP");
        Assert.Equal(["Lounge", "Study"], SecondariesOf(kitchen));
        Until(("GROUPACTIVE", "1"), ("GROUPSIZE#", "3"), ("GROUPLABEL$", "Kitchen+Lounge+Study"),
            ("PLAYERINGROUP[1]", "1"), ("PLAYERINGROUP[2]", "1"), ("PLAYERINGROUP[3]", "1"));

        // Deselecting Lounge and configuring again removes only Lounge and keeps Study.
        host.Send("PLAYERSELECTED[2] 0");
        Press(host, "CONFIGUREGROUP");
        Assert.Equal(["Study"], SecondariesOf(kitchen));
        Until(("GROUPSIZE#", "2"), ("GROUPLABEL$", "Kitchen+Study"), ("PLAYERINGROUP[2]", "0"), ("PLAYERINGROUP[3]", "1"));

        Press(host, "DISSOLVEGROUP");
        Assert.Empty(SecondariesOf(kitchen));
        Until(("GROUPACTIVE", "0"), ("GROUPSIZE#", "0"), ("GROUPLABEL$", ""), ("PLAYERINGROUP[1]", "0"), ("PLAYERINGROUP[3]", "0"));
    }

    [Fact]
    public void ConfigureSkipsThePrimarysOwnSlotAndSlotsWithoutPlayer()
    {
        // Anything written to standard error while the module runs is caught here and must stay
        // empty.
        var errors = new StringWriter();
        Console.SetError(errors);
        var host = Start("Kitchen");
        // Slot 1 is Kitchen, the primary itself, and slot 20 has no player, since only four exist;
        // only Study may end up grouped.
        foreach (var slot in new[] { 1, 3, 20 }) host.Send($"PLAYERSELECTED[{slot}] 1");
        Press(host, "CONFIGUREGROUP");
        Assert.Equal(["Study"], SecondariesOf(kitchen));
        Assert.Equal("", errors.ToString());
    }

    [Fact]
    public void PlaybackButtonsActOnThePrimary()
    {
        var host = Start("Kitchen");
        Press(host, "GROUPPLAY");
        Assert.Equal("play", kitchen.State);
        Press(host, "GROUPPAUSE");
        Assert.Equal("pause", kitchen.State);
        Press(host, "GROUPSKIPFWD");
        Assert.Equal(1, kitchen.Position);
        // Skip moved the position from 0 to 1, so Back returns it to 0.
        Press(host, "GROUPSKIPBACK");
        Assert.Equal(0, kitchen.Position);
    }

    [Fact]
    public void VolumeStepsAndMuteReachEveryPlayerOfTheGroup()
    {
        var host = Start("Kitchen");
        // Study is grouped under Kitchen first, so each check shows the step reached the secondary
        // as well as the primary.
        Get("http://127.0.0.3:11000/AddSlave?slave=127.0.0.2&port=11000");
        Press(host, "GROUPVOLSTEPUP2DB");
        Assert.All([kitchen, study], p => Assert.True(p.Level > 50));
        Press(host, "GROUPVOLSTEPDOWN2DB");
        Assert.All([kitchen, study], p => Assert.Equal(50, p.Level));
        Press(host, "GROUPMUTEON");
        Assert.All([kitchen, study], p => Assert.True(p.Mute));
        Press(host, "GROUPMUTEOFF");
        Assert.All([kitchen, study], p => Assert.False(p.Mute));
    }

    [Fact]
    public void GroupVolumeSetsEveryPlayerAndHoldsTheFeedbackHalfASecond()
    {
        var host = Start("Kitchen");
        Get("http://127.0.0.3:11000/AddSlave?slave=127.0.0.2&port=11000");
        Until(("GROUPVOLUME_FB#", "50"));
        // each change within 0.5 s of the one before, for longer than the poll takes to report one
        for (int level = 41; level <= 48; level++)
        {
            // Eight levels, 41 to 48, sent 200 ms apart, keep every change within 0.5 s of the one
            // before for 1.4 s.
            host.Send($"GROUPVOLUME# {level}");
            Thread.Sleep(200);
        }
        Assert.All([kitchen, study], p => Assert.Equal(48, p.Level));
        // While the changes keep coming, no feedback from 40 to 49 may be printed; 50 does not
        // match this prefix. Only after the hold does the feedback reach 48.
        Assert.DoesNotContain(printed, line => line.StartsWith("GROUPVOLUME_FB# 4"));
        Until(("GROUPVOLUME_FB#", "48"));
    }
}
