/*
 * Drives the consent UI the way the app does. A view model built from settings starts the SDK and
 * opens the banner as a popup. Tests then act through Screen's text rendering, taps, toggles and
 * typing. They check the popups on MopupService's stack and the consent states in the SDK. Before
 * each test the fixture starts a new server and a fresh install, pops all popups, and nulls the
 * SDK's event subscriptions through reflection. It also clears Screen.Root and sets the vendor and
 * SDK list restart flags. Pages stack as popups, so PopupStack[^1] is the page in front, and Top
 * keeps only the text from the last page header on.
 */
using System.Reflection;
using cmp;
using cmp.SolviTroSDK.Helpers;
using LORRELIX.SolviTroSDK.Helpers;
using Example;
using LORRELIX.SolviTroSDK.MainUI.Models;
using LORRELIX.SolviTroSDK.MainUI.Views;
using Microsoft.Maui.Storage;
using Mopups.Services;
using SolviTro;
using Stubs.Servers;
using Xunit;

namespace Tests;

/// <summary>The consent UI (005) as the app opens it, against the engine and the stand-in server.</summary>
public class ConsentUiTests : IAsyncLifetime
{
    static CMPSDK Sdk => CMPSDK.sharedInstance;
    StubServer _server = null!;
    SolviTroMainPageViewModel _vm = null!;

    public async Task InitializeAsync()
    {
        _server = await StubServer.StartAsync();
        TestDevice.FreshInstall();
        // Popups left by an earlier test would stay on the shared stack and break the Single and
        // Empty checks.
        await MopupService.Instance.PopAllAsync();
        NewProcess();
        Screen.Root = null;
        VendorsDataModel.RestartVendorListValues = true;
        SdkListDataModel.RestartSdkListValues = true;
    }

    public async Task DisposeAsync()
    {
        await MopupService.Instance.PopAllAsync();
        await _server.DisposeAsync();
    }

    /// <summary>A fresh app process: the SDKs' static event subscriptions of earlier tests are gone.</summary>
    internal static void NewProcess()
    {
        // Both static and instance flags are given because the same lookup serves a static event
        // on ZalsaLix and an instance event on the SDK.
        const BindingFlags Field = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        // Setting an event's backing field to null drops every handler at once, including those
        // added by view models of earlier tests, which this test can't remove with -=.
        typeof(ZalsaLix).GetField(nameof(ZalsaLix.OTUI_DataIsReady), Field)!.SetValue(null, null);
        typeof(CMPSDK).GetField(nameof(CMPSDK.SolviTroEventsSubscription), Field)!.SetValue(Sdk, null);
    }

    /// <summary>The app's start of the consent UI: the view model, then the banner once the data is ready.</summary>
    async Task StartAsync()
    {
        // Constructing the view model is enough to start the SDK and open the banner. Nothing here
        // can be awaited, so the method polls until banner data exists and a popup is on the
        // stack.
        _vm = new SolviTroMainPageViewModel(new SolviTroSettings { DomainDataUrl = _server.Url + "/bannersdk/v2/applicationdata", LanguageCode = "en" });
        await WaitFor(() => Sdk.dataForBanner != null && MopupService.Instance.PopupStack.Count > 0);
    }

    static async Task WaitFor(Func<bool> done)
    {
        // Up to 300 polls of 50 ms, about 15 seconds. Unlike the engine tests' helper, this one
        // fails the test on timeout.
        for (var i = 0; i < 300 && !done(); i++) await Task.Delay(50);
        Assert.True(done());
    }

    /// <summary>
    /// Renders every stacked page as text: each page starts with a '== ' header, toggles read
    /// '(on)' or '(off)', and buttons appear in brackets, as in '[Accept All]'.
    /// </summary>
    static string Shown => Screen.Render();

    [Fact]
    public async Task Banner_opens_on_start_with_the_data_texts_and_accept_all_stores_the_choice()
    {
        await StartAsync();

        var banner = Assert.IsType<BannerPage>(Assert.Single(MopupService.Instance.PopupStack));
        Assert.Contains("We value your privacy", Shown);
        Assert.Contains("We and our 2 partners use data.", Shown);
        // The bold markup around the partner count becomes its own bold span in the formatted
        // description.
        Assert.Contains(banner.ViewModel.DescriptionTextFormatted.Spans, s => s.Text == "2" && s.FontAttributes == FontAttributes.Bold);
        Assert.Contains("[Accept All]", Shown);
        // Called before reading bannerDisplayReasonCode. On this fresh install the code reads 101.
        ZalsaLix.printBannerDisplayReason();
        Assert.Equal(101, Sdk.bannerDisplayReasonCode);

        Screen.Tap("Accept All");

        Assert.Empty(MopupService.Instance.PopupStack);
        // The popup is gone as soon as the tap returns, but showBanner only turns false later, so
        // it is polled.
        await WaitFor(() => !Sdk.showBanner);
        Assert.Equal(1, Sdk.getConsentStatusForCategory("C0002"));
        Assert.True(VendorsDataModel.RestartVendorListValues);
    }

    [Fact]
    public async Task Banner_markup_keeps_only_complete_pairs_and_the_two_thirds_layout_gives_the_banner_two_thirds()
    {
        static string[] Spans(string text)
        {
            // Runs on a worker thread with a 2 second limit, so markup that never finishes
            // building fails the test instead of hanging it.
            var build = Task.Run(() => FormatHtmlString.CreateFormattedStringFromHtmlString(text, "14", "#000000", "#0000ff"));
            Assert.True(build.Wait(TimeSpan.FromSeconds(2)));
            return build.Result.Spans.Select(s => s.Text).ToArray();
        }
        // Only complete tag pairs become spans. The unclosed anchor stays as literal text, and the
        // stray </b> in the second case stays in the first span's text.
        Assert.Equal(["See <a href=\"x\">open ", "2", " partners"], Spans("See <a href=\"x\">open <b>2</b> partners"));
        Assert.Equal(["a</b> b ", "c"], Spans("a</b> b <b>c</b>"));

        await StartAsync();
        var data = (Newtonsoft.Json.Linq.JObject)Sdk.dataForBanner.DeepClone();
        // With two_third the first row gets 1 star and the second 2 stars, so of 3 parts the
        // banner's row takes 2.
        data["layoutHeight"] = "two_third";
        var layout = new LORRELIX.SolviTroSDK.Models.BannerDataModel(data);
        Assert.Equal((new GridLength(1, GridUnitType.Star), new GridLength(2, GridUnitType.Star)), (layout.LayoutHeightFirstHalf, layout.LayoutHeightSecondHalf));
    }

    [Fact]
    public async Task Banner_reject_all_and_close_store_their_choice_and_the_policy_link_opens_the_browser()
    {
        await StartAsync();
        Screen.Tap("Privacy policy");
        // Links open through the device, which records each URL in OpenedUrls.
        Assert.Contains("https://example.invalid/privacy", Android.AndroidDevice.OpenedUrls);

        Screen.Tap("Reject All");
        await WaitFor(() => !Sdk.showBanner);
        Assert.Equal(0, Sdk.getConsentStatusForCategory("C0002"));
        Assert.Empty(MopupService.Instance.PopupStack);

        // LoadBanner reopens the banner after reject all. Close stores BANNER_CLOSE only after the
        // popup is gone, hence the wait.
        await _vm.LoadBanner();
        Screen.Tap("Close");
        Assert.Empty(MopupService.Instance.PopupStack);
        await WaitFor(() => Preferences.Default.Get("SolviTro_lastInteraction", "") == "BANNER_CLOSE");
    }

    [Fact]
    public async Task Preference_center_stages_toggles_confirm_saves_them_and_close_drops_them()
    {
        await StartAsync();
        // Before any choice the group toggles read off, and the child group Personalised ads is
        // not listed on this page.
        Screen.Tap("Cookie Settings");
        Assert.IsType<PreferenceCenterPage>(MopupService.Instance.PopupStack[^1]);
        var shown = Shown;
        Assert.Contains("Performance (off)", shown);
        Assert.Contains("Targeting (off)", shown);
        Assert.DoesNotContain("Personalised ads", shown);
        Assert.Contains(Sdk.dataSubjectID, shown);

        // The toggle only stages the change: C0002 stays -1 until Confirm My Choices saves it.
        Screen.Toggle("Performance");
        Assert.Contains("Performance (on)", Shown);
        Assert.Equal(-1, Sdk.getConsentStatusForCategory("C0002"));
        Screen.Tap("Confirm My Choices");
        Assert.Empty(MopupService.Instance.PopupStack);
        await WaitFor(() => Sdk.getConsentStatusForCategory("C0002") == 1);

        await _vm.LoadPreferenceCenter();
        Screen.Toggle("Targeting");
        // Close drops the staged Targeting toggle, so reopening shows it off again.
        Screen.Tap("Close");
        Assert.Empty(MopupService.Instance.PopupStack);
        await _vm.LoadPreferenceCenter();
        Assert.Contains("Targeting (off)", Shown);

        // Allow All saves every group, down to the child C0005.
        Screen.Tap("Allow All");
        await WaitFor(() => Sdk.getConsentStatusForCategory("C0005") == 1);
        Assert.Empty(MopupService.Instance.PopupStack);

        await _vm.LoadBanner();
        Screen.Tap("Cookie Settings");
        // Opened from the banner, closing the preference center returns to the banner. Calling
        // saveChanges directly also closes it back to the banner.
        Screen.Tap("Close");
        Assert.IsType<BannerPage>(Assert.Single(MopupService.Instance.PopupStack));
        Screen.Tap("Cookie Settings");
        Sdk.saveChanges();
        Assert.IsType<BannerPage>(Assert.Single(MopupService.Instance.PopupStack));
    }

    [Fact]
    public async Task Purpose_details_show_the_group_its_children_and_toggle_parent_and_child()
    {
        await StartAsync();
        await _vm.LoadPreferenceCenter();
        // Tapping a group's name, not its toggle, opens its purpose details with the description
        // and child groups.
        Screen.Tap("Targeting");

        Assert.IsType<PurposeDetailsPage>(MopupService.Instance.PopupStack[^1]);
        var shown = Shown;
        Assert.Contains("Ads that fit you.", shown);
        Assert.Contains("Personalised ads", shown);

        Screen.Toggle("Personalised ads");
        // Toggling a child on the details page updates the group's uiControlState in the SDK data
        // at once.
        Assert.True((bool)Sdk.dataForPreferenceCenter["groups"]!.First(g => (string)g["CustomGroupId"]! == "C0005")["uiControlState"]!);
        Screen.Tap("Personalised ads");
        Assert.IsType<PCDetailsLegalPage>(MopupService.Instance.PopupStack[^1]);
        Screen.Tap("<");
        Screen.Tap("SDK List");
        Assert.IsType<SdkListPage>(MopupService.Instance.PopupStack[^1]);
        // Shown holds every stacked page, so the text is cut from the last SdkListPage header.
        // This list holds only the opened group's SDKs.
        shown = Shown[Shown.LastIndexOf("== SdkListPage")..];
        Assert.Contains("Ads SDK", shown);
        Assert.DoesNotContain("Analytics SDK", shown);
        Screen.Tap("<");
        Screen.Tap("<");
        Assert.IsType<PreferenceCenterPage>(MopupService.Instance.PopupStack[^1]);

        // Toggling the parent in its details page carries over to the preference center after
        // going back.
        Screen.Tap("Targeting");
        Screen.Toggle("Targeting");
        Screen.Tap("<");
        Assert.Contains("Targeting (on)", Top);
    }

    static string Top => Shown[Shown.LastIndexOf("== ")..];

    /// <summary>
    /// Reads the staged vendor toggle from the SDK's vendor list data. First throws for an unknown
    /// id.
    /// </summary>
    static bool VendorOn(string id) => (bool)Sdk.dataForVendorList["vendors"]!.First(v => (string)v["id"]! == id)["vendorConsentToggleIsOn"]!;

    [Fact]
    public async Task Vendor_list_searches_filters_switches_lists_and_stages_vendor_consents_that_confirm_stores()
    {
        await StartAsync();
        await _vm.LoadPreferenceCenter();
        Screen.Tap("Vendors");
        Assert.IsType<VendorsPage>(MopupService.Instance.PopupStack[^1]);
        Assert.Contains("Ad Exchange One (off)", Top);
        Assert.Contains("Measure Co (off)", Top);

        // Search matches names without regard to case, so 'measure' finds Measure Co; an empty
        // search lists all vendors again.
        Screen.Type("measure");
        Assert.DoesNotContain("Ad Exchange One", Top);
        Screen.Type("");
        Assert.Contains("Ad Exchange One", Top);

        // A purpose filter narrows the list, and Allow all then acts only on the vendors shown.
        // Once the filter is removed, Ad Exchange One is still off and Allow all reads off again.
        Screen.Tap("Filter");
        Assert.IsType<SdkFiltersModal>(MopupService.Instance.PopupStack[^1]);
        Screen.Tap("Measure advertising performance");
        Screen.Tap("Apply");
        Assert.IsType<VendorsPage>(MopupService.Instance.PopupStack[^1]);
        Assert.DoesNotContain("Ad Exchange One", Top);
        Screen.Toggle("Allow all");
        Assert.Contains("Allow all (on)", Top);
        Assert.Contains("Measure Co (on)", Top);
        Screen.Tap("Filter");
        Screen.Tap("Measure advertising performance");
        Screen.Tap("Apply");
        Assert.Contains("Ad Exchange One (off)", Top);
        Assert.Contains("Allow all (off)", Top);

        // The Google tab lists only Google vendors. Its toggle stays staged while switching back
        // to IAB, and Confirm My Choices saves both lists.
        Screen.Tap("Google Vendors");
        Assert.Contains("Google Partner Ads (off)", Top);
        Assert.DoesNotContain("Measure Co", Top);
        Screen.Toggle("Google Partner Ads");
        Screen.Tap("IAB Vendors");
        Screen.Tap("<");
        Screen.Tap("Confirm My Choices");

        // 812 and g-89 end on, while 755, hidden when Allow all was used, stays off.
        await WaitFor(() => VendorOn("812") && VendorOn("g-89"));
        Assert.False(VendorOn("755"));
    }

    [Fact]
    public async Task Vendor_purpose_filter_also_shows_a_vendor_that_claims_the_purpose_only_under_legitimate_interest()
    {
        TestDevice.ServeEditedConsentData(_server, data =>
        {
            // The first IAB vendor, Ad Exchange One in the checks below, loses its consent
            // purposes and gets purpose 2 under legitimate interest only.
            data["vendors"]!["iab"]![0]!["purposes"] = new System.Text.Json.Nodes.JsonArray();
            data["vendors"]!["iab"]![0]!["legIntPurposes"] = new System.Text.Json.Nodes.JsonArray(2);
        });
        await StartAsync();
        await _vm.LoadVendorList();

        Screen.Tap("Filter");
        // Filtering by that purpose still lists the vendor, because legitimate-interest purposes
        // count for the filter, and drops Measure Co.
        Screen.Tap("Use limited data to select advertising");
        Screen.Tap("Apply");
        Assert.Contains("Ad Exchange One", Top);
        Assert.DoesNotContain("Measure Co", Top);
    }

    [Fact]
    public async Task Vendor_details_show_the_vendor_purposes_toggles_and_privacy_link()
    {
        await StartAsync();
        await _vm.LoadVendorList();
        // Tapping a vendor's name opens its details with purposes, retention and a privacy notice
        // link that opens the vendor's privacy URL on the device.
        Screen.Tap("Measure Co");

        Assert.IsType<VendorDetailsPage>(MopupService.Instance.PopupStack[^1]);
        var shown = Top;
        Assert.Contains("Store and/or access information on a device", shown);
        Assert.Contains("Measure content performance", shown);
        Assert.Contains("Standard retention (30 days)", shown);
        Screen.Tap("View Privacy Notice");
        Assert.EndsWith("/vendors/812/privacy", Android.AndroidDevice.OpenedUrls[^1]);
        // The details Consent toggle is staged and shown at once. Going back returns to the vendor
        // list.
        Screen.Toggle("Consent");
        Assert.Contains("Consent (on)", Top);
        Screen.Tap("<");
        Assert.IsType<VendorsPage>(MopupService.Instance.PopupStack[^1]);
    }

    [Fact]
    public async Task Sdk_list_searches_filters_and_stages_sdk_consents_that_confirm_stores()
    {
        await StartAsync();
        await _vm.LoadPreferenceCenter();
        Screen.Tap("SDK list");
        Assert.IsType<SdkListPage>(MopupService.Instance.PopupStack[^1]);
        Assert.Contains("Analytics SDK (off)", Top);
        Assert.Contains("Ads SDK (off)", Top);

        // Search and the Targeting filter each narrow the list to Ads SDK. Tapping the filter
        // again and applying removes it.
        Screen.Type("ads");
        Assert.DoesNotContain("Analytics SDK", Top);
        Screen.Type("");
        Screen.Tap("Filter");
        Screen.Tap("Targeting");
        Screen.Tap("Apply");
        Assert.Contains("Ads SDK", Top);
        Assert.DoesNotContain("Analytics SDK", Top);
        Screen.Tap("Filter");
        Screen.Tap("Targeting");
        Screen.Tap("Apply");
        // Allow all turns on every SDK shown, and turning one off sets Allow all back to off.
        // After confirm, Ads SDK (sdk-4) is stored as 1 and Analytics SDK (sdk-2) as 0.
        Screen.Toggle("Allow all");
        Assert.Contains("Ads SDK (on)", Top);
        Assert.Contains("Analytics SDK (on)", Top);
        Screen.Toggle("Analytics SDK");
        Assert.Contains("Allow all (off)", Top);
        Screen.Tap("<");
        Screen.Tap("Confirm My Choices");

        await WaitFor(() => (int)Sdk.getAllSDKConsents()["sdk-4"]! == 1);
        Assert.Equal(0, (int)Sdk.getAllSDKConsents()["sdk-2"]!);
    }
}
