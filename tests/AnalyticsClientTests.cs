/*
 * Checks AnalyticsClient against a StubServer that listens on a free port per test. Collect is not
 * awaited, so the first test polls the server's Events queue until each post arrives. Event ids
 * choose the event name: 291 is session_start and 292 is session_end. An unknown id throws before
 * anything is sent, and a client built without an endpoint sends nothing.
 */
using brirera.Analytics.Client;
using Stubs.Servers;
using Xunit;

namespace Tests;

public class AnalyticsClientTests
{
    /// <summary>
    /// Polls up to 100 times at 50 ms, about five seconds. On timeout it returns quietly and leaves
    /// the failure to the assertions that follow.
    /// </summary>
    static async Task WaitFor(Func<bool> done)
    {
        for (var i = 0; i < 100 && !done(); i++) await Task.Delay(50);
    }

    [Fact]
    public async Task Collect_posts_session_start_and_end_to_the_collector()
    {
        await using var server = await StubServer.StartAsync();
        var client = new AnalyticsClient(server.Url, "1.2.3", "Android");

        client.Collect("dev-1", 291, "sess-1", "", "user-1");
        await WaitFor(() => server.Events.Count == 1);
        // Waiting for the first event before sending the second keeps the two posts from racing
        // each other.
        client.Collect("dev-1", 292, "sess-1", "", "user-1", new EventItemProperties { ["time_spent_seconds"] = 91 });
        await WaitFor(() => server.Events.Count == 2);

        var events = server.Events.ToArray();
        Assert.Equal(2, events.Length);
        var start = events.Single(e => (int)e["event_id"]! == 291);
        Assert.Equal("session_start", (string)start["event_name"]!);
        Assert.Equal("dev-1", (string)start["device_id"]!);
        Assert.Equal("sess-1", (string)start["session_id"]!);
        Assert.Equal("user-1", (string)start["user_id"]!);
        Assert.Equal("Android", (string)start["platform"]!);
        Assert.Equal("1.2.3", (string)start["version"]!);
        // When no properties argument is given, the event still carries an empty object.
        Assert.Equal("{}", start["properties"]!.ToJsonString());
        var end = events.Single(e => (int)e["event_id"]! == 292);
        Assert.Equal("session_end", (string)end["event_name"]!);
        Assert.Equal(91, (int)end["properties"]!["time_spent_seconds"]!);
    }

    [Fact]
    public async Task Unknown_event_throws_and_a_client_without_endpoint_sends_nothing()
    {
        await using var server = await StubServer.StartAsync();
        var client = new AnalyticsClient(server.Url, "1.2.3", "Android");

        Assert.Throws<KeyNotFoundException>(() => client.Collect("dev-1", 1, "sess-1", "", "user-1"));
        new AnalyticsClient().Collect("dev-1", 291, "sess-1", "", "user-1");
        // The 300 ms pause gives any stray post time to reach the server before the queue is
        // checked for emptiness.
        await Task.Delay(300);

        Assert.Empty(server.Events);
    }
}
