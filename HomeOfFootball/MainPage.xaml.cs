using DalneRio.Controls.BannerAdView;
using DalneRio.API;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebView;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Layouts;
using System.Net.Http;
using BlazorApplicationInsights.Interfaces;
using HomeOfFootball.Services;
using HomeOfFootball.Views;
using brirera.UI.Services.Interfaces;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using cmp;
using Page = Microsoft.Maui.Controls.Page;
#if ANDROID
using Microsoft.Maui.Platform;
#endif

namespace HomeOfFootball
{
    public partial class MainPage : ContentPage
    {
        private const string NavBarAdId = "/YOUR_DALNERIO_APP_ID/mid1";
        private const string PredictionAdId = "/YOUR_DALNERIO_APP_ID/banner";
        private const string NumberOfTimesAppOpenedKey = "numberOfTimesAppOpened";
        private readonly Microsoft.Extensions.Logging.ILogger<BannerAdListener> _bannerAdLogger;
        private readonly Microsoft.Extensions.Logging.ILogger<MainPage> _logger;
        private readonly IConfiguration _config;
        private readonly IHttpClientFactory _factory;
        private readonly IEventService _eventService;
        private BlazorWebView _blazorWebView = null!;
        private bool _sendMaintenanceViewEvent = true;

        public MainPage(IConfiguration config, IHttpClientFactory factory, IEventService eventService)
        {
            InitializeComponent();
            _config = config;
            _factory = factory;
            _logger = IPlatformApplication.Current?.Services.GetService<Microsoft.Extensions.Logging.ILogger<MainPage>>();
            _bannerAdLogger = IPlatformApplication.Current?.Services.GetService<Microsoft.Extensions.Logging.ILogger<BannerAdListener>>();
            _eventService = eventService;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await SetupApp();
        }

        public async Task SetupApp()
        {
            var isAppUnderMaintenance = await IsAppUnderMaintenance();
            if (isAppUnderMaintenance)
            {
                if (_sendMaintenanceViewEvent)
                {
                    _eventService.SetScreenNameAndSendScreenViewEvent("MAINTENANCE");
                    _sendMaintenanceViewEvent = false;
                }
                MaintenanceView.EventService = _eventService;
                MaintenanceView.Logger = _logger;
                MaintenanceView.IsVisible = true;
                if (_blazorWebView is not null)
                {
                    AbsoluteLayout.Children.Remove(_blazorWebView);
                    _blazorWebView = null!;
                }
            }
            else
            {
                if (_blazorWebView is null)
                {
                    CreateBlazorWebView();
                }
                MaintenanceView.IsVisible = false;
            }
        }

        private void CreateBlazorWebView()
        {
            _blazorWebView = new BlazorWebView { HostPage = "wwwroot/index.html", IsVisible = true };
            _blazorWebView.RootComponents.Add(new RootComponent { Selector = "#app", ComponentType = typeof(Main) });
            Microsoft.Maui.Controls.AbsoluteLayout.SetLayoutBounds(_blazorWebView, new Rect(0, 0, 1, 1));
            Microsoft.Maui.Controls.AbsoluteLayout.SetLayoutFlags(_blazorWebView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.Children.Insert(0, _blazorWebView);
            SetUpEvents(_blazorWebView);
            SetUpCmp();
        }

        private void SetUpEvents(BlazorWebView blazorWebView)
        {
            blazorWebView.BlazorWebViewInitializing += BlazorWebViewInitializing;
            blazorWebView.BlazorWebViewInitialized += BlazorWebViewInitialized;
            blazorWebView.UrlLoading += WebView_UrlLoading;
            Loaded -= MainPageLoaded;
            Loaded += MainPageLoaded;
        }

        private void SetUpCmp()
        {
            int numberOfTimesAppOpened = Preferences.Default.Get(NumberOfTimesAppOpenedKey, 1);
            switch (numberOfTimesAppOpened)
            {
                case 1:
                case >= 3:
                    App.SolviTroVm = new SolviTroMainPageViewModel(SolviTroSettings(_config));
                    break;
                case 2:
                    if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
                    {
                        App.ShowNativeTrackingPrompt = true;
                    }
                    break;
            }
            ++numberOfTimesAppOpened;
            Preferences.Default.Set(NumberOfTimesAppOpenedKey, numberOfTimesAppOpened);
        }

        private async Task<bool> IsAppUnderMaintenance()
        {
            try
            {
                using var client = _factory.CreateClient("api");
                var response = await client.GetAsync($"{_config["ApiEndpoint"]}/maintenance-status");
                return bool.Parse(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex?.Message ?? "something went wrong in Mainpage: IsAppUnderMaintenance");
                return false;
            }
        }

        private static LORRELIX.SolviTroSDK.MainUI.Models.SolviTroSettings SolviTroSettings(IConfiguration config)
        {
            var settings = new LORRELIX.SolviTroSDK.MainUI.Models.SolviTroSettings();
            if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
            {
                settings.StorageLocation = config["IosOTStorageLocation"];
                settings.DomainIdentifier = config["IosOTDomainIdentifier"];
                settings.ApiVersion = config["IosOTApiVersion"];
            }
            else if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                settings.StorageLocation = config["AndroidOTStorageLocation"];
                settings.DomainIdentifier = config["AndroidOTDomainIdentifier"];
                settings.ApiVersion = config["AndroidOTApiVersion"];
            }
            settings.LanguageCode = config["OTLanguageCode"];
            settings.DomainDataUrl = config["OTDomainDataUrl"];

            return settings;
        }

        private void BlazorWebViewInitializing(object? sender, BlazorWebViewInitializingEventArgs e)
        {
        }

        private void BlazorWebViewInitialized(object? sender, BlazorWebViewInitializedEventArgs e)
        {
#if ANDROID
            if (e.WebView.Context?.GetActivity() is not AndroidX.Activity.ComponentActivity componentActivity)
            {
                throw new InvalidOperationException($"The permission-managing WebChromeClient requires that the current activity be a '{nameof(AndroidX.Activity.ComponentActivity)}'.");
            }

            e.WebView.Settings.MediaPlaybackRequiresUserGesture = false;
#endif
        }

        private async void MainPageLoaded(object? sender, EventArgs e)
        {
            if (Microsoft.Maui.ApplicationModel.Platform.CurrentActivity is null)
            {
                // Wait until the main activity of the app is fully configured to initialize Ad SDK
                await Microsoft.Maui.ApplicationModel.Platform.WaitForActivityAsync();
            }
            var settings = new Settings(true);
            DalneRioAds.Initialize("YOUR_DALNERIO_APP_ID", settings, OnAdSDKInitialized);
        }

        private void OnAdSDKInitialized(InitializationStatus initializationStatus)
        {
            CreateNavBarBanner();
            CreatePredictionBanner();
        }

        private void WebView_UrlLoading(object? sender, UrlLoadingEventArgs e)
        {
            if (e.Url.ToString().Contains("embed"))
            {
                if (e.Url.ToString().Contains("instagram") || e.Url.ToString().Contains("twitter"))
                {
                    e.UrlLoadingStrategy = UrlLoadingStrategy.OpenInWebView;
                }
            }
        }

        private void CreateNavBarBanner()
        {
            Microsoft.Maui.Controls.AbsoluteLayout.SetLayoutFlags(NavBarBanner, AbsoluteLayoutFlags.XProportional);
            Microsoft.Maui.Controls.AbsoluteLayout.SetLayoutBounds(NavBarBanner, new Rect(0.5, AbsoluteLayout.Height - App.NavigationBarHeight - 119, 320, 50));
            NavBarBanner.PlacementId = NavBarAdId;
            NavBarBanner.SetBannerAdListener(new BannerAdListener(NavBarBanner, _bannerAdLogger));
            NavBarBanner.Load(AdSize.Banner);
        }

        public void CreatePredictionBanner()
        {
            Microsoft.Maui.Controls.AbsoluteLayout.SetLayoutFlags(PredictionBanner, AbsoluteLayoutFlags.XProportional);
            Microsoft.Maui.Controls.AbsoluteLayout.SetLayoutBounds(PredictionBanner, new Rect(0.5, AbsoluteLayout.Height - App.NavigationBarHeight - 74, 320, 50));

            PredictionBanner.PlacementId = PredictionAdId;
            PredictionBanner.SetBannerAdListener(new BannerAdListener(PredictionBanner, _bannerAdLogger));
        }

        public void LoadPredictionBanner()
        {
            PredictionBanner.Load(AdSize.Banner);
        }

        public void ShowNavBarAd()
        {
            // Android crashes if I try to access UI element of the page from the WebView's thread
            Dispatcher.Dispatch(() => NavBarBanner.IsVisible = true);
        }

        public void HideNavBarAd()
        {
            // Android crashes if I try to access UI element of the page from the WebView's thread
            Dispatcher.Dispatch(() => NavBarBanner.IsVisible = false);
        }
        public void ReloadNavBarAd() => NavBarBanner?.ForceRefresh();

        public void ShowPredictionAd()
        {
            // Android crashes if I try to access UI element of the page from the WebView's thread
            Dispatcher.Dispatch(() => PredictionBanner.IsVisible = true);
        }

        public void HidePredictionAd()
        {
            // Android crashes if I try to access UI element of the page from the WebView's thread
            Dispatcher.Dispatch(() => PredictionBanner.IsVisible = false);
        }
    }
}
