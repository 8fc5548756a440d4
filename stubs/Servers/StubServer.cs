// Stand-in for the servers the app talks to: the analytics collector (POST /collect), the consent
// SDK's server (the consent data document, its logo, vendor disclosures, consent logging), the
// sign-in pages (GET /login/{provider} returns to the app's returnUrl with new tokens) and, on a
// second port that speaks HTTP/2 without TLS, the app's API (GET /maintenance-status answers the
// text of the maintenance file, read on each request; false while there is none).
// Answers come from the data files beside this program and from what it is sent; "{server}" in
// them becomes this server's address. Listens on 127.0.0.1 only; port 0 takes a free one.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Servers;

public sealed class StubServer : IAsyncDisposable
{
    readonly WebApplication _app;

    /// <summary>Every event the collector received, in order.</summary>
    public ConcurrentQueue<JsonObject> Events { get; } = new();
    /// <summary>Every consent record the consent-logging endpoint received, in order.</summary>
    public ConcurrentQueue<JsonObject> ConsentRecords { get; } = new();
    /// <summary>The consent data document served; a test may point it at another file.</summary>
    public string ConsentDataFile { get; set; } = DataFile("consent-data.json");
    /// <summary>The API's answer to the maintenance check is this file's text ("true" or "false").</summary>
    public string MaintenanceFile { get; set; } = Path.GetFullPath("maintenance.txt");
    public string Url { get; private set; } = "";
    public string ApiUrl { get; private set; } = "";

    StubServer(int port, int apiPort)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(k =>
        {
            k.Listen(System.Net.IPAddress.Loopback, port);
            k.Listen(System.Net.IPAddress.Loopback, apiPort, o => o.Protocols = Microsoft.AspNetCore.Server.Kestrel.Core.HttpProtocols.Http2);
        });
        _app = builder.Build();
        _app.MapGet("/login/{provider}", (string provider, string returnUrl) =>
            Results.Redirect($"{returnUrl}?access_token={provider}-{Guid.NewGuid():N}&refresh_token={Guid.NewGuid():N}"));
        _app.MapGet("/maintenance-status", () => Results.Text(File.Exists(MaintenanceFile) ? File.ReadAllText(MaintenanceFile).Trim() : "false"));
        _app.MapPost("/collect", async (HttpRequest req) =>
        {
            var ev = await JsonSerializer.DeserializeAsync<JsonObject>(req.Body);
            if (ev is null) return Results.BadRequest();
            Events.Enqueue(ev);
            Console.WriteLine("collect: " + ev.ToJsonString());
            return Results.Ok();
        });
        _app.MapGet("/bannersdk/v2/applicationdata", () => Results.Text(ServerText(ConsentDataFile), "application/json"));
        _app.MapGet("/logo.png", () => Results.File(DataFile("logo.png"), "image/png"));
        _app.MapGet("/vendors/{id}/disclosures.json", (string id) =>
            JsonNode.Parse(File.ReadAllText(DataFile("vendor-disclosures.json")))![id] is JsonNode d
                ? Results.Text(d.ToJsonString(), "application/json") : Results.NotFound());
        _app.MapPost("/consent", async (HttpRequest req) =>
        {
            var record = await JsonSerializer.DeserializeAsync<JsonObject>(req.Body);
            if (record is null) return Results.BadRequest();
            ConsentRecords.Enqueue(record);
            Console.WriteLine("consent: " + record.ToJsonString());
            return Results.Json(new { receipt = Guid.NewGuid().ToString(), identifier = (string?)record["identifier"] });
        });
    }

    static string DataFile(string name) => Path.Combine(AppContext.BaseDirectory, name);
    string ServerText(string file) => File.ReadAllText(file).Replace("{server}", Url);

    public static async Task<StubServer> StartAsync(int port = 0, int apiPort = 0)
    {
        var server = new StubServer(port, apiPort);
        await server._app.StartAsync();
        server.Url = server._app.Urls.First();
        server.ApiUrl = server._app.Urls.Last();
        return server;
    }

    /// <summary>Signalled when the host stops on the console's Ctrl+C or TERM signal.</summary>
    public CancellationToken Stopping => _app.Lifetime.ApplicationStopping;

    public ValueTask DisposeAsync() => _app.DisposeAsync();
}
