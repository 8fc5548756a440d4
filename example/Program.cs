// Starts the stand-in servers and the app as Android does, then shows the screen as text after each
// step and takes typed host events: tap <text>, toggle <text>, type <text>, back, sleep, resume,
// intent [link] [key=value ...], quit. Arguments: the launch intent, in the same form.
using Example;
using Stubs.Servers;

Android.AndroidDevice.Install();
await using var server = await StubServer.StartAsync(5072, 5071);
Console.WriteLine($"stub servers at {server.Url} and {server.ApiUrl}; the API's maintenance answer is read from {server.MaintenanceFile}");

var host = Host.Start(Host.Intent(args));
await Show();
// Ctrl+C or a TERM signal stops the servers' host, and the run ends with it.
var stopped = new TaskCompletionSource<string?>();
server.Stopping.Register(() => stopped.TrySetResult(null));
while (await await Task.WhenAny(Task.Run(Console.ReadLine), stopped.Task) is { } line)
{
    var (command, text) = line.Trim().IndexOf(' ') is var at and > 0 ? (line.Trim()[..at], line.Trim()[(at + 1)..]) : (line.Trim(), "");
    try
    {
        switch (command)
        {
            case "tap": Screen.Tap(text); break;
            case "toggle": Screen.Toggle(text); break;
            case "type": Screen.Type(text); break;
            case "back": host.Back(); break;
            case "sleep": host.Sleep(); break;
            case "resume": host.Resume(); break;
            case "intent": host.NewIntent(Host.Intent(text.Split(' ', StringSplitOptions.RemoveEmptyEntries))); break;
            case "quit": return;
            case "": break;
            default: Console.WriteLine("commands: tap <text>, toggle <text>, type <text>, back, sleep, resume, intent [link] [key=value ...], quit"); continue;
        }
    }
    catch (InvalidOperationException e) { Console.WriteLine(e.Message); }
    await Show();
}

// The app's work after a step (server calls, the SDKs' callbacks) settles before the screen is shown.
static async Task Show()
{
    await Task.Delay(1000);
    Console.WriteLine(Screen.Render());
}
