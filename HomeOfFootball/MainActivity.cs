/*
 * Android entry activity: on creation it draws the window edge to edge under transparent system
 * bars, records screen density, starts crash and analytics reporting, routes any launching intent,
 * registers a notification channel and stores the status and navigation bar heights in
 * density-independent units. Later intents reach OnNewIntent and take the same HandleIntent path.
 * That path hands share links or notification payloads to services resolved from the MAUI
 * container.
 */
using System.Text;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.View;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.DependencyInjection;
using brirera.UI;
using brirera.UI.Models;
using brirera.UI.Services.Interfaces;
using brirera.UI.Services;
using Intent = Android.Content.Intent;

namespace HomeOfFootball
{
    /// <summary>
    /// SingleInstance launch mode makes a link or notification tap reuse this activity through
    /// OnNewIntent. The listed configuration changes are handled without recreating the activity.
    /// </summary>
    [Android.App.Activity(Theme = "@style/Theme433", MainLauncher = true, LaunchMode = LaunchMode.SingleInstance,
                ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    [Android.App.IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.ActionView, Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "homeoffootballshare", AutoVerify = true)]

    public class MainActivity : MauiAppCompatActivity
    {
        internal static readonly string ChannelId = "NotificationChannel";
        internal static readonly int NotificationId = 101;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            
            // With decor fitting turned off, content lays out beneath the system bars, which is
            // why the bar heights are measured below.
            WindowCompat.SetDecorFitsSystemWindows(Window, false);
            Window?.SetFlags(WindowManagerFlags.DrawsSystemBarBackgrounds, WindowManagerFlags.DrawsSystemBarBackgrounds);
            Window?.SetStatusBarColor(Android.Graphics.Color.Transparent);
            Window?.SetNavigationBarColor(Android.Graphics.Color.Transparent);
            WebViewSoftInputPatch.Initialize();
            
            // Must be set before the bar heights are read, because GetDimensionSize divides by
            // this density.
            App.ScreenDensity = Resources.DisplayMetrics.Density;
            // Initialize AppCenter
            AppCenter.Start("YOUR_APP_CENTER_SECRET", typeof(Analytics), typeof(Crashes));

            if (this.Intent is not null)
                HandleIntent(this.Intent);

            CreateNotificationChannel();

            App.StatusBarHeight = GetDimensionSize("status_bar_height");
            App.NavigationBarHeight = GetDimensionSize("navigation_bar_height");
        }

        protected override void OnNewIntent(Intent? intent)
        {
            base.OnNewIntent(intent);

            if (intent is not null)
                HandleIntent(intent);
        }

        // Checks in a fixed order and acts on the first match: intent data string, then a
        // contentId extra, then a type extra. An intent with none of these is ignored. If a
        // handler service cannot be resolved, the call is skipped.
        private void HandleIntent(Intent intent)
        {
            var shareLink = intent.DataString;
            string? contentId = intent.Extras?.GetString("contentId");
            string? type = intent.Extras?.GetString("type");

            if (!string.IsNullOrEmpty(shareLink))
            {
                IPlatformApplication.Current?.Services.GetService<IShareUrlHandlerService>()?.HandleShareUrl(shareLink);
            }
            else if (!string.IsNullOrEmpty(contentId))
            {
                var contentType = intent.Extras?.GetString("contentType");
                // A contentId notification without contentType is dropped, which also keeps the
                // index below safe.
                if (string.IsNullOrEmpty(contentType)) return;

                // Uppercases only the first letter, so "match" becomes "Match".
                contentType = char.ToUpper(contentType[0]) + contentType.Substring(1);
                //google.c.a.c_id
                var bundle = intent.Extras?.GetBundle("gcm.n.analytics_data");
                // Prefers the campaign id in the nested analytics bundle and falls back to the
                // top-level extra.
                string? campaignId = bundle?.GetString("google.c.a.c_id") ?? intent.Extras?.GetString("google.c.a.c_id");
                IPlatformApplication.Current?.Services.GetService<INotificationHandlerService>()?.HandleNotification(new Notification(contentType, true, null, contentId, campaignId));
            }
            else if (!string.IsNullOrEmpty(type))
            {
                var itemId = intent.Extras?.GetString("itemId");
                var path = intent.Extras?.GetString("path");
                IPlatformApplication.Current?.Services.GetService<INotificationHandlerService>()?.HandleNotification(new Notification(type, false, path, itemId));
            }
        }

        private void CreateNotificationChannel()
        {
            // Notification channels exist only from API 26, so older devices skip this step.
            if (!OperatingSystem.IsOSPlatformVersionAtLeast("android", 26)) return;

            var channel = new Android.App.NotificationChannel(ChannelId, "All",
                Android.App.NotificationImportance.Default);
            var notificationManager =
                (Android.App.NotificationManager?)GetSystemService(NotificationService);
            notificationManager?.CreateNotificationChannel(channel);
        }

        private int GetDimensionSize(string resourceName)
        {
            var resourceId = Resources.GetIdentifier(resourceName, "dimen", "android");
            if (resourceId > 0)
            {
                // Converts pixels to density-independent units and truncates. For example, 63 px
                // at density 2.625 gives 24, and 72 px at 2.75 gives 26.18, which becomes 26.
                var rawHeight = Resources.GetDimensionPixelSize(resourceId) / App.ScreenDensity;
                return (int)rawHeight;
            }
            // A dimension the system does not define yields 0.
            return 0;
        }
    }
}
