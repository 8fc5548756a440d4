/*
 * Each test gets a StubServer on the ports the app's settings name (5072, and 5071 for the API), a
 * temporary maintenance file reading "false", a fresh device and an empty popup stack.
 * StartAppAsync launches the app and waits for the web view or the maintenance screen, plus the
 * consent SDK start where one happens. AppTests uses this to check startup layout and analytics,
 * user and session ids across sleep and resume, the maintenance screen and restart, link routing
 * in the web view, window activation, and an unreachable API.
 */
using System.Text.Json.Nodes;
using Android.Content;
using brirera.UI;
using Example;
using HomeOfFootball;
using Microsoft.AspNetCore.Components.WebView;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Maui.Storage;
using Mopups.Services;
using Stubs.Servers;
using Xunit;

namespace Tests;

/// <summary>The app (007) started as Android starts it (example/'s host), against the stand-in servers on the ports its settings name.</summary>
public abstract class AppTestBase : IAsyncLifetime
{
    /// <summary>
    /// Unreachable_api_means_no_maintenance replaces this field, and DisposeAsync disposes
    /// whichever server is current at the end.
    /// </summary>
    protected StubServer Server = null!;
    /// <summary>
    /// The file is created empty here. InitializeAsync writes "false" to it, and the server rereads
    /// it on each maintenance check, so a test can flip the answer mid-run.
    /// </summary>
    protected readonly string Maintenance = Path.GetTempFileName();

    public async Task InitializeAsync()
    {
        Server = await StubServer.StartAsync(5072, 5071);
        Server.MaintenanceFile = Maintenance;
        File.WriteAllText(Maintenance, "false");
        TestDevice.FreshInstall();
        // Popups left open by an earlier test would otherwise throw off the popup counts.
        await MopupService.Instance.PopAllAsync();
    }

    public async Task DisposeAsync()
    {
        await MopupService.Instance.PopAllAsync();
        await Server.DisposeAsync();
        File.Delete(Maintenance);
    }

    /// <summary>Polls until done; a read of the screen that meets the app changing it on its own thread counts as not yet.</summary>
    protected static async Task WaitFor(Func<bool> done, int seconds = 15)
    {
        bool Done() { try { return done(); } catch (InvalidOperationException) { return false; } }
        var met = Done();
        // The condition is checked once before any delay. The default of 15 seconds gives 300
        // polls at 50 ms, and the final assertion turns a timeout into a test failure.
        for (var i = 0; i < seconds * 20 && !met; i++) { await Task.Delay(50); met = Done(); }
        Assert.True(met);
    }

    /// <summary>
    /// Events is a ConcurrentQueue, whose enumeration works on a snapshot, so the filter is safe
    /// while posts are still arriving.
    /// </summary>
    protected JsonObject[] Collected(string name) => Server.Events.Where(e => (string)e["event_name"]! == name).ToArray();

    /// <summary>Watches for a consent SDK start from now on: done at its ready event and, when it shows the banner, once the banner is open.</summary>
    protected static Func<bool> ConsentStart()
    {
        var ready = false;
        // The popup count is taken now, so a banner that was already open does not satisfy the
        // check. The event handler stays subscribed after this returns.
        var popups = MopupService.Instance.PopupStack.Count;
        SolviTro.CMPSDK.sharedInstance.SolviTroEventsSubscription += (_, e) => ready |= e.eventName == SolviTro.SolviTroEvent.EventNamesEnum.otConsentDataIsReady;
        return () => ready && (!SolviTro.CMPSDK.sharedInstance.showBanner || MopupService.Instance.PopupStack.Count > popups);
    }

    /// <summary>A launch in a new process; one that opens the web view on the 1st or 3rd+ launch also starts the consent SDK, and returns when that start is done (else its banner would open in a later launch).</summary>
    protected static async Task<Host> StartAppAsync(Intent? intent = null)
    {
        ConsentUiTests.NewProcess();
        // ConsentStart subscribes before Host.Start so the ready event from this launch cannot be
        // missed.
        var consent = ConsentStart();
        // The counter is read before the launch, with 1 on a fresh install. On the second launch
        // no consent SDK start is waited for, because the waiting would never end.
        var launch = Preferences.Default.Get("numberOfTimesAppOpened", 1);
        var host = Host.Start(intent);
        await WaitFor(() => Screen.Render().Contains("<web view") || Screen.Render().Contains("WE'LL BE BACK SOON!"));
        if (launch != 2 && Screen.Render().Contains("<web view")) await WaitFor(consent);
        return host;
    }
}

public class AppTests : AppTestBase
{
    [Fact]
    public async Task Start_shows_the_web_view_host_and_hidden_banners_and_sends_session_start()
    {
        var host = await StartAppAsync();

        var shown = Screen.Render();
        Assert.Contains("<web view wwwroot/index.html: Main at #app>", shown);
        // At start, both banners are rendered and hidden.
        Assert.Equal(2, shown.Split('\n').Count(l => l.Contains("<banner") && l.Contains("(hidden)")));
        await WaitFor(() => Collected("session_start").Length == 1);
        var start = Collected("session_start")[0];
        Assert.Equal(Constants.DeviceId, (string)start["device_id"]!);
        Assert.Equal(Constants.SessionId, (string)start["session_id"]!);
        Assert.Equal(Constants.UserId, (string)start["user_id"]!);
        Assert.Equal(Android.Content.PM.ScreenOrientation.Portrait, host.Activity.RequestedOrientation);
        Assert.False(host.Activity.Window!.DecorFitsSystemWindows);
        Assert.Equal(Android.Graphics.Color.Transparent, host.Activity.Window.StatusBarColor);
        Assert.Equal(Android.Graphics.Color.Transparent, host.Activity.Window.NavigationBarColor);
        Assert.Equal("YOUR_APP_CENTER_SECRET", Microsoft.AppCenter.AppCenter.AppSecret);
        Assert.Equal(["Analytics", "Crashes"], Microsoft.AppCenter.AppCenter.Services.Select(s => s.Name));
        Assert.Equal((24, 48), (App.StatusBarHeight, App.NavigationBarHeight));
    }

    [Fact]
    public async Task User_id_is_a_new_stored_guest_id_then_the_same_one_and_a_signed_in_profile_wins()
    {
        await StartAppAsync();
        var guest = Constants.UserId;
        // The guest id is 24 hex digits and is stored JSON-quoted under "guest".
        Assert.Matches("^[0-9a-f]{24}$", guest);
        Assert.Equal($"\"{guest}\"", Preferences.Default.Get("guest", ""));

        await StartAppAsync();
        Assert.Equal(guest, Constants.UserId);

        // The profile is a JSON-quoted Base64 string of JSON holding Id. Its Id then takes
        // precedence over the guest id.
        var profile = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"Id\":\"user-7\"}"));
        Preferences.Default.Set("profile", $"\"{profile}\"");
        await StartAppAsync();
        Assert.Equal("user-7", Constants.UserId);
    }

    [Fact]
    public async Task Sleep_ends_the_session_and_resume_keeps_it_within_120_seconds_then_starts_a_new_one()
    {
        var host = await StartAppAsync();
        var session = Constants.SessionId;
        Constants.LastActiveTimestamp = DateTime.UtcNow.AddSeconds(-121); // two minutes in the foreground

        host.Sleep();
        await WaitFor(() => Collected("session_end").Length == 1);
        // time_spent_seconds is measured from the backdated LastActiveTimestamp, giving 121.
        Assert.Equal(121, (int)Collected("session_end")[0]["properties"]!["time_spent_seconds"]!);
        Assert.False(MauiProgram.IsForeground);

        // Resuming right after the sleep stays within 120 seconds. The session id is kept, but a
        // second session_start and a notification_open are still sent.
        host.Resume();
        await WaitFor(() => Collected("session_start").Length == 2 && Collected("notification_open").Length == 1);
        Assert.Equal(session, Constants.SessionId);
        Assert.True(MauiProgram.IsForeground);

        host.Sleep();
        // Backdating after the sleep puts the resume more than 120 seconds later, so a new session
        // starts. The maintenance file is flipped first, so this resume also shows the maintenance
        // screen.
        Constants.LastActiveTimestamp = DateTime.UtcNow.AddSeconds(-121);
        File.WriteAllText(Maintenance, "true");
        host.Resume();
        await WaitFor(() => Collected("session_start").Length == 3);
        Assert.NotEqual(session, Constants.SessionId);
        Assert.Equal(Constants.SessionId, (string)Collected("session_start")[2]["session_id"]!);
        await WaitFor(() => Screen.Render().Contains("WE'LL BE BACK SOON!"));
    }

    [Fact]
    public async Task Maintenance_shows_its_view_restart_checks_again_and_socials_open_their_network()
    {
        // The file is written before launch so that the first check already reads "true".
        File.WriteAllText(Maintenance, "true");
        await StartAppAsync();
        var shown = Screen.Render();
        Assert.Contains("WE'LL BE BACK SOON!", shown);
        Assert.DoesNotContain("<web view", shown);
        await WaitFor(() => Collected("screen_view").Length == 1);
        Assert.Equal("MAINTENANCE", (string)Collected("screen_view")[0]["screen_name"]!);

        // Tapping the x.png icon logs a Twitter social_click and opens the network's page on the
        // device.
        Screen.Tap("x.png");
        await WaitFor(() => Collected("social_click").Length == 1);
        Assert.Equal("Twitter", (string)Collected("social_click")[0]["properties"]!["type"]!);
        Assert.Equal("https://x.com/examplefootball", Android.AndroidDevice.OpenedUrls[^1]);

        File.WriteAllText(Maintenance, "false");
        // ConsentStart is set before the restart because the restart shows the web view and so
        // starts the consent SDK. Until that start finishes, the button stays disabled and busy.
        var consent = ConsentStart();
        Screen.Tap("RESTART APP");
        Assert.Contains("[] (disabled)", Screen.Render());
        Assert.Contains("(busy)", Screen.Render());
        await WaitFor(() => Collected("restart_app").Length == 1);
        await WaitFor(() => Screen.Render().Contains("<web view"));
        // Only the maintenance screen logged a screen_view; the restart adds none.
        Assert.Single(Collected("screen_view"));
        await WaitFor(consent);
    }

    [Fact]
    public async Task Web_view_keeps_instagram_and_twitter_embeds_and_opens_other_links_outside()
    {
        await StartAppAsync();
        var web = Screen.Root!.GetVisualTreeDescendants().OfType<BlazorWebView>().Single();

        // The two embed addresses stay in the web view, while other paths on the same host and
        // other hosts open externally through the device.
        Assert.Equal(UrlLoadingStrategy.OpenInWebView, await web.LoadUrlAsync(new Uri("https://www.instagram.com/embed.js")));
        Assert.Equal(UrlLoadingStrategy.OpenInWebView, await web.LoadUrlAsync(new Uri("https://platform.twitter.com/embed/x")));
        Assert.Equal(UrlLoadingStrategy.OpenExternally, await web.LoadUrlAsync(new Uri("https://www.instagram.com/p/1")));
        Assert.Equal(UrlLoadingStrategy.OpenExternally, await web.LoadUrlAsync(new Uri("https://example.com/embed")));
        Assert.Equal("https://example.com/embed", Android.AndroidDevice.OpenedUrls[^1]);
    }

    [Fact]
    public async Task Window_activation_resets_the_drawer_flag()
    {
        var host = await StartAppAsync();
        host.Sleep();
        Preferences.Default.Set("DrawerHasOpened", true);

        // Activating the window clears the DrawerHasOpened flag set after sleeping.
        host.Activity.MauiWindow!.Activated();

        Assert.False(Preferences.Default.Get("DrawerHasOpened", true));
    }

    [Fact]
    public async Task Unreachable_api_means_no_maintenance()
    {
        await Server.DisposeAsync();
        // API port 0 takes a free port, so nothing listens on 5071. The app's check fails and is
        // treated as no maintenance, even though the file says "true".
        Server = await StubServer.StartAsync(5072, 0);
        Server.MaintenanceFile = Maintenance;
        File.WriteAllText(Maintenance, "true");

        await StartAppAsync();

        Assert.Contains("<web view", Screen.Render());
    }
}
