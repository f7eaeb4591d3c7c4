// Starts stand-in BluOS players: dotnet run --project stubs/BluOSPlayer -- Kitchen@127.0.0.2 Lounge@127.0.0.3:11000
using var players = new Players(args);
Console.WriteLine($"BluOS stand-in players: {string.Join(", ", args)}; LSDP on UDP 11430. Ctrl+C stops them.");
Thread.Sleep(Timeout.Infinite);
