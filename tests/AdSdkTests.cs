/*
 * Exercises the ad SDK's MAUI surface: initialization callbacks, the banner view's lifecycle,
 * interstitial and rewarded ads, and targeting preferences. Each test records listener calls or
 * events as short strings and compares the whole sequence in one assertion. Where the network side
 * matters, it also checks the shared AdNetwork.Requests log. That log keeps entries from every
 * test, so each test uses its own placement id and reads only the entries that contain it.
 */
using AdNetwork = Com.Zallatia.Dalnerio.Maui.AdNetwork;
using DalneRio.API;
using DalneRio.API.Rewarded;
using DalneRio.Controls.BannerAdView;
using Microsoft.Maui.Platform;
using Xunit;
using Location = DalneRio.API.Location;

namespace Tests;

public class AdSdkTests
{
    /// <summary>
    /// Each callback adds one string, and failures carry the error code (plus the message for load
    /// failures), so a single Assert.Equal checks both order and content.
    /// </summary>
    sealed class Listener : IMauiBannerAdListener
    {
        public List<string> Calls { get; } = new();
        public void OnBannerDidLoad() => Calls.Add("load");
        public void OnBannerDidFailed(DalneRioError e) => Calls.Add($"failed {e.ErrorCode} {e.Message}");
        public void OnAdClicked() => Calls.Add("clicked");
        public void OnBannerDidRefresh() => Calls.Add("refresh");
        public void OnBannerDidFailToRefresh(DalneRioError e) => Calls.Add($"refresh failed {e.ErrorCode}");
    }

    /// <summary>
    /// Builds a MAUI app whose only added handler maps BannerAdView to BannerAdViewHandler, then
    /// attaches the view to it through ToHandler. A null placement leaves PlacementId unset, which
    /// the missing-placement test depends on.
    /// </summary>
    static BannerAdView NewBanner(string? placement, Listener listener)
    {
        var app = MauiApp.CreateBuilder()
            .ConfigureMauiHandlers(h => h.AddHandler(typeof(BannerAdView), typeof(BannerAdViewHandler)))
            .Build();
        var view = new BannerAdView();
        view.ToHandler(new MauiContext(app.Services));
        if (placement != null) view.PlacementId = placement;
        view.SetBannerAdListener(listener);
        return view;
    }

    /// <summary>
    /// This is a plain substring match, so "/app-1/pref" would also match "/app-1/pref-inter". The
    /// preference test passes "/app-1/pref " with a trailing space to keep the two apart.
    /// </summary>
    static string[] Requests(string placement) => AdNetwork.Requests.Where(r => r.Contains(placement)).ToArray();

    [Fact]
    public void Initialize_reports_the_adapters_then_the_finished_sdk()
    {
        var maps = new List<Dictionary<string, AdapterStatus>>();

        // The callback fires twice. The first map holds the three format adapters and the second
        // holds only the finished "DalneRio" entry.
        DalneRioAds.Initialize("app-1", new Settings(true), status => maps.Add(status.GetAdapterStatusMap()));

        Assert.Equal(2, maps.Count);
        Assert.Equal(["Banner", "Interstitial", "Rewarded"], maps[0].Keys.Order());
        Assert.All(maps[0].Values, s => Assert.Equal(AdapterState.Ready, s.InitializationState));
        Assert.Equal(AdapterState.Ready, Assert.Single(maps[1], kv => kv.Key == "DalneRio").Value.InitializationState);
    }

    [Fact]
    public void A_failed_initialization_is_logged_and_called_back_as_not_ready()
    {
        var maps = new List<Dictionary<string, AdapterStatus>>();
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output is redirected so the logged error line can be checked. The finally
        // restores the original writer even if Initialize throws.
        Console.SetOut(log);
        try { DalneRioAds.Initialize("", new Settings(false), status => maps.Add(status.GetAdapterStatusMap())); }
        finally { Console.SetOut(stdout); }

        // The nested Single calls require exactly one callback whose map has exactly one entry.
        var failure = Assert.Single(Assert.Single(maps)).Value;
        Assert.Equal((AdapterState.NotReady, "App id is missing"), (failure.InitializationState, failure.Description));
        Assert.Contains("E/DalneRioClient_Android: App id is missing", log.ToString());
    }

    [Fact]
    public async Task Banner_loads_throttles_force_refreshes_and_is_destroyed()
    {
        var listener = new Listener();
        var banner = NewBanner("/app-1/mid1", listener);

        // The second Load and the ForceRefresh both come within the throttle window, so each one
        // fails with code 1 and sends nothing to the network.
        banner.Load(AdSize.Banner);
        banner.Load(AdSize.Banner);
        banner.ForceRefresh();
        Assert.Equal(["load", "failed 1 Banner ad already loaded", "failed 1 Banner ad already loaded"], listener.Calls);

        // Waiting 3.1 seconds outlasts the refusal window, so this ForceRefresh succeeds and the
        // listener's last call is a fresh "load".
        await Task.Delay(3100);
        banner.ForceRefresh();
        banner.StartRefresh();
        banner.StopRefresh();
        banner.Destroy();

        Assert.Equal("load", listener.Calls[^1]);
        // The slice strips the "banner /app-1/mid1 " prefix and leaves only the action. The
        // accepted ForceRefresh appears as "destroy" followed by "load Banner", and the refused
        // calls leave no entry.
        Assert.Equal(["load Banner", "destroy", "load Banner", "start refresh", "stop refresh", "destroy"],
            Requests("/app-1/mid1").Select(r => r["banner /app-1/mid1 ".Length..]));
    }

    [Fact]
    public void Banner_without_placement_fails_with_the_networks_error()
    {
        var listener = new Listener();
        var banner = NewBanner(null, listener);

        // With no PlacementId the load fails at once with code 2; the size passed plays no part in
        // this.
        banner.Load(AdSize.MediumRectangle);

        Assert.Equal(["failed 2 Placement id is missing"], listener.Calls);
    }

    [Fact]
    public void Interstitial_loads_shows_and_closes_or_fails_without_placement()
    {
        var events = new List<string>();
        var ad = new InterstitialAd("/app-1/inter");
        ad.OnInterstitialDidLoaded += (s, _) => events.Add("loaded");
        ad.OnInterstitialDidShown += (s, _) => events.Add("shown");
        ad.OnInterstitialClicked += (s, _) => events.Add("clicked");
        ad.OnInterstitialDisappear += (s, _) => events.Add("disappear");
        ad.OnInterstitialDidFail += (s, e) => events.Add($"fail {e.ErrorCode} {e.Message}");

        // Show alone produces "shown", "clicked" and "disappear" in that order. The empty
        // placement then fails on Load with code 2.
        ad.Load();
        ad.Show();
        ad.Destroy();
        var failing = new InterstitialAd("");
        failing.OnInterstitialDidFail += (s, e) => events.Add($"fail {e.ErrorCode} {e.Message}");
        failing.Load();

        Assert.Equal(["loaded", "shown", "clicked", "disappear", "fail 2 Placement id is missing"], events);
        Assert.Contains("interstitial /app-1/inter destroy", AdNetwork.Requests);
    }

    [Fact]
    public void Rewarded_video_grants_its_reward_or_reports_an_error()
    {
        var events = new List<string>();
        var ad = new RewardedVideoAd("/app-1/rewarded");
        ad.OnRewardedVideoAdLoaded += (s, _) => events.Add("loaded");
        ad.OnRewardedVideoAdAppeared += (s, _) => events.Add("appeared");
        ad.OnRewardedVideoAdClicked += (s, _) => events.Add("clicked");
        ad.OnUserRewardEarned += (s, r) => events.Add($"reward {r.Amount}");
        ad.OnRewardedVideoAdClosed += (s, _) => events.Add("closed");
        ad.OnRewardedVideoAdError += (s, e) => events.Add($"error {e.ErrorCode}");

        // Show before Load reports error 3 and nothing else. After Load, one Show runs appeared,
        // clicked, a reward of 10 and closed.
        ad.Show();
        ad.Load();
        ad.Show();

        Assert.Equal(["error 3", "loaded", "appeared", "clicked", "reward 10", "closed"], events);
    }

    [Fact]
    public void Preference_reaches_the_network_with_banner_and_interstitial_loads()
    {
        var preference = new Preference();
        preference.SetAge(30);
        preference.SetGender(Gender.Female);
        preference.SetLocation(new Location(Location.GPS_PROVIDER) { Latitude = 52.1, Longitude = 4.3 }, 1);
        preference.SetLanguage("en");
        preference.SetKeyword("football");
        preference.SetContentUrl("https://example.invalid/match");
        // This is the network's rendering of the preference. The location shows its provider and
        // coordinates, and "consent=1" is the second argument passed to SetLocation.
        const string sent = "[age=30, gender=Female, location=gps(52.1,4.3), consent=1, language=en, keyword=football, contentUrl=https://example.invalid/match]";

        NewBanner("/app-1/pref", new Listener()).Load(AdSize.LargeBanner, preference);
        new InterstitialAd("/app-1/pref-inter").Load(preference);

        // Single also proves that each placement received exactly one load request.
        Assert.Equal($"banner /app-1/pref load LargeBanner {sent}", Requests("/app-1/pref ").Single());
        Assert.Equal($"interstitial /app-1/pref-inter load {sent}", Requests("/app-1/pref-inter").Single());
    }
}
