// Runs the stand-in servers until stopped: dotnet run --project stubs/Servers -- [port] [api port]
using Stubs.Servers;

var port = args.Length > 0 ? int.Parse(args[0]) : 5072;
var apiPort = args.Length > 1 ? int.Parse(args[1]) : 5071;
await using var server = await StubServer.StartAsync(port, apiPort);
Console.WriteLine($"stub servers: collector at {server.Url}/collect, API at {server.ApiUrl} (maintenance: {server.MaintenanceFile})");
server.Stopping.WaitHandle.WaitOne();
