/*
 * Android version of the shared update check, which asks Google Play's in-app update API whether a
 * newer build is published. The update manager is created once per service instance from the app
 * context. IsUpdateAvailable fetches the update info and waits for it on a background thread. It
 * then logs the store version code and availability, and returns true only when Play reports an
 * available update. Any exception is logged as a warning and turns into false.
 */
using Android.Runtime;
using brirera.Common;
using brirera.UI.Services;
using Microsoft.Extensions.Logging;
using Xamarin.Google.Android.Play.Core.AppUpdate;

namespace HomeOfFootball.Platforms.Android.Services;

public class UpdateService(
    AppConfiguration configuration, 
    ILogger<UpdateService> logger, 
    AuthenticationService authenticationService, 
    ILocalStorageService localStorageService,
    INavigationService navigation,
    IHttpClientFactory factory) 
    : brirera.UI.Services.UpdateService(configuration, logger, authenticationService, localStorageService, navigation, factory)
{
    private readonly IAppUpdateManager _manager = AppUpdateManagerFactory.Create(Microsoft.Maui.ApplicationModel.Platform.AppContext);

    public override async Task<bool> IsUpdateAvailable()
    {
        try
        {
            // Get the AppUpdateInfo asynchronously
            var appUpdateInfoTask = _manager.GetAppUpdateInfo();

            // Wait for the task to complete
            var appUpdateInfo = await Task.Run(() =>
            {
                // The Play task is polled here rather than awaited, and Task.Run keeps this wait
                // off the caller's thread.
                while (!appUpdateInfoTask.IsComplete)
                {
                    Thread.Sleep(50); // Poll for task completion, adjusting sleep to avoid excessive CPU use
                }
            
                // Cast the result of the task to AppUpdateInfo
                return appUpdateInfoTask.GetResult(Java.Lang.Class.FromType(typeof(AppUpdateInfo))) as AppUpdateInfo;
            });

            // A null from GetResult, or a result that is not an AppUpdateInfo, counts as no
            // update.
            if (appUpdateInfo == null)
                return false;
            
            var storeVersion = appUpdateInfo.AvailableVersionCode();
            var availability = appUpdateInfo.UpdateAvailability();

            Logger.LogInformation("Build number available: {BuildNumber}", storeVersion);
            Logger.LogInformation("Update available: {Availability}", availability);

            // Any other state, such as an update already in progress, returns false.
            return availability == UpdateAvailability.UpdateAvailable;
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, "Exception when trying to get store version");

            return false;
        }
    }
}
