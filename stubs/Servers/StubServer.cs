// Stand-in for the servers the app talks to: the analytics collector (POST /collect).
// Listens on 127.0.0.1 only; port 0 takes a free one.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Servers;

public sealed class StubServer : IAsyncDisposable
{
    readonly WebApplication _app;

    /// <summary>Every event the collector received, in order.</summary>
    public ConcurrentQueue<JsonObject> Events { get; } = new();
    public string Url { get; private set; } = "";

    StubServer(int port)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(k => k.Listen(System.Net.IPAddress.Loopback, port));
        _app = builder.Build();
        _app.MapPost("/collect", async (HttpRequest req) =>
        {
            var ev = await JsonSerializer.DeserializeAsync<JsonObject>(req.Body);
            if (ev is null) return Results.BadRequest();
            Events.Enqueue(ev);
            Console.WriteLine("collect: " + ev.ToJsonString());
            return Results.Ok();
        });
    }

    public static async Task<StubServer> StartAsync(int port = 0)
    {
        var server = new StubServer(port);
        await server._app.StartAsync();
        server.Url = server._app.Urls.First();
        return server;
    }

    public ValueTask DisposeAsync() => _app.DisposeAsync();
}
