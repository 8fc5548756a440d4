// Stand-in for the maker's web UI library (brirera.UI): the app's constants, the event ids, the ad
// base (keeps which ads are shown), navigation (records each route), the event service (sends each
// event through the app's AnalyticsClient), the share and notification handlers (navigate to the
// content), the update service base and the services MauiProgram registers for the web UI, which
// is not in this repo (those are empty).
using brirera.Analytics.Client;
using brirera.Common;
using brirera.UI.Models;
using brirera.UI.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace brirera.UI
{
    public static class Constants
    {
        public static string UserId { get; set; } = "";
        public static string DeviceId { get; set; } = Guid.NewGuid().ToString();
        public static string SessionId { get; set; } = Guid.NewGuid().ToString();
        public static DateTime LastActiveTimestamp { get; set; }
        public static string Version => AppInfo.Current.VersionString;
        public static string Platform => DeviceInfo.Current.Platform.ToString();
    }

    /// <summary>The app's event ids, as the analytics client knows them.</summary>
    public static class EventId
    {
        public const int SessionStarted = EventCodes.SessionStart;
        public const int SessionEnded = EventCodes.SessionEnd;
        /// <summary>The app came back to the foreground, possibly from a notification.</summary>
        public const int TrackNotificationResume = EventCodes.NotificationOpen;
    }

    /// <summary>The ad slots of the web UI; the app's subclass shows and hides the banners.</summary>
    public abstract class Ads(INavigationService navigationService, ILogger logger)
    {
        protected INavigationService Navigation { get; } = navigationService;
        protected ILogger Logger { get; } = logger;
        public bool NavBarAdShown { get; private set; }
        public bool PredictionAdShown { get; private set; }

        public virtual int NavBarAdHeight => 0;
        public virtual void ShowNavBarAd() => NavBarAdShown = true;
        public virtual void HideNavBarAd() => NavBarAdShown = false;
        public virtual void ShowPredictionAd() => PredictionAdShown = true;
        public virtual void HidePredictionAd() => PredictionAdShown = false;
        public abstract void ReloadNavBarAd();
        public abstract void ShowAds();
        public abstract void HideAds();
    }

    /// <summary>The web UI's page and layout handler mappings (nothing to map without the web UI).</summary>
    public static class PageExtension { public static void RegisterPartialViewMapper(IMauiHandlersCollection handlers) { } }
    public static class LayoutExtension { public static void RegisterPartialViewMapper(IMauiHandlersCollection handlers) { } }

    /// <summary>The soft-keyboard fix of the web view (the stand-in web view has no keyboard).</summary>
    public static class WebViewSoftInputPatch { public static void Initialize() { } }

    public static class ImageSharpServiceCollectionExtensions
    {
        public static IServiceCollection AddImageSharpImageProcessing(this IServiceCollection services) => services;
    }
}

namespace brirera.UI.Models
{
    public record Notification(string Type, bool IsContent, string? Path, string? Id, string? CampaignId = null);

    public class SaveImageToDeviceResult
    {
        public bool Result { get; set; }
        public bool OpenPermissionDrawer { get; set; }
        public bool SendGalleryNotAllowedEvent { get; set; }
        public bool SendGalleryAllowedEvent { get; set; }
        public string? NotificationText { get; set; }
    }
}

namespace brirera.UI.Components.Feed.Media
{
    public static class ViralComponent { public static bool IsMuted { get; set; } }
}

namespace brirera.UI.Services.Interfaces
{
    public static class EventIds
    {
        public const int MaintenanceRestartClick = EventCodes.RestartApp;
        public const int MaintenanceSocialClick = EventCodes.SocialClick;
    }

    public interface IEventService
    {
        void SendEvent(int eventId, EventItemProperties? properties = null, string? screenName = null);
        void SetScreenNameAndSendScreenViewEvent(string screenName);

        /// <summary>The app is in the foreground again (the events are sent as they come; nothing waits).</summary>
        static void Resume() { }
    }

    /// <summary>Each event goes through the app's analytics client with the current device, session and user ids.</summary>
    public class MauiEventService(AnalyticsClient analytics) : IEventService
    {
        string _screenName = "";

        public void SendEvent(int eventId, EventItemProperties? properties = null, string? screenName = null)
            => analytics.Collect(brirera.UI.Constants.DeviceId, eventId, brirera.UI.Constants.SessionId, screenName ?? _screenName, brirera.UI.Constants.UserId, properties ?? new());

        public void SetScreenNameAndSendScreenViewEvent(string screenName)
        {
            _screenName = screenName;
            SendEvent(EventCodes.ScreenView);
        }
    }

    public interface IAuthentication
    {
        void LoginWithFacebook(string guestId, string loginLocation);
        void LoginWithGoogle(string guestId, string loginLocation);
        void LoginWithApple(string guestId, string loginLocation);
    }

    public interface IShareUrlHandlerService { void HandleShareUrl(string url); }
    public interface INotificationHandlerService { void HandleNotification(Models.Notification notification); }

    /// <summary>A shared link opens its content: the link's path.</summary>
    public class ShareUrlHandlerService(INavigationService navigation) : IShareUrlHandlerService
    {
        public void HandleShareUrl(string url) => navigation.NavigateTo("/" + new Uri(url).GetComponents(UriComponents.Host | UriComponents.PathAndQuery, UriFormat.Unescaped));
    }

    /// <summary>A notification opens its path, else its content: /{type}/{id}. Every notification handled is kept.</summary>
    public class NotificationHandlerService(INavigationService navigation) : INotificationHandlerService
    {
        public static List<Models.Notification> Handled { get; } = new();

        public void HandleNotification(Models.Notification notification)
        {
            lock (Handled) Handled.Add(notification);
            navigation.NavigateTo(notification.Path ?? $"/{notification.Type.ToLowerInvariant()}/{notification.Id}");
        }
    }
}

namespace brirera.UI.Services
{
    public interface INavigationService
    {
        void NavigateTo(string uri);
        void NavigateToWithReplace(string uri);
    }

    /// <summary>The web UI's router: keeps every route it was sent to.</summary>
    public class NavigationService : INavigationService
    {
        public static List<string> Routes { get; } = new();
        public void NavigateTo(string uri) => Go(uri);
        public void NavigateToWithReplace(string uri) => Go(uri);
        static void Go(string uri)
        {
            lock (Routes) Routes.Add(uri);
            Console.WriteLine($"[navigate] {uri}");
        }
    }

    public interface IUpdateService { Task<bool> IsUpdateAvailable(); }

    /// <summary>The web UI's update check; the platform's subclass asks the store.</summary>
    public class UpdateService(AppConfiguration configuration, ILogger<UpdateService> logger, AuthenticationService authenticationService,
        ILocalStorageService localStorageService, INavigationService navigation, IHttpClientFactory factory) : IUpdateService
    {
        protected ILogger Logger { get; } = logger;
        public virtual Task<bool> IsUpdateAvailable() => Task.FromResult(false);
    }

    public interface ISaveImageToDevice { Task<SaveImageToDeviceResult> SaveImageFromByte(byte[] imageByte, string fileName); }

    public class AuthenticationService { }
    public interface ILocalStorageService { }
    public class MauiLocalStorageService : ILocalStorageService { }
    public class OneRowImageHandler { }
    public class DalneRioService { }
    public class FilePickerService { }
    public interface IFilterService { }
    public class FilterService : IFilterService { }
    public interface IDateService { }
    public class DateService : IDateService { }
    public interface ISocialMediaService { }
    public class SocialMediaService : ISocialMediaService { }
    public interface ISidebarService { }
    public class SidebarService : ISidebarService { }
    public interface IShareContentService { }
    public class ShareContentService : IShareContentService { }
    public interface IScreenViewService { }
    public class MauiScreenViewService : IScreenViewService { }
    public interface IEventTrackingService { }
    public class MauiEventTrackingService : IEventTrackingService { }
}

namespace brirera.Authentication { public interface IMauiAuthService { } public class MauiAuthService : IMauiAuthService { } }
namespace brirera.Custodian { public interface ICustodianService { } public class CustodianService : ICustodianService { } }
namespace brirera.Feed { public interface IOnnxService { } public class OnnxService : IOnnxService { } }
namespace brirera.Match { public interface IMatchDateService { } public class MatchDateService : IMatchDateService { } }
namespace brirera.Events { public interface IReachAppService { } public class ReachAppService : IReachAppService { } }
namespace brirera.Notification { public interface INotificationService { } public class MauiNotificationService : INotificationService { } }
namespace brirera.PredictionGame { public static class PredictionGame { } }
namespace brirera.Settings { public interface IAppConfigurationService { } public class AppConfigurationService : IAppConfigurationService { } }
namespace brirera.Tournament { public static class Tournament { } }
namespace brirera.Trivia { public static class Trivia { } }
namespace brirera.User { public static class User { } }
