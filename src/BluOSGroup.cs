/*
 * Finds BluOS players with one LSDP broadcast query and treats one of them as the primary, to
 * which every HTTP command is sent as a blocking GET. Initialise must run first: it fills the slot
 * list, sets the primary's address and port, and starts a background thread. That thread
 * long-polls the primary's SyncStatus and rewrites the secondaries list, the names and the volume,
 * then raises both delegates. Grouping collects slot numbers in a set. ConfigureGroup then
 * compares that set with a fresh SyncStatus and sends only the AddSlave and RemoveSlave calls
 * needed to close the gap.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace Ultamation.SimplSharp.BluOS
{
    public delegate void UpdateGroupInformationDelegate();
    public delegate void UpdateGroupVolumeDelegate(ushort volume);

    // A group of BluOS players under one primary player, over the players' HTTP API and LSDP discovery.
    public class BluOSGroup
    {
        const int LsdpPort = 11430, HttpPort = 11000;
        static readonly byte[] QueryAllClasses = { 0x06, 0x4C, 0x53, 0x44, 0x50, 0x01, 0x05, 0x52, 0x01, 0xFF, 0xFF };
        // longer than the long poll's 100 s, which a player answers only then when nothing changes
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(110) };

        /// <summary>
        /// Slots picked with AddPlayer and not yet removed. ConfigureGroup does not clear this set,
        /// so a later ConfigureGroup applies the same choice again. Adding a slot twice has no
        /// effect.
        /// </summary>
        readonly HashSet<ushort> selected = new HashSet<ushort>();
        /// <summary>
        /// Slot numbers are 0-based indexes into this list, which is sorted by name with ordinal
        /// comparison. Distinct first merges identical entries, such as one player named in several
        /// records or packets.
        /// </summary>
        List<(string Name, string Address, int Port)> slots = new();
        (string Address, int Port) primary;
        /// <summary>
        /// The poll thread replaces this list as a whole and never changes it in place, so other
        /// threads read either the old list or the new one.
        /// </summary>
        volatile List<(string Address, int Port)> slaves = new();

        public UpdateGroupInformationDelegate UpdateGroupInformation { get; set; }
        public UpdateGroupVolumeDelegate UpdateGroupVolume { get; set; }
        public string GroupMaster { get; private set; } = "";
        public string GroupName { get; private set; } = "";
        public bool GroupIsActive => slaves.Count > 0;
        /// <summary>
        /// For example, a primary with two secondaries gives 3. A primary alone gives 0, not 1.
        /// </summary>
        public ushort GroupSize => (ushort)(GroupIsActive ? 1 + slaves.Count : 0);

        public void Initialise(string nameOrIp, ushort zone)
        {
            slots = Discover().Distinct().OrderBy(p => p.Name, StringComparer.Ordinal).ToList();
            var named = slots.FirstOrDefault(p => p.Name == nameOrIp);
            // If no discovered player has this name, the text is taken as an address, and the zone
            // picks the port: zone 2 gives 11010, zone 3 gives 11020, zone 4 gives 11030, and any
            // other zone gives 11000.
            primary = named.Name != null ? (named.Address, named.Port)
                : (nameOrIp, zone >= 2 && zone <= 4 ? HttpPort + 10 * (zone - 1) : HttpPort);
            new Thread(Poll) { IsBackground = true }.Start();
        }

        public void AddPlayer(ushort slot) => selected.Add(slot);
        public void RemovePlayer(ushort slot) => selected.Remove(slot);
        public void ConfigureGroup() => Regroup(selected);
        public void DissolveGroup() => Regroup(new ushort[0]);

        public bool IsPlayerInGroup(ushort slot)
        {
            // The primary's own slot counts as in the group only while it has at least one
            // secondary.
            if (!GroupIsActive || slot >= slots.Count) return false;
            var player = (slots[slot].Address, slots[slot].Port);
            return player == primary || slaves.Contains(player);
        }

        public void Play() => Get("Play");
        public void Pause() => Get("Pause");
        public void SkipFwd() => Get("Skip");
        public void SkipBack() => Get("Back");
        public void VolUp() => Get("Volume?db=2&tell_slaves=1");
        public void VolDown() => Get("Volume?db=-2&tell_slaves=1");
        public void MuteGroup(ushort on) => Get($"Volume?mute={on}&tell_slaves=1");
        public void VolumeGroup(ushort level) => Get($"Volume?level={level}&tell_slaves=1");

        // Makes the primary's secondaries exactly the players of these slots, the primary's own slot aside.
        void Regroup(IEnumerable<ushort> wantedSlots)
        {
            var current = Slaves(Get("SyncStatus"));
            // Slots outside the list are dropped, and so is the primary. For example, with current
            // secondaries {B} and wanted {B, C}, only AddSlave for C is sent. DissolveGroup passes
            // no slots, so every current secondary is removed. Players match only when both the
            // address text and the port are equal.
            var wanted = wantedSlots.Where(slot => slot < slots.Count)
                .Select(slot => (slots[slot].Address, slots[slot].Port)).Where(p => p != primary).ToList();
            foreach (var p in wanted.Except(current)) Get($"AddSlave?slave={p.Address}&port={p.Port}");
            foreach (var p in current.Except(wanted)) Get($"RemoveSlave?slave={p.Address}&port={p.Port}");
        }

        /// <summary>
        /// Blocks the calling thread for up to the 110 s client timeout. A failed request or a
        /// reply that is not XML throws to the caller, which for the command methods is the module
        /// itself.
        /// </summary>
        XElement Get(string request) =>
            XElement.Parse(http.GetStringAsync($"http://{primary.Address}:{primary.Port}/{request}").GetAwaiter().GetResult());

        static List<(string Address, int Port)> Slaves(XElement status) =>
            status.Elements("slave").Select(s => ((string)s.Attribute("id"), (int)s.Attribute("port"))).ToList();

        void Poll()
        {
            // An empty etag gets an immediate answer. After that, each request carries the last
            // etag, so the player holds it until the status changes or the 100 s run out.
            string etag = "";
            while (true)
            {
                try
                {
                    var status = Get($"SyncStatus?timeout=100&etag={etag}");
                    etag = (string)status.Attribute("etag");
                    slaves = Slaves(status);
                    GroupMaster = (string)status.Attribute("name") ?? "";
                    GroupName = (string)status.Attribute("group") ?? "";
                    UpdateGroupInformation?.Invoke();
                    // If the volume attribute is missing, the cast throws after
                    // UpdateGroupInformation has already run. The catch then skips the volume
                    // update for this round.
                    UpdateGroupVolume?.Invoke((ushort)(int)status.Attribute("volume"));
                }
                catch (Exception) { } // a failed request is tried again after the same pause
                Thread.Sleep(1000); // at least 1 s between two requests, as BluOS asks
            }
        }

        static List<(string Name, string Address, int Port)> Discover()
        {
            var found = new List<(string, string, int)>();
            using var udp = new UdpClient(0) { EnableBroadcast = true };
            // The BLUOS_DISCOVERY environment variable can send the query to a chosen address
            // instead of the broadcast address.
            string target = Environment.GetEnvironmentVariable("BLUOS_DISCOVERY") ?? "255.255.255.255";
            udp.Send(QueryAllClasses, QueryAllClasses.Length, target, LsdpPort);
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 1000)
            {
                // The remaining time plus 1 ms. The loop only runs below 1000 ms elapsed, so this
                // stays above zero, which a receive timeout would otherwise treat as waiting
                // forever.
                udp.Client.ReceiveTimeout = 1001 - (int)clock.ElapsedMilliseconds;
                IPEndPoint sender = null;
                // A receive timeout raises SocketException and ends discovery. A malformed packet
                // only loses the players that follow the failure point, because players already
                // added stay in the shared list.
                try { ReadAnnounces(udp.Receive(ref sender), found); }
                catch (SocketException) { break; }
                catch (Exception) { } // a packet that holds no announce we can read
            }
            return found;
        }

        // An LSDP packet: header, then messages; each announce holds records, each record its TXT pairs.
        static void ReadAnnounces(byte[] packet, List<(string, string, int)> players)
        {
            // The first byte gives the offset of the first message. Each message starts with its
            // own length byte, then its type byte, and a length of 0 ends the walk.
            if (Encoding.ASCII.GetString(packet, 1, 4) != "LSDP") return;
            for (int m = packet[0]; m < packet.Length && packet[m] > 0; m += packet[m])
            {
                if (packet[m + 1] != 'A') continue;
                int i = m + 2;
                i += 1 + packet[i]; // node id
                // The address comes with a length prefix. A length that IPAddress rejects throws,
                // and Discover's catch drops the rest of this packet.
                string address = new IPAddress(packet.AsSpan(i + 1, packet[i])).ToString();
                i += 1 + packet[i];
                for (int records = packet[i++]; records > 0; records--)
                {
                    // The class is a 2-byte big-endian number, followed by the count of TXT pairs.
                    // Each key and each value carries its own length prefix.
                    int recordClass = packet[i] << 8 | packet[i + 1], pairs = packet[i + 2];
                    i += 3;
                    var txt = new Dictionary<string, string>();
                    for (; pairs > 0; pairs--)
                    {
                        string key = Encoding.UTF8.GetString(packet, i + 1, packet[i]);
                        i += 1 + packet[i];
                        txt[key] = Encoding.UTF8.GetString(packet, i + 1, packet[i]);
                        i += 1 + packet[i];
                    }
                    // Only records of class 1 or 5 add a player. If the name or port key is
                    // missing, the lookup throws and the rest of the packet is skipped.
                    if (recordClass == 1 || recordClass == 5) players.Add((txt["name"], address, int.Parse(txt["port"])));
                }
            }
        }
    }
}
