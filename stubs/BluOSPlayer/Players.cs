// Stand-in BluOS players (devices): each an HTTP server on its own address that keeps its own state and
// answers the requests of shared/bluos-api.md, and one LSDP responder on UDP port 11430 that announces them.
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class Player
{
    public string Name, Address;
    public int Port, Level = 50, Position;
    public bool Mute;
    public string State = "stop";
    public Player Primary;
    public readonly List<Player> Secondaries = new();
    internal int Etag;
    internal TaskCompletionSource Changed = new(TaskCreationOptions.RunContinuationsAsynchronously);

    internal double Db => Level * 0.8 - 80;
    internal List<Player> Group => Primary != null ? Primary.Group : [this, .. Secondaries];
    string GroupName => Group.Count > 1 ? string.Join("+", Group.Select(p => p.Name)) : null;

    internal void Touch()
    {
        Etag++;
        Changed.SetResult();
        Changed = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    internal string SyncStatus() =>
        $"<SyncStatus name=\"{Name}\" volume=\"{Level}\" mute=\"{(Mute ? 1 : 0)}\" id=\"{Address}:{Port}\" etag=\"{Etag}\""
        + (GroupName != null ? $" group=\"{GroupName}\">" : ">")
        + string.Concat(Secondaries.Select(s => $"<slave id=\"{s.Address}\" port=\"{s.Port}\"/>"))
        + (Primary != null ? $"<master port=\"{Primary.Port}\">{Primary.Address}</master>" : "") + "</SyncStatus>";

    public override string ToString() =>
        $"{Name}: volume {Level} ({Db:0.#} dB) mute {(Mute ? 1 : 0)} {State} at {Position} group {GroupName ?? "-"}";
}

public class Players : IDisposable
{
    const int LsdpPort = 11430;
    readonly List<Player> players = new();
    readonly List<HttpListener> listeners = new();
    readonly UdpClient lsdp = new(new IPEndPoint(IPAddress.Any, LsdpPort));

    // name@ip[:port], port 11000 by default
    public Players(params string[] specs)
    {
        foreach (var spec in specs)
        {
            var parts = spec.Split('@', ':');
            var player = new Player { Name = parts[0], Address = parts[1], Port = parts.Length > 2 ? int.Parse(parts[2]) : 11000 };
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://{player.Address}:{player.Port}/");
            listener.Start();
            players.Add(player);
            listeners.Add(listener);
            _ = Listen(listener, player);
        }
        _ = Announce();
    }

    public Player this[string name] => players.First(p => p.Name == name);

    public void Dispose()
    {
        lsdp.Dispose();
        foreach (var listener in listeners) listener.Close();
    }

    async Task Listen(HttpListener listener, Player player)
    {
        while (listener.IsListening)
        {
            try { _ = Serve(player, await listener.GetContextAsync()); }
            catch (Exception) { }
        }
    }

    async Task Serve(Player player, HttpListenerContext context)
    {
        string request = context.Request.Url.AbsolutePath.Trim('/');
        var query = context.Request.QueryString;
        string answer;
        if (request == "SyncStatus")
        {
            Task change;
            lock (players) change = query["etag"] == player.Etag.ToString() ? player.Changed.Task : Task.CompletedTask;
            if (query["timeout"] != null) await Task.WhenAny(change, Task.Delay(int.Parse(query["timeout"]) * 1000));
            lock (players) answer = player.SyncStatus();
        }
        else lock (players) answer = Command(player, request, query, context.Request.Url.PathAndQuery);
        context.Response.StatusCode = answer != null ? 200 : 400;
        try { await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(answer ?? "")); context.Response.Close(); }
        catch (Exception) { } // the asker has gone
    }

    string Command(Player player, string request, NameValueCollection query, string line)
    {
        var group = player.Group;
        var touched = group;
        string answer;
        switch (request)
        {
            case "Play":
            case "Pause":
                group.ForEach(p => p.State = request.ToLower());
                answer = $"<state>{player.State}</state>";
                break;
            case "Skip":
            case "Back":
                int position = Math.Max(0, player.Position + (request == "Skip" ? 1 : -1));
                group.ForEach(p => p.Position = position);
                answer = $"<id>{player.Position}</id>";
                break;
            case "Volume":
                touched = query["tell_slaves"] == "1" ? group : [player];
                foreach (var p in touched)
                {
                    if (query["level"] != null) p.Level = Math.Clamp(int.Parse(query["level"]), 0, 100);
                    if (query["db"] != null) p.Level = (int)Math.Round((Math.Clamp(p.Db + double.Parse(query["db"]), -80, 0) + 80) / 0.8);
                    if (query["mute"] != null) p.Mute = query["mute"] == "1";
                }
                answer = $"<volume db=\"{player.Db:0.#}\" mute=\"{(player.Mute ? 1 : 0)}\">{player.Level}</volume>";
                break;
            case "AddSlave":
                touched = Named(query).Where(s => s.Primary != player).ToList();
                if (touched.Contains(player)) return null; // no player is its own secondary
                var formerPrimaries = touched.Select(s => s.Primary).Where(p => p != null).ToList();
                foreach (var s in touched)
                {
                    s.Primary?.Secondaries.Remove(s);
                    s.Primary = player;
                    player.Secondaries.Add(s);
                }
                answer = "<addSlave>" + string.Concat(touched.Select(s => $"<slave port=\"{s.Port}\" id=\"{s.Address}\"/>")) + "</addSlave>";
                touched = [.. player.Group, .. formerPrimaries];
                break;
            case "RemoveSlave":
                touched = Named(query).Where(s => s.Primary == player).ToList();
                foreach (var s in touched)
                {
                    player.Secondaries.Remove(s);
                    s.Primary = null;
                }
                touched.Insert(0, player);
                touched.AddRange(player.Secondaries);
                answer = player.SyncStatus();
                break;
            default:
                return null;
        }
        foreach (var p in touched) p.Touch();
        Console.WriteLine($"{player.Name} {line} -> {string.Join("; ", touched)}");
        return answer;
    }

    // The players named by slave=ip&port=p, or by slaves=ip1,ip2&ports=p1,p2.
    IEnumerable<Player> Named(NameValueCollection query)
    {
        var addresses = (query["slave"] ?? query["slaves"] ?? "").Split(',');
        var ports = (query["port"] ?? query["ports"] ?? "").Split(',');
        return addresses.Select((address, i) => players.FirstOrDefault(p =>
            p.Address == address && p.Port == (i < ports.Length && ports[i] != "" ? int.Parse(ports[i]) : 11000))).Where(p => p != null);
    }

    async Task Announce()
    {
        while (true)
        {
            UdpReceiveResult query;
            try { query = await lsdp.ReceiveAsync(); }
            catch (ObjectDisposedException) { return; }
            // answered to the sender, for a 'Q' too, so that nothing is broadcast from here
            if (AsksForPlayers(query.Buffer))
                foreach (var player in players) await lsdp.SendAsync(AnnouncePacket(player), query.RemoteEndPoint);
        }
    }

    // A query ('Q' or 'R') for all classes or for class 1, the BluOS players.
    static bool AsksForPlayers(byte[] packet)
    {
        try
        {
            int m = packet[0];
            return Encoding.ASCII.GetString(packet, 1, 4) == "LSDP" && (packet[m + 1] == 'Q' || packet[m + 1] == 'R')
                && Enumerable.Range(0, packet[m + 2]).Select(i => packet[m + 3 + 2 * i] << 8 | packet[m + 4 + 2 * i]).Any(c => c == 0xFFFF || c == 1);
        }
        catch (Exception) { return false; } // too short to be a query
    }

    static byte[] AnnouncePacket(Player player)
    {
        var ip = IPAddress.Parse(player.Address).GetAddressBytes();
        var message = new List<byte> { 0, (byte)'A', 6, 0x02, 0x00, ip[0], ip[1], ip[2], ip[3], 4, ip[0], ip[1], ip[2], ip[3], 1, 0, 1, 2 };
        foreach (var text in new[] { "name", player.Name, "port", player.Port.ToString() })
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            message.Add((byte)bytes.Length);
            message.AddRange(bytes);
        }
        message[0] = (byte)message.Count;
        return [6, (byte)'L', (byte)'S', (byte)'D', (byte)'P', 1, .. message];
    }
}
