using cmp;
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
        Preferences.Default.Clear();
        var profiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SOLVITRO", "Profiles");
        if (Directory.Exists(profiles)) Directory.Delete(profiles, true);
        Directory.CreateDirectory(profiles);
        await MopupService.Instance.PopAllAsync();
        Screen.Root = null;
        VendorsDataModel.RestartVendorListValues = true;
        SdkListDataModel.RestartSdkListValues = true;
    }

    public async Task DisposeAsync()
    {
        await MopupService.Instance.PopAllAsync();
        await _server.DisposeAsync();
    }

    /// <summary>The app's start of the consent UI: the view model, then the banner once the data is ready.</summary>
    async Task StartAsync()
    {
        _vm = new SolviTroMainPageViewModel(new SolviTroSettings { DomainDataUrl = _server.Url + "/bannersdk/v2/applicationdata", LanguageCode = "en" });
        await WaitFor(() => Sdk.dataForBanner != null && MopupService.Instance.PopupStack.Count > 0);
    }

    static async Task WaitFor(Func<bool> done)
    {
        for (var i = 0; i < 100 && !done(); i++) await Task.Delay(50);
        Assert.True(done());
    }

    static string Shown => Screen.Render();

    [Fact]
    public async Task Banner_opens_on_start_with_the_data_texts_and_accept_all_stores_the_choice()
    {
        await StartAsync();

        var banner = Assert.IsType<BannerPage>(Assert.Single(MopupService.Instance.PopupStack));
        Assert.Contains("We value your privacy", Shown);
        Assert.Contains("We and our 2 partners use data.", Shown);
        Assert.Contains(banner.ViewModel.DescriptionTextFormatted.Spans, s => s.Text == "2" && s.FontAttributes == FontAttributes.Bold);
        Assert.Contains("[Accept All]", Shown);

        Screen.Tap("Accept All");

        Assert.Empty(MopupService.Instance.PopupStack);
        await WaitFor(() => !Sdk.showBanner);
        Assert.Equal(1, Sdk.getConsentStatusForCategory("C0002"));
        Assert.True(VendorsDataModel.RestartVendorListValues);
    }
}
