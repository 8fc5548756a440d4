namespace LORRELIX.SolviTroSDK.Helpers
{
    using Android.Webkit;

    public class UserAgentStrings
    {
        /// <summary>
        /// The app name and version are put in front of the system "http.agent" value. If that
        /// property is unset, the result ends in a bare space.
        /// </summary>
        public static string GetUserAgentString()
        {
            // Example: "CapybaraApp/1.6 Mozilla/5.0 (Linux; Android 14; SM-S928B Build/UP1A.231005.007; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/125.0.0.0 Mobile Safari/537.36"
            return  $"{Microsoft.Maui.ApplicationModel.AppInfo.Name}/{Microsoft.Maui.ApplicationModel.AppInfo.VersionString} {Java.Lang.JavaSystem.GetProperty("http.agent")}";
           
        }
    }
}
