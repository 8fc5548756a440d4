/*
 * Drives the consent SDK directly against a test HTTP server, with no UI involved. Each test calls
 * StartSDK with a data URL, then makes banner, preference-center, SDK and vendor calls. It checks
 * consent states, the stored profile file, preferences and the consent records the server
 * received. InitializeAsync starts a new server and wipes preferences and profiles before
 * subscribing to the SDK event. DisposeAsync unsubscribes again. The SDK is one shared instance,
 * so isolation rests on FreshInstall and on the assembly-wide setting that runs one test at a
 * time.
 */
using Microsoft.Maui.Storage;
using Newtonsoft.Json.Linq;
using SolviTro;
using Stubs.Servers;
using Xunit;

namespace Tests;

public class ConsentEngineTests : IAsyncLifetime
{
    /// <summary>
    /// All tests use this one shared instance, which is why InitializeAsync resets isDarkMode: the
    /// dark mode test sets it to true.
    /// </summary>
    static CMPSDK Sdk => CMPSDK.sharedInstance;
    StubServer _server = null!;
    /// <summary>
    /// Holds every event the SDK raises during one test. The tests look in it for the ready event
    /// and the preference-center-closed event.
    /// </summary>
    readonly List<SolviTroEventArgs> _events = new();

    public async Task InitializeAsync()
    {
        _server = await StubServer.StartAsync();
        TestDevice.FreshInstall();
        Sdk.isDarkMode = false;
        // Subscribed after FreshInstall so the list only holds events from this test's calls. It
        // is removed in DisposeAsync so the shared SDK stops calling into a finished test
        // instance.
        Sdk.SolviTroEventsSubscription += OnEvent;
    }

    public async Task DisposeAsync()
    {
        Sdk.SolviTroEventsSubscription -= OnEvent;
        await _server.DisposeAsync();
    }

    void OnEvent(object? sender, SolviTroEventArgs e) => _events.Add(e);

    // The parameters as ZalsaLix.SetupSDKParameters passes them from SolviTroSettings.ToDictionary().
    Task<UploadToCMPCallbackPayload> Start(string path = "/bannersdk/v2/applicationdata", string? apiVersion = null)
    {
        // Leaving apiVersion out when it is null means most tests send only the URL and language,
        // and only the version test chooses one.
        var parameters = new Dictionary<string, string> { ["domaindata_url"] = _server.Url + path, ["languageCode"] = "en" };
        if (apiVersion != null) parameters["apiVersion"] = apiVersion;
        // A failure comes back in the payload's hasException and exception rather than as a thrown
        // exception, as the failing-URL test shows.
        return Sdk.StartSDK(parameters, null);
    }

    /// <summary>
    /// Looks a group up by CustomGroupId. First throws for an absent id, so a missing group fails
    /// the test instead of yielding null.
    /// </summary>
    static JObject Group(string id) => (JObject)Sdk.dataForPreferenceCenter["groups"]!.First(g => (string)g["CustomGroupId"]! == id);

    static async Task WaitFor(Func<bool> done)
    {
        // Polls up to 100 times at 50 ms, about 5 seconds, for work the SDK finishes in the
        // background. On timeout it returns silently, so the assertion that follows reports the
        // failure.
        for (var i = 0; i < 100 && !done(); i++) await Task.Delay(50);
    }

    [Fact]
    public async Task Start_builds_the_banner_groups_and_vendors_and_shows_the_banner_on_a_fresh_install()
    {
        var result = await Start();

        // The exception text is used as the failure message, so a failed start shows its cause.
        Assert.False(result.hasException, result.exception?.ToString());
        Assert.Contains(_events, e => e.eventName == SolviTroEvent.EventNamesEnum.otConsentDataIsReady);
        Assert.Equal("We value your privacy", (string)Sdk.dataForBanner["bannerTitle"]!);
        // The bold tag around the partner count stays in the banner text. The UI tests check that
        // it renders as a bold span.
        Assert.Equal("We and our <b>2</b> partners use data.", (string)Sdk.dataForBanner["descriptionText"]!);
        // C0005 is C0004's single child: C0004 is the parent with ChildernCount 1, the key spelled
        // as the data spells it. C0001 is read-only.
        Assert.Equal(["C0001", "C0002", "C0004", "C0005"], Sdk.dataForPreferenceCenter["groups"]!.Select(g => (string)g["CustomGroupId"]!));
        Assert.True((bool)Group("C0004")["IsParent"]!);
        Assert.Equal(1, (int)Group("C0004")["ChildernCount"]!);
        Assert.False((bool)Group("C0005")["IsParent"]!);
        Assert.True((bool)Group("C0001")["IsReadOnly"]!);
        Assert.Equal(["755", "812", "g-89"], Sdk.dataForVendorList["vendors"]!.Select(v => (string)v["id"]!));
        // The logo ends up as a file on the device, and its path is stored for the preference
        // center.
        Assert.True(File.Exists((string)Sdk.dataForPreferenceCenter["logoLocalPathForPC"]!));
        Assert.True(Sdk.showBanner);
    }

    [Fact]
    public async Task Accept_all_stores_every_group_logs_the_consent_and_hides_the_banner_on_the_next_start()
    {
        await Start();

        Sdk.bannerAccept();
        // The consent record reaches the server after bannerAccept returns, so the test waits for
        // it before counting records.
        await WaitFor(() => !_server.ConsentRecords.IsEmpty);

        Assert.All(["C0001", "C0002", "C0004", "C0005"], id => Assert.Equal(1, Sdk.getConsentStatusForCategory(id)));
        var record = Assert.Single(_server.ConsentRecords);
        // The record is keyed by the data subject ID, and after accept all every purpose in it is
        // CONFIRMED.
        Assert.Equal(Sdk.dataSubjectID, (string)record["identifier"]!);
        Assert.All(record["purposes"]!.AsArray(), p => Assert.Equal("CONFIRMED", (string)p!["TransactionType"]!));
        // A second start on the same stored profile finds the saved consent, so the banner stays
        // hidden and C0002 still reads 1.
        await Start();
        Assert.False(Sdk.showBanner);
        Assert.Equal(1, Sdk.getConsentStatusForCategory("C0002"));
    }

    [Fact]
    public async Task Reject_all_keeps_the_always_active_group_and_close_stores_no_consent()
    {
        await Start();

        // Close stores no choice: C0002 stays -1, the value for no stored consent. Only the
        // last-interaction preference changes, to BANNER_CLOSE.
        Sdk.bannerClose();
        Assert.Equal(-1, Sdk.getConsentStatusForCategory("C0002"));
        Assert.Equal("BANNER_CLOSE", Preferences.Default.Get("SolviTro_lastInteraction", ""));
        Sdk.bannerRejectAll();

        // After reject all, C0001, the read-only group, still reads 1. An id the data doesn't
        // contain, such as C9999, reads -1.
        Assert.Equal(1, Sdk.getConsentStatusForCategory("C0001"));
        Assert.All(["C0002", "C0004", "C0005"], id => Assert.Equal(0, Sdk.getConsentStatusForCategory(id)));
        Assert.Equal(-1, Sdk.getConsentStatusForCategory("C9999"));
    }

    [Fact]
    public async Task Preference_center_changes_are_staged_until_saved_or_dropped_and_children_follow_their_parent()
    {
        await Start();
        Sdk.bannerAccept();

        // Staged changes show at once through the UI-state getter, here 0. The stored status stays
        // 1 until saveChanges, and clearOnClose throws the staged change away.
        Sdk.updateConsentValueForCategoryOnChangesList("C0002", false);
        Assert.Equal(0, Sdk.getUIControlStateOrConsentStatusForCategory("C0002"));
        Sdk.clearOnClose();
        Assert.Equal(1, Sdk.getConsentStatusForCategory("C0002"));

        Sdk.updateConsentValueForCategoryOnChangesList("C0002", false);
        // Turning off C0004 also turns off its child C0005 by default. The legitimate-interest
        // toggle is staged separately and ends in uiControlState_LI.
        Sdk.updateConsentValueForCategoryOnChangesList("C0004", false);
        Sdk.updateConsentValueForCategoryLegitimateInterestOnChangesList("C0004", false);
        Sdk.saveChanges();

        Assert.Equal([1, 0, 0, 0], new[] { "C0001", "C0002", "C0004", "C0005" }.Select(Sdk.getConsentStatusForCategory));
        Assert.False((bool)Group("C0004")["uiControlState_LI"]!);
        // Saving raises RequestPreferenceCenterClosed.
        Assert.Contains(_events, e => e.eventName == SolviTroEvent.EventNamesEnum.RequestPreferenceCenterClosed);

        // With autoUpdateParentChildRelationship false, turning the parent back on leaves the
        // child C0005 at 0.
        Sdk.updateConsentValueForCategoryOnChangesList("C0004", true, autoUpdateParentChildRelationship: false);
        Sdk.saveChanges();
        Assert.Equal(0, Sdk.getConsentStatusForCategory("C0005"));
    }

    [Fact]
    public async Task Sdk_and_vendor_choices_are_stored_on_save()
    {
        await Start();

        Sdk.updateConsentValueForSDK("sdk-2", true);
        // The plural call takes a comma-separated id list, setting sdk-4 and sdk-1 to 0 here.
        // Vendor choices are checked in the stored file rather than through the API.
        Sdk.updateConsentValueForSDKs("sdk-4,sdk-1", false);
        Sdk.updateConsentValueForVendors("755,812", true);
        Sdk.updateConsentValueForGoogleVendor("g-89", false);
        Sdk.saveChanges();

        var sdks = Sdk.getAllSDKConsents();
        Assert.Equal(1, (int)sdks["sdk-2"]!);
        Assert.Equal(0, (int)sdks["sdk-4"]!);
        // The profile lives in the consent profile folder under a subfolder named by the data
        // subject ID. It stores vendor and Google vendor consents as 1 or 0 per id.
        var stored = JObject.Parse(File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SOLVITRO", "Profiles", Sdk.dataSubjectID, "profile.json")));
        Assert.Equal(1, (int)stored["consents"]!["vendors"]!["812"]!);
        Assert.Equal(0, (int)stored["consents"]!["googleVendors"]!["g-89"]!);
    }

    [Fact]
    public async Task Dark_mode_and_the_data_subject_details()
    {
        // Set before StartSDK so the banner data built by that start carries the dark colours.
        Sdk.isDarkMode = true;
        await Start();

        Assert.Equal("#DDDDDD", (string)Sdk.dataForBanner["descriptionTextColorCalculated"]!);
        var dsid = Sdk.getDsIdDetails();
        Assert.Equal(Sdk.dataSubjectID, (string)dsid["dsidValue"]!);
        Assert.Equal("Your consent ID", (string)dsid["titleText"]!);
        // The timestamp is empty because no consent has been given on this fresh install.
        Assert.Equal("", (string)dsid["timestampValue"]!);
    }

    [Fact]
    public async Task Data_before_version_6_24_takes_the_older_builders()
    {
        // Versions compare as versions, not decimals: 6.5 counts as older than 6.24 because 5 is
        // less than 24. So 6.5 gives bannerNoticeText and no descriptionText.
        await Start(apiVersion: "6.5");
        Assert.Equal("Notice", (string)Sdk.dataForBanner["bannerNoticeText"]!);
        Assert.Null(Sdk.dataForBanner["descriptionText"]);

        await Start(apiVersion: "6.24");
        Assert.NotNull(Sdk.dataForBanner["descriptionText"]);
    }

    [Fact]
    public async Task A_data_url_that_fails_is_reported_and_logged_without_the_ready_event()
    {
        // The server doesn't serve this path, so the request fails. The HttpRequestException lands
        // in the payload, a StartSDK error goes to sessionLogs, and the ready event is never
        // raised.
        var result = await Start("/no-such-document");

        Assert.True(result.hasException);
        Assert.IsType<HttpRequestException>(result.exception);
        Assert.Contains(Sdk.sessionLogs, l => l.Contains("StartSDK error"));
        Assert.DoesNotContain(_events, e => e.eventName == SolviTroEvent.EventNamesEnum.otConsentDataIsReady);
    }
}
