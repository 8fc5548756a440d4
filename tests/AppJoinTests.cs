/*
 * Launches the app through AppTestBase.StartAppAsync and resolves its services from host.Services.
 * The tests then check the work that reaches the ad SDK, the consent SDK, the sign-in pages,
 * notification intents, the gallery and app updates. AdNetwork.Requests, NavigationService.Routes,
 * the Android.AndroidDevice flags, PlayStore and the SDK version are static and outlive a test. So
 * tests measure from a starting count or skip earlier entries, and they restore any flags they
 * change in finally blocks.
 */
using brirera.UI;
using brirera.UI.Models;
using brirera.UI.Services;
using brirera.UI.Services.Interfaces;
using Com.Zallatia.Dalnerio.Maui;
using Example;
using HomeOfFootball;
using LORRELIX.SolviTroSDK.MainUI.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Mopups.Services;
using SolviTro;
using Xamarin.Google.Android.Play.Core.AppUpdate;
using Xunit;

namespace Tests;

/// <summary>The app's jobs that reach its SDKs and the maker's web UI, through the app's own registrations.</summary>
public class AppJoinTests : AppTestBase
{
    /// <summary>
    /// The trailing space stops a placement from matching a longer one that begins with it.
    /// </summary>
    static string[] Requests(string placement) => AdNetwork.Requests.Where(r => r.Contains(placement + " ")).ToArray();

    /// <summary>
    /// The casts require the page to be a ContentPage whose content is an AbsoluteLayout; the
    /// banners are found among that layout's children.
    /// </summary>
    static Microsoft.Maui.Controls.AbsoluteLayout Layout(Host host) => (Microsoft.Maui.Controls.AbsoluteLayout)((ContentPage)host.Page).Content;

    static DalneRio.Controls.BannerAdView.BannerAdView Banner(Host host, string placement)
        => Layout(host).Children.OfType<DalneRio.Controls.BannerAdView.BannerAdView>().Single(b => b.PlacementId == placement);

    [Fact]
    public async Task Consent_banner_shows_on_the_first_launch_and_from_the_third_only_while_no_choice_is_stored()
    {
        // On the first launch the consent popup opens as a BannerPage. Tapping "Accept All" closes
        // it, and the C0002 category status becomes 1 asynchronously, hence the polling.
        await StartAppAsync();
        await WaitFor(() => MopupService.Instance.PopupStack.Count == 1);
        Assert.IsType<BannerPage>(MopupService.Instance.PopupStack[0]);
        Assert.Contains("<web view", Screen.Render());
        Screen.Tap("Accept All");
        Assert.Empty(MopupService.Instance.PopupStack);
        await WaitFor(() => CMPSDK.sharedInstance.getConsentStatusForCategory("C0002") == 1);

        // The second and third launches show no popup because a choice is now stored. After three
        // launches the counter reads 4, one above the number of launches made.
        await StartAppAsync();
        await Task.Delay(300);
        Assert.Empty(MopupService.Instance.PopupStack);
        await StartAppAsync();
        await Task.Delay(300);
        Assert.Empty(MopupService.Instance.PopupStack);
        Assert.Equal(4, Preferences.Default.Get("numberOfTimesAppOpened", 0));

        // Deleting the profile directory and the active-profile key removes the stored choice, so
        // the fourth launch shows the banner again.
        Directory.Delete(TestDevice.ConsentProfiles, true);
        Preferences.Default.Remove("SolviTro_activeProfile");
        await StartAppAsync();
        await WaitFor(() => MopupService.Instance.PopupStack.Count == 1);
    }

    [Fact]
    public async Task Ads_start_with_the_app_id_and_place_both_banners_above_the_navigation_bar_loading_only_the_nav_bar_one()
    {
        var before = AdNetwork.Requests.Count;
        var host = await StartAppAsync();

        // Skip(before) ignores requests left by earlier tests. Loading runs after the page
        // appears, so the test has to poll.
        await WaitFor(() => AdNetwork.Requests.Skip(before).Contains("banner /YOUR_DALNERIO_APP_ID/mid1 load Banner"));
        Assert.Contains(AdNetwork.Requests.Skip(before), r => r.StartsWith("initialize YOUR_DALNERIO_APP_ID"));
        Assert.DoesNotContain(AdNetwork.Requests.Skip(before), r => r.StartsWith("banner /YOUR_DALNERIO_APP_ID/banner load"));
        await WaitFor(() => host.Log.Contains("I/HomeOfFootball.BannerAdListener: Banner /YOUR_DALNERIO_APP_ID/mid1 loaded"));
        var navBar = Microsoft.Maui.Controls.AbsoluteLayout.GetLayoutBounds(Banner(host, "/YOUR_DALNERIO_APP_ID/mid1"));
        var prediction = Microsoft.Maui.Controls.AbsoluteLayout.GetLayoutBounds(Banner(host, "/YOUR_DALNERIO_APP_ID/banner"));
        // Both banners are 320 by 50 and centred at x 0.5. Their tops sit 48 plus 119 and 48 plus
        // 74 above the host's height, so the prediction banner lies 45 units below the nav-bar
        // banner.
        Assert.Equal(new Rect(0.5, Host.Height - 48 - 119, 320, 50), navBar);
        Assert.Equal(new Rect(0.5, Host.Height - 48 - 74, 320, 50), prediction);
    }

    [Fact]
    public async Task Ads_show_hide_and_reload_the_banners_and_the_prediction_banner_loads_once()
    {
        var started = AdNetwork.Requests.Count;
        var host = await StartAppAsync();
        await WaitFor(() => AdNetwork.Requests.Skip(started).Contains("banner /YOUR_DALNERIO_APP_ID/mid1 load Banner"));
        var ads = host.Services.GetRequiredService<Ads>();
        // The static flag is reset so this test sees the prediction banner load regardless of what
        // earlier tests did.
        AppAds.PredictionBannerLoaded = false;

        // ShowAds is called twice, yet only one "load Banner" request is sent for the prediction
        // placement.
        ads.ShowAds();
        ads.ShowAds();
        Assert.DoesNotContain("(hidden)", Screen.Render());
        Assert.Single(Requests("/YOUR_DALNERIO_APP_ID/banner"), r => r.EndsWith("load Banner"));
        ads.HideAds();
        // HideAds marks both banners hidden in the rendered screen.
        Assert.Equal(2, Screen.Render().Split('\n').Count(l => l.Contains("(hidden)")));

        var before = Requests("/YOUR_DALNERIO_APP_ID/mid1").Length;
        // The 3.1 second wait clears the banner throttle, so ReloadNavBarAd is sent as a destroy
        // followed by a new load.
        await Task.Delay(3100);
        ads.ReloadNavBarAd();
        Assert.Equal(["destroy", "load Banner"], Requests("/YOUR_DALNERIO_APP_ID/mid1").Skip(before).Select(r => r["banner /YOUR_DALNERIO_APP_ID/mid1 ".Length..]));
    }

    [Fact]
    public async Task Sign_in_asks_the_sign_in_page_and_navigates_with_its_tokens_or_home_when_cancelled()
    {
        var host = await StartAppAsync();
        var signIn = host.Services.GetRequiredService<IAuthentication>();
        var routes = NavigationService.Routes.Count;

        // The device opens the login URL on the server's port 5072. The server redirects to
        // returnUrl with provider-prefixed tokens, and the app turns that into an /auth/ext-login
        // route.
        signIn.LoginWithGoogle("guest-1", "home");
        await WaitFor(() => NavigationService.Routes.Count > routes);
        Assert.Equal("http://127.0.0.1:5072/login/google?returnUrl=homeoffootball://&guestId=guest-1&loginFrom=home", Android.AndroidDevice.OpenedUrls[^1]);
        Assert.Matches("^/auth/ext-login/Google\\?access_token=google-[0-9a-f]{32}&refresh_token=[0-9a-f]{32}$", NavigationService.Routes[^1]);

        // While CancelSignIn is set the sign-in flow is cancelled and the app navigates to "/".
        // The finally clears the flag for later tests.
        Android.AndroidDevice.CancelSignIn = true;
        try
        {
            signIn.LoginWithApple("guest-1", "profile");
            await WaitFor(() => NavigationService.Routes.Count > routes + 1);
        }
        finally { Android.AndroidDevice.CancelSignIn = false; }
        Assert.StartsWith("http://127.0.0.1:5072/login/apple?", Android.AndroidDevice.OpenedUrls[^1]);
        Assert.Equal("/", NavigationService.Routes[^1]);
    }

    [Fact]
    public async Task Intents_hand_share_links_and_notifications_to_their_handlers()
    {
        NotificationHandlerService.Handled.Clear();
        // A share link in the launch intent navigates to its path and is not handled as a
        // notification, even though the intent also carries contentId.
        var host = await StartAppAsync(Host.Intent(["homeoffootballshare://article/77", "contentId=1", "contentType=news"]));
        Assert.Equal("/article/77", NavigationService.Routes[^1]);
        Assert.Empty(NotificationHandlerService.Handled);

        // Three notification intents are sent, but only two entries result. "contentId" with
        // "contentType=match" gives a Match entry carrying the campaign id, "type=leaderboard"
        // gives one carrying its path and item id, and the intent with only contentId=43 adds
        // nothing.
        host.NewIntent(Host.Intent(["contentId=42", "contentType=match", "gcm.n.analytics_data/google.c.a.c_id=cmp-9"]));
        host.NewIntent(Host.Intent(["contentId=43"]));
        host.NewIntent(Host.Intent(["type=leaderboard", "itemId=3", "path=/leaderboards/3"]));

        Assert.Equal([new Notification("Match", true, null, "42", "cmp-9"), new Notification("leaderboard", false, "/leaderboards/3", "3")], NotificationHandlerService.Handled);
    }

    [Fact]
    public async Task Save_to_gallery_stores_png_and_jpeg_with_a_unique_name_and_refuses_other_types()
    {
        var host = await StartAppAsync();
        var gallery = host.Services.GetRequiredService<ISaveImageToDevice>();
        byte[] bytes = [1, 2, 3];

        // The PNG is stored under "goal" plus ten digits. The GIF is refused and leaves no
        // content-resolver item.
        var saved = await gallery.SaveImageFromByte(bytes, "goal.png");
        var refused = await gallery.SaveImageFromByte(bytes, "clip.gif");

        Assert.True(saved.Result);
        Assert.False(refused.Result);
        var item = Android.Content.ContentResolver.Items.Values.Last();
        Assert.Matches("^goal[0-9]{10}\\.png$", (string)item.Values["_display_name"]);
        Assert.Equal("image/png", item.Values["mime_type"]);
        Assert.Equal(item.Values["date_added"], item.Values["date_modified"]);
        // date_added is in seconds and datetaken in milliseconds, so the one is the other
        // multiplied by 1000.
        Assert.Equal((long)item.Values["date_added"] * 1000, item.Values["datetaken"]);
        Assert.Equal(bytes, item.Content.ToArray());
        Assert.DoesNotContain(Android.Content.ContentResolver.Items.Values, i => ((string)i.Values["_display_name"]).StartsWith("clip"));
    }

    [Fact]
    public async Task Below_android_10_saving_asks_for_storage_and_reports_a_refusal_or_saves_when_granted()
    {
        var host = await StartAppAsync();
        var gallery = host.Services.GetRequiredService<ISaveImageToDevice>();
        // Setting SdkInt to P (API 28) sends saving through the storage-permission request. The
        // finally restores UpsideDownCake and the default permission answers.
        Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.P;
        try
        {
            var refused = await gallery.SaveImageFromByte([1], "a.jpg");
            // A plain denial reports the gallery-not-allowed event and the notification text,
            // without opening the permission drawer.
            Assert.Equal((false, true, false, "Access required to save wallpaper"), (refused.Result, refused.SendGalleryNotAllowedEvent, refused.OpenPermissionDrawer, refused.NotificationText));

            // With DontAskAgain set, the denial opens the permission drawer instead.
            Android.AndroidDevice.DontAskAgain = true;
            var blocked = await gallery.SaveImageFromByte([1], "a.jpg");
            Assert.Equal((false, true), (blocked.Result, blocked.OpenPermissionDrawer));

            // Once permission is granted, the save succeeds and the gallery-allowed event is
            // reported.
            Android.AndroidDevice.PermissionAnswer = PermissionStatus.Granted;
            var granted = await gallery.SaveImageFromByte([1], "a.jpeg");
            Assert.Equal((true, true, false), (granted.Result, granted.SendGalleryAllowedEvent, granted.OpenPermissionDrawer));
        }
        finally
        {
            Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.UpsideDownCake;
            Android.AndroidDevice.PermissionAnswer = PermissionStatus.Denied;
            Android.AndroidDevice.DontAskAgain = false;
        }
    }

    [Fact]
    public async Task Update_check_is_true_only_when_the_store_has_an_update()
    {
        var host = await StartAppAsync();
        var updates = host.Services.GetRequiredService<IUpdateService>();
        try
        {
            // With no available version code the check is false, and with 42 it is true. A store
            // failure also yields false rather than an exception. The finally clears both fields.
            Assert.False(await updates.IsUpdateAvailable());
            PlayStore.AvailableVersionCode = 42;
            Assert.True(await updates.IsUpdateAvailable());
            PlayStore.Failure = new InvalidOperationException("store unreachable");
            Assert.False(await updates.IsUpdateAvailable());
        }
        finally
        {
            PlayStore.AvailableVersionCode = null;
            PlayStore.Failure = null;
        }
    }
}
