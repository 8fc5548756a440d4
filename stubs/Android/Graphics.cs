// Stand-in for the Android graphics and system surface the consent UI calls: colours, colour
// filters on a switch's track, the web view and its settings, the OS version, the system properties
// and classes (Mono.Android).
using Android.Graphics.Drawables;

namespace Android.Graphics
{
    public readonly record struct Color(int Argb)
    {
        public static Color Transparent => new(0);
    }
    public enum BlendMode { SrcAtop }
    public class PorterDuff { public enum Mode { SrcAtop } }
    public class ColorFilter : Java.Lang.Object { }
    public class BlendModeColorFilter(Color color, BlendMode mode) : ColorFilter
    {
        public Color Color { get; } = color;
        public BlendMode Mode { get; } = mode;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Android.Graphics.ColorFilter? ColorFilter { get; private set; }
        public void SetColorFilter(Android.Graphics.ColorFilter filter) => ColorFilter = filter;
        public void SetColorFilter(Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode)
            => ColorFilter = new Android.Graphics.BlendModeColorFilter(color, Android.Graphics.BlendMode.SrcAtop);
    }
}

namespace Android.Widget
{
    public class Switch(Android.Content.Context context) : Android.Views.View(context)
    {
        public Drawable TrackDrawable { get; } = new();
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { P = 28, Q = 29, UpsideDownCake = 34 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The device's API level; a host may set it to play an older device.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
    }

    public class WebView(Android.Content.Context context) : Android.Views.View(context)
    {
        public WebSettings Settings { get; } = new();
    }
}

namespace Java.Lang
{
    public class Class : Java.Lang.Object
    {
        public Type? Type { get; private init; }
        public static Class FromType(Type type) => new() { Type = type };
    }

    public static class JavaSystem
    {
        static readonly Dictionary<string, string> Properties = new()
        {
            ["http.agent"] = "Dalvik/2.1.0 (Linux; U; Android 14; Stand-in)",
        };
        public static string? GetProperty(string name) => Properties.GetValueOrDefault(name);
    }
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Microsoft.Maui.Graphics.Color color) => new(color.ToInt());

        // On Android a switch handler's platform view is the native switch; here it is an object.
        extension(object platformView)
        {
            public Drawable? TrackDrawable => (platformView as global::Android.Widget.Switch)?.TrackDrawable;
        }
    }
}
