using Android.App;
using Android.Content.PM;

namespace HomeOfFootball.Platforms.Android.Activities;

/// <summary>Receives the sign-in pages' redirect to homeoffootball:// and hands it back to WebAuthenticator.</summary>
[Activity(LaunchMode = LaunchMode.SingleTop)]
[IntentFilter(new[] { global::Android.Content.Intent.ActionView },
    Categories = new[] { global::Android.Content.Intent.CategoryDefault, global::Android.Content.Intent.CategoryBrowsable },
    DataScheme = "homeoffootball")]
public class WebAuthenticationCallbackActivity : Microsoft.Maui.Authentication.WebAuthenticatorCallbackActivity
{
}
