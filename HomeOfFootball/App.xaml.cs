/*
 * Works out a user id at first start, then records session start and end analytics as the app
 * starts, sleeps and resumes. The id comes from a stored profile token, else a stored guest id,
 * else a newly made id saved as the guest id. Constants.LastActiveTimestamp is shared by the
 * lifecycle methods: OnSleep uses it to measure time spent, and OnResume uses it to measure time
 * away. A gap of more than 120 seconds starts a new session id.
 */
using cmp;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using brirera.Analytics.Client;
using brirera.UI;
using brirera.UI.Services.Interfaces;
using brirera.Common.IdentityModels.ApplicationModels;
using brirera.UI.Components.Feed.Media;
using Microsoft.Maui;

namespace HomeOfFootball;

public partial class App : Microsoft.Maui.Controls.Application
{
    public static SolviTroMainPageViewModel SolviTroVm;

    private readonly AnalyticsClient _analyticsClient;
    private readonly IEventService _eventService;
    private readonly ILogger<App> _logger;
    private bool _isStarted;

    public App(AnalyticsClient analyticsClient, IEventService eventService, ILogger<App> logger, IConfiguration config, IHttpClientFactory factory)
    {
        _analyticsClient = analyticsClient;
        _eventService = eventService;
        _logger = logger;
        InitializeComponent();
        MainPage = new MainPage(config, factory, _eventService);
    }

    public static int StatusBarHeight { get; set; }
    public static int NavigationBarHeight { get; set; }
    public static bool ShowNativeTrackingPrompt { get; set; }
    public static bool ShowSolviTroBanner { get; set; }
    public static int KeyBoardHeight { get; set; }
    public static float ScreenDensity { get; set; }
    
    protected override void OnStart()
    {
        base.OnStart();

        // Guarded so the id lookup and the start event run only once per App instance, even if
        // OnStart is raised again.
        if (!_isStarted)
        {
            try
            {
                string id = null;

                // The "profile" preference holds a JSON string whose value is a Base64 token;
                // decoding that token gives UTF-8 JSON for a UserProfile.
                var userProfileString = Microsoft.Maui.Storage.Preferences.Default.Get<string>("profile", null);
                if (userProfileString != null)
                {
                    string token = System.Text.Json.JsonSerializer.Deserialize<string>(userProfileString)!;

                    if (!string.IsNullOrEmpty(token))
                    {
                        var profileJson = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(token));
                        var profile = System.Text.Json.JsonSerializer.Deserialize<UserProfile>(profileJson);

                        if (profile != null)
                        {
                            id = profile.Id;
                        }
                    }
                }

                // With no usable profile, a guest id stored as a JSON string is used.
                if (id == null)
                {
                    var guestId = Microsoft.Maui.Storage.Preferences.Default.Get<string>("guest", null);
                    if (guestId != null)
                    {
                        id = System.Text.Json.JsonSerializer.Deserialize<string>(guestId);
                    }
                }

                // When neither id exists, a new one is saved as the guest id, so later launches
                // reuse it.
                if (id == null)
                {
                    id = brirera.Common.ObjectId.GenerateNewId();
                    Microsoft.Maui.Storage.Preferences.Default.Set("guest", System.Text.Json.JsonSerializer.Serialize(id));
                }

                Constants.UserId = id!;
            }
            catch (Exception ex)
            {
                // A bad token or bad JSON lands here; Constants.UserId is left as it was, and
                // startup still records the session.
                _logger.LogWarning(ex, "Exception while obtaining user id during startup");
            }

            // The time spent until the next sleep is measured from this timestamp.
            Constants.LastActiveTimestamp = DateTime.UtcNow;

            _analyticsClient.Collect(Constants.DeviceId, EventId.SessionStarted, Constants.SessionId, string.Empty, Constants.UserId);
            
            Microsoft.Maui.Storage.Preferences.Default.Set("DrawerHasOpened", false);
            
            _isStarted = true;
        }
    }

    protected override void OnSleep()
    {
        base.OnSleep();

        // Time spent is counted from the last start or resume. If that was 330.4 seconds ago, 330
        // is sent, because Convert.ToInt32 rounds to the nearest whole number.
        _analyticsClient.Collect(Constants.DeviceId, EventId.SessionEnded, Constants.SessionId, string.Empty, Constants.UserId, new EventItemProperties()
        {
            {
                "time_spent_seconds",
                Convert.ToInt32(DateTime.UtcNow.Subtract(Constants.LastActiveTimestamp).TotalSeconds)
            }
        });

        // From here the timestamp marks the sleep, so OnResume measures the time away.
        Constants.LastActiveTimestamp = DateTime.UtcNow;
    }
    
    protected override void OnResume()
    {
        base.OnResume();

        // Away 150 seconds gives a new session id and mutes ViralComponent. Away 90 seconds keeps
        // the old id, so the SessionStarted event below reuses it.
        if (DateTime.UtcNow.Subtract(Constants.LastActiveTimestamp).TotalSeconds > 120)
        {
            Constants.SessionId = Guid.NewGuid().ToString();
            ViralComponent.IsMuted = true;
        }

        Constants.LastActiveTimestamp = DateTime.UtcNow;

        // The flag is also reset in OnStart and on window activation, so it starts each visit as
        // false.
        Microsoft.Maui.Storage.Preferences.Default.Set<bool>("DrawerHasOpened", false);
        
        _analyticsClient.Collect(Constants.DeviceId, EventId.SessionStarted, Constants.SessionId, string.Empty, Constants.UserId);

        // Runs on the thread pool and is not awaited, so the event is sent about 250 ms after
        // OnResume returns.
        Task.Run(async () =>
        {
            await Task.Delay(250);
            _eventService.SendEvent(EventId.TrackNotificationResume);
        });

        (Microsoft.Maui.Controls.Application.Current?.MainPage as MainPage)?.SetupApp();

        IEventService.Resume();
    }

    protected override Microsoft.Maui.Controls.Window CreateWindow(IActivationState? activationState)
    {
        var window = base.CreateWindow(activationState);
        
        // The handler is added to every window this method creates.
        window.Activated += (s, e) =>
        {
            Microsoft.Maui.Storage.Preferences.Default.Set<bool>("DrawerHasOpened", false);
        };
        
        return window;
    }
}
