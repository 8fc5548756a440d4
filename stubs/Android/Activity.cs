// Stand-in for the Android application model the app runs in (Mono.Android, AndroidX and MAUI's
// Android layer): contexts and resources of a phone (density 3, 24 dp status bar, 48 dp navigation
// bar), activities whose lifecycle the host drives through the Perform* calls, intents and bundles,
// the window, notification channels, MauiApplication (makes the app and is
// IPlatformApplication.Current) and MauiAppCompatActivity (creates the app's window and raises its
// lifecycle and the Android lifecycle events, as MAUI does on a device).
using Android.Content;
using Android.OS;
using Android.Runtime;
using Microsoft.Maui.LifecycleEvents;

namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        readonly Dictionary<string, object> _services = new() { [NotificationService] = new Android.App.NotificationManager() };

        public Android.Content.Res.Resources Resources { get; } = new();
        /// <summary>
        /// Only "notification" is registered here, and any other name gives null. A real Android
        /// Context returns many system services.
        /// </summary>
        public virtual Java.Lang.Object? GetSystemService(string name) => _services.GetValueOrDefault(name) as Java.Lang.Object;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public string? DataString { get; set; }
        public Bundle? Extras { get; set; }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The density is fixed at 3, so 24 dp is 72 px. On a real device the density depends on the
    /// screen.
    /// </summary>
    public class DisplayMetrics { public float Density { get; set; } = 3; }

    /// <summary>The system dimensions of the phone, in pixels.</summary>
    public class Resources : Java.Lang.Object
    {
        static readonly string[] Dimensions = ["status_bar_height", "navigation_bar_height"];
        static readonly int[] Pixels = [72, 144];

        public DisplayMetrics DisplayMetrics { get; } = new();
        public int GetIdentifier(string name, string defType, string defPackage)
            => defType == "dimen" && defPackage == "android" ? Array.IndexOf(Dimensions, name) + 1 : 0;
        /// <summary>
        /// An unknown name gets id 0 from GetIdentifier, as on Android, but this call then indexes
        /// Pixels[-1] and throws IndexOutOfRangeException. Android throws
        /// Resources.NotFoundException instead.
        /// </summary>
        public int GetDimensionPixelSize(int id) => Pixels[id - 1];
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000 }
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new();
        public void PutString(string key, string? value) => _values[key] = value!;
        public void PutBundle(string key, Bundle? value) => _values[key] = value!;
        public string? GetString(string key) => _values.GetValueOrDefault(key) as string;
        public Bundle? GetBundle(string key) => _values.GetValueOrDefault(key) as Bundle;
    }
}

namespace Android.Views
{
    [Flags] public enum WindowManagerFlags { DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public Android.Graphics.Color StatusBarColor { get; private set; }
        public Android.Graphics.Color NavigationBarColor { get; private set; }
        public bool DecorFitsSystemWindows { get; internal set; } = true;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Android.Graphics.Color color) => NavigationBarColor = color;
    }
}

namespace AndroidX.Core.View
{
    public static class WindowCompat
    {
        public static void SetDecorFitsSystemWindows(Android.Views.Window window, bool decorFitsSystemWindows) => window.DecorFitsSystemWindows = decorFitsSystemWindows;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions { get; } = actions;
        public string[]? Categories { get; set; }
        public string? DataScheme { get; set; }
        public bool AutoVerify { get; set; }
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel(string id, string name, NotificationImportance importance) : Java.Lang.Object
    {
        public string Id { get; } = id;
        public string Name { get; } = name;
        public NotificationImportance Importance { get; } = importance;
    }

    public class NotificationManager : Java.Lang.Object
    {
        public List<NotificationChannel> Channels { get; } = new();
        public void CreateNotificationChannel(NotificationChannel channel) => Channels.Add(channel);
    }

    public class Application : Context
    {
        public Application(IntPtr handle, JniHandleOwnership transfer) : base() { }
        public virtual void OnCreate() { }
    }

    /// <summary>An activity; the host plays Android's part through the Perform* calls.</summary>
    public class Activity : Context
    {
        public Intent? Intent { get; set; }
        public Android.Views.Window? Window { get; } = new();
        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; } = Android.Content.PM.ScreenOrientation.Unspecified;

        protected virtual void OnCreate(Bundle? savedInstanceState) { }
        protected virtual void OnNewIntent(Intent? intent) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }

        public void PerformCreate(Bundle? savedInstanceState)
        {
            Android.AndroidDevice.SetActivity(this);
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        public void PerformNewIntent(Intent intent)
        {
            // The stub replaces Intent before calling OnNewIntent. On Android, getIntent() keeps
            // returning the original intent unless the activity calls setIntent itself.
            Intent = intent;
            OnNewIntent(intent);
        }

        public void PerformStop() { OnPause(); OnStop(); }
        public void PerformRestart() { OnRestart(); OnStart(); OnResume(); }
    }
}

namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity { }
}

namespace Microsoft.Maui
{
    /// <summary>MAUI's Android application: makes the app and serves it as IPlatformApplication.Current.</summary>
    public abstract class MauiApplication(IntPtr handle, JniHandleOwnership ownership) : Android.App.Application(handle, ownership), IPlatformApplication
    {
        public IServiceProvider Services { get; private set; } = null!;
        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            IPlatformApplication.Current = this;
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    /// <summary>MAUI's Android activity: the app's window and the lifecycle events.</summary>
    public class MauiAppCompatActivity : AndroidX.Activity.ComponentActivity
    {
        /// <summary>The app's window this activity shows.</summary>
        public IWindow? MauiWindow { get; private set; }

        static IServiceProvider Services => IPlatformApplication.Current!.Services;

        void Raise<TDelegate>(string name, Action<TDelegate> action) where TDelegate : Delegate
            => Services.GetRequiredService<ILifecycleEventService>().InvokeEvents(name, action);

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var context = new MauiContext(Services);
            MauiWindow = IPlatformApplication.Current!.Application.CreateWindow(new ActivationState(context));
            MauiWindow.Created();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Raise<AndroidLifecycle.OnResume>(nameof(OnResume), d => d(this));
            MauiWindow?.Activated();
        }

        protected override void OnPause()
        {
            base.OnPause();
            MauiWindow?.Deactivated();
        }

        protected override void OnStop()
        {
            base.OnStop();
            Raise<AndroidLifecycle.OnStop>(nameof(OnStop), d => d(this));
            MauiWindow?.Stopped();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            MauiWindow?.Resumed();
        }
    }
}

namespace Microsoft.Maui.LifecycleEvents
{
    public static class AndroidLifecycle
    {
        public delegate void OnResume(Android.App.Activity activity);
        public delegate void OnStop(Android.App.Activity activity);
    }

    public interface IAndroidLifecycleBuilder : ILifecycleBuilder { }

    public static class AndroidLifecycleExtensions
    {
        sealed class Builder(ILifecycleBuilder events) : IAndroidLifecycleBuilder
        {
            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => events.AddEvent(eventName, action);
        }

        public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configure)
        {
            configure(new Builder(builder));
            return builder;
        }

        public static IAndroidLifecycleBuilder OnResume(this IAndroidLifecycleBuilder builder, AndroidLifecycle.OnResume del) { builder.AddEvent(nameof(OnResume), del); return builder; }
        public static IAndroidLifecycleBuilder OnStop(this IAndroidLifecycleBuilder builder, AndroidLifecycle.OnStop del) { builder.AddEvent(nameof(OnStop), del); return builder; }
    }
}

namespace Microsoft.Maui.Platform
{
    public static class AndroidContextExtensions
    {
        /// <summary>
        /// Only a direct cast is done here, so a wrapper context gives null. MAUI's GetActivity
        /// also unwraps a ContextWrapper's base context to find the activity.
        /// </summary>
        public static Android.App.Activity? GetActivity(this Context context) => context as Android.App.Activity;
    }
}

namespace Microsoft.Maui.Authentication
{
    /// <summary>MAUI's Android activity that receives a sign-in callback.</summary>
    public abstract class WebAuthenticatorCallbackActivity : Android.App.Activity { }
}
