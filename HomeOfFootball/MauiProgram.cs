using Microsoft.Extensions.Logging;
using HomeOfFootball.Services;
using brirera.Authentication;
using brirera.Common;
using brirera.Custodian;
using brirera.UI.Services;
using brirera.UI.Services.Interfaces;
using brirera.UI;
using Microsoft.AspNetCore.Components.WebView;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Extensions.Configuration;
using System.Reflection;
using CommunityToolkit.Maui;
using Thinktecture.Blazor.WebShare;
using Microsoft.Extensions.Configuration.Json;
using Mopups.Hosting;
using brirera.Analytics.Client;
using LORRELIX.SolviTroSDK.Effects;
using Microsoft.Maui.Controls.Hosting;
using HomeOfFootball.Pages;
using Microsoft.Maui.LifecycleEvents;
using brirera.Feed;
using brirera.Match;
using brirera.Events;
using brirera.Notification;
using brirera.PredictionGame;
using brirera.Settings;
using brirera.Tournament;
using brirera.Trivia;
using brirera.User;
using BlazorApplicationInsights;
using DalneRio.Controls.BannerAdView;
using System.Text.Json;
 

namespace HomeOfFootball
{
    public static class MauiProgram
    {
        public static bool IsForeground { get; private set; }

        private static string GetAppSettingsName() => "HomeOfFootball.appsettings.json";
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .UseMopups()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("Inter-ExtraBold.ttf", "InterExtraBold");
                    fonts.AddFont("Inter-Regular.ttf", "InterRegular");
                    fonts.AddFont("Organetto-Variable.otf", "OrganettoVariable");
                    fonts.AddFont("Organetto-UltraBold.ttf", "OrganettoUltraBold");
                })
                .ConfigureLifecycleEvents(events =>
                {
                    events.AddAndroid(android => android
                        .OnResume(activity =>
                        {
                            IsForeground = true;
                        })
                        .OnStop(activity =>
                        {
                            IsForeground = false;
                        }));
                })
                .ConfigureEffects(effects =>
                {
                    effects.Add<ChangeColorSwitchEffect, ChangeColorSwitchPlatformEffect>();
                })
                .ConfigureMauiHandlers(handlers => {
                    handlers.AddHandler(typeof(BannerAdView), typeof(BannerAdViewHandler));
                })
#if WINDOWS
                .ConfigureMauiHandlers(handlers => {
                    handlers.AddHandler<BlazorWebViewHandler, CustomBlazorWebViewHandler>();
                })
#endif
                .ConfigureMauiHandlers(PageExtension.RegisterPartialViewMapper)
                .ConfigureMauiHandlers(LayoutExtension.RegisterPartialViewMapper);

            var assembly = Assembly.GetExecutingAssembly();
            using var stream = assembly.GetManifestResourceStream(GetAppSettingsName());
            var config = new ConfigurationBuilder()
                .AddJsonStream(stream!)
                .Build();
            builder.Configuration.AddConfiguration(config);
            
#if DEBUG
    		builder.Services.AddBlazorWebViewDeveloperTools();
    		builder.Logging.AddDebug();
            builder.Logging.SetMinimumLevel(LogLevel.Debug);
#endif
            builder.Services
                .AddImageSharpImageProcessing()
                .AddScoped<OneRowImageHandler>()
                .AddScoped<DalneRioService>()
                .AddScoped<FilePickerService>()
                .AddSingleton<ITimeProvider, TimeProvider>()
                .AddScoped<ILocalStorageService, MauiLocalStorageService>()
                .AddSingleton<INotificationService, MauiNotificationService>()
                .AddScoped<IFilterService, FilterService>()
                .AddScoped<IDateService, DateService>()
                .AddScoped<ISocialMediaService, SocialMediaService>()
                .AddScoped<ISidebarService, SidebarService>()
                .AddSingleton<IMatchDateService, MatchDateService>()
                .AddScoped<IWebShareService, WebShareService>()
                .AddScoped<IShareContentService, ShareContentService>()
                .AddScoped<IMauiAuthService, MauiAuthService>()
                .AddScoped<IReachAppService, ReachAppService>()
                .AddScoped<INavigationService, NavigationService>()
                .AddScoped<IAppConfigurationService, AppConfigurationService>()
                .AddScoped<ICustodianService, CustodianService>()
                .AddScoped<IOnnxService, OnnxService>()
#if ANDROID
                .AddScoped<IUpdateService, HomeOfFootball.Platforms.Android.Services.UpdateService>()
                .AddSingleton<ISaveImageToDevice, HomeOfFootball.Platforms.Android.Services.SaveImageToDevice>()
#else
                .AddScoped<IUpdateService, UpdateService>()
#endif
                .AddScoped<AuthenticationService>()
                .AddScoped<Ads, AppAds>()
                .AddScoped<IAuthentication, Authentication>()
                .AddScoped<IShareUrlHandlerService, ShareUrlHandlerService>()
                .AddScoped<INotificationHandlerService, NotificationHandlerService>()
#pragma warning disable BL0005
                .AddScoped<IScreenViewService, MauiScreenViewService>()
                .AddScoped<IEventTrackingService, MauiEventTrackingService>()
#pragma warning restore BL0005
                .AddScoped<IEventService, MauiEventService>()
                .AddScoped(sp => new HttpClient { BaseAddress = new Uri(config["WebUrl"] ?? string.Empty) })
                .AddScoped(s => new AppConfiguration
                {
                    ApiEndpoint = config["ApiEndpoint"] ?? string.Empty,
                    FeedApiEndpoint = config["FeedApiEndpoint"] ?? string.Empty,
                    TriviaApiEndpoint = config["TriviaApiEndpoint"] ?? string.Empty,
                    PredictionApiEndpoint = config["PredictionApiEndpoint"] ?? string.Empty,
                    UserApiEndpoint = config["UserApiEndpoint"] ?? string.Empty,
                    NotificationApiEndpoint = config["NotificationApiEndpoint"] ?? string.Empty,
                    TournamentApiEndpoint = config["TournamentApiEndpoint"] ?? string.Empty,
                    LoginEndpoint = config["LoginEndpoint"] ?? string.Empty,
                    MatchApiEndpoint = config["MatchApiEndpoint"] ?? string.Empty,
                    MatchLiveEventApiEndpoint = config["MatchLiveEventApiEndpoint"] ?? string.Empty,
                    ClientId = config["ClientId"] ?? string.Empty,
                    MediaUrl = config["MediaUrl"] ?? string.Empty
                })
                .AddScoped(s => new AnalyticsClient(
                    config["AnalyticsUrl"] ?? string.Empty,
                    Constants.Version,
                    Constants.Platform))
                .AddHttpClient("api", client =>
                {
                    // Force this HTTP client to use HTTP/2
                    client.DefaultRequestVersion = System.Net.HttpVersion.Version20;
                    client.DefaultVersionPolicy = HttpVersionPolicy.RequestVersionOrHigher;

                    client.DefaultRequestHeaders.Add("x-brirera-timezone", TimeZoneInfo.Local.Id);
                    client.DefaultRequestHeaders.Add("x-brirera-uid", Constants.DeviceId);
                }).ConfigurePrimaryHttpMessageHandler(() =>
                {
                    var handler = new HttpClientHandler();
                    if (handler.SupportsAutomaticDecompression)
                    {
                        handler.AutomaticDecompression =
                            System.Net.DecompressionMethods.GZip |
                            System.Net.DecompressionMethods.Deflate |
                            System.Net.DecompressionMethods.Brotli;
                    }
                    return handler;
                })
                .Services
                .AddApplicationInsightsWebAssembly(appInsightsConfig =>
                {
                    appInsightsConfig.ConnectionString = config["ApplicationInsightsConnectionString"];
                    appInsightsConfig.MaxAjaxCallsPerView = -1;
                    appInsightsConfig.EnableDebug = true;
                    appInsightsConfig.EnableAutoRouteTracking = false;
                });

            return builder.Build();
        }
    }
}
