// Runs the stand-in servers until stopped: dotnet run --project stubs/Servers -- [port]
using Stubs.Servers;

var port = args.Length > 0 ? int.Parse(args[0]) : 5072;
await using var server = await StubServer.StartAsync(port);
Console.WriteLine($"stub servers: collector at {server.Url}/collect");
await Task.Delay(Timeout.Infinite);
