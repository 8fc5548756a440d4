// Stand-in for the Android device as MAUI sees it: the current activity, the device and app info
// (platform Android), the preferences (kept in a file), the browser and the launcher (record and print each URL), sign-in in the browser,
// the clipboard and the main-thread dispatcher, installed into MAUI when the host starts.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.ApplicationModel
{
    public static class AndroidPlatform
    {
        internal static Android.App.Activity? Activity;
        internal static TaskCompletionSource<Android.App.Activity> ActivityReady = new(TaskCreationOptions.RunContinuationsAsynchronously);

        extension(Platform)
        {
            public static Android.App.Activity? CurrentActivity => Activity;
            // When no activity has been set, this gives a new, empty context, unlike MAUI on
            // Android, which gives the application's context.
            public static Android.Content.Context AppContext => Activity ?? new Android.Content.Context();
            public static Task<Android.App.Activity> WaitForActivityAsync(CancellationToken cancelToken = default)
                => ActivityReady.Task.WaitAsync(cancelToken);
        }
    }
}

namespace Android
{
    /// <summary>Plays the device: installs the stand-in services and the current activity.</summary>
    public static class AndroidDevice
    {
        /// <summary>The device's storage: the preferences file lives here.</summary>
        public static string DataDirectory { get; private set; } = "";

        public static void Install(string? dataDirectory = null)
        {
            DataDirectory = dataDirectory ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-device");
            Directory.CreateDirectory(DataDirectory);
            SetCurrent(typeof(DeviceInfo), new DeviceInfoImplementation());
            SetDefault(typeof(Preferences), new FilePreferences(Path.Combine(DataDirectory, "preferences.json")));
            SetCurrent(typeof(AppInfo), new AppInfoImplementation());
            SetDefault(typeof(Browser), new DeviceBrowser());
            SetDefault(typeof(Launcher), new DeviceLauncher());
            SetDefault(typeof(Microsoft.Maui.Authentication.WebAuthenticator), new SignIn());
            SetDefault(typeof(Clipboard), new DeviceClipboard());
            DispatcherProvider.SetCurrent(new MainThread());
        }

        /// <summary>Every URL the browser or the launcher was asked to open, in order.</summary>
        public static List<string> OpenedUrls { get; } = new();

        /// <summary>What was last copied to the clipboard.</summary>
        public static string? ClipboardText { get; private set; }

        public static void SetActivity(Android.App.Activity? activity)
        {
            AndroidPlatform.Activity = activity;
            if (activity != null) AndroidPlatform.ActivityReady.TrySetResult(activity);
        }

        static void SetCurrent(Type essentials, object implementation) => Set(essentials, "SetCurrent", implementation);
        static void SetDefault(Type essentials, object implementation) => Set(essentials, "SetDefault", implementation);
        static void Set(Type essentials, string method, object implementation)
            => essentials.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
                .Invoke(null, [implementation]);

        /// <summary>Shared preferences: one dictionary per shared name, written to a JSON file on each change.</summary>
        sealed class FilePreferences(string file) : IPreferences
        {
            readonly Dictionary<string, Dictionary<string, string>> _stores = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file))!
                : new();

            Dictionary<string, string> Store(string? sharedName)
            {
                var name = sharedName ?? "";
                if (!_stores.TryGetValue(name, out var store)) _stores[name] = store = new();
                return store;
            }

            void Save() => File.WriteAllText(file, JsonSerializer.Serialize(_stores));

            public bool ContainsKey(string key, string? sharedName = null) { lock (_stores) return Store(sharedName).ContainsKey(key); }
            public void Remove(string key, string? sharedName = null) { lock (_stores) { Store(sharedName).Remove(key); Save(); } }
            public void Clear(string? sharedName = null) { lock (_stores) { Store(sharedName).Clear(); Save(); } }

            public void Set<T>(string key, T value, string? sharedName = null)
            {
                lock (_stores)
                {
                    if (value is null) Store(sharedName).Remove(key);
                    else Store(sharedName)[key] = Convert.ToString(value, CultureInfo.InvariantCulture)!;
                    Save();
                }
            }

            public T Get<T>(string key, T defaultValue, string? sharedName = null)
            {
                lock (_stores)
                {
                    if (!Store(sharedName).TryGetValue(key, out var text)) return defaultValue;
                    return (T)Convert.ChangeType(text, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
                }
            }
        }

        sealed class DeviceBrowser : IBrowser
        {
            /// <summary>
            /// Nothing is opened: the URL is only recorded and printed, and the result is always
            /// true, unlike MAUI, which opens it in a browser or custom tab.
            /// </summary>
            public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
            {
                lock (OpenedUrls) OpenedUrls.Add(uri.ToString());
                Console.WriteLine($"[browser] {uri}");
                return Task.FromResult(true);
            }
        }

        /// <summary>What the user answers at a permission prompt, and whether they chose not to be asked again (a host or test sets them).</summary>
        public static PermissionStatus PermissionAnswer { get; set; } = PermissionStatus.Denied;
        public static bool DontAskAgain { get; set; }

        /// <summary>The user cancels the next sign-ins instead of completing them (a host or test sets it).</summary>
        public static bool CancelSignIn { get; set; }

        /// <summary>
        /// Sign-in in the browser: the sign-in page is opened (recorded like any URL) and, unless the
        /// user cancels, its redirect to the app's callback is handed back with the tokens it carries.
        /// </summary>
        sealed class SignIn : Microsoft.Maui.Authentication.IWebAuthenticator
        {
            public Task<Microsoft.Maui.Authentication.WebAuthenticatorResult> AuthenticateAsync(Microsoft.Maui.Authentication.WebAuthenticatorOptions options)
                => AuthenticateAsync(options, CancellationToken.None);

            public async Task<Microsoft.Maui.Authentication.WebAuthenticatorResult> AuthenticateAsync(Microsoft.Maui.Authentication.WebAuthenticatorOptions options, CancellationToken cancellationToken)
            {
                lock (OpenedUrls) OpenedUrls.Add(options.Url!.ToString());
                Console.WriteLine($"[sign-in] {options.Url}");
                if (CancelSignIn) throw new TaskCanceledException("The user cancelled the sign-in");
                // The sign-in page is fetched with a plain HTTP request instead of being shown in
                // a browser, and only an immediate redirect (its Location header) that starts with
                // the callback URL counts as completing the sign-in.
                using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
                using var response = await http.GetAsync(options.Url, cancellationToken);
                var redirect = response.Headers.Location;
                if (redirect == null || !redirect.ToString().StartsWith(options.CallbackUrl!.ToString()))
                    throw new TaskCanceledException($"The sign-in page did not return to the app ({(int)response.StatusCode})");
                return new Microsoft.Maui.Authentication.WebAuthenticatorResult(redirect);
            }
        }

        /// <summary>Opens every URL in the app that handles it: recorded and printed.</summary>
        sealed class DeviceLauncher : ILauncher
        {
            /// <summary>
            /// Always true, unlike MAUI on Android, which asks the package manager whether any app
            /// handles the URI.
            /// </summary>
            public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
            public Task<bool> OpenAsync(Uri uri)
            {
                lock (OpenedUrls) OpenedUrls.Add(uri.ToString());
                Console.WriteLine($"[launcher] {uri}");
                return Task.FromResult(true);
            }
            /// <summary>
            /// The file is not opened and the result is always false, unlike MAUI, which offers it
            /// to an app that can open it.
            /// </summary>
            public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);
            public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
        }

        sealed class DeviceClipboard : IClipboard
        {
            public bool HasText => ClipboardText != null;
            public event EventHandler<EventArgs>? ClipboardContentChanged;
            public Task<string?> GetTextAsync() => Task.FromResult(ClipboardText);
            public Task SetTextAsync(string? text)
            {
                ClipboardText = text;
                ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
                return Task.CompletedTask;
            }
        }

        /// <summary>The UI thread: work is run where it is dispatched, delayed work after its delay.</summary>
        sealed class MainThread : IDispatcherProvider, IDispatcher
        {
            public IDispatcher? GetForCurrentThread() => this;
            public bool IsDispatchRequired => false;
            /// <summary>
            /// The action runs at once on the calling thread and IsDispatchRequired is always
            /// false, unlike MAUI, which posts work to the Android UI thread's looper.
            /// </summary>
            public bool Dispatch(Action action) { action(); return true; }
            public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => action()); return true; }
            public IDispatcherTimer CreateTimer() => new Timer();

            sealed class Timer : IDispatcherTimer
            {
                System.Threading.Timer? _timer;
                public TimeSpan Interval { get; set; }
                public bool IsRepeating { get; set; } = true;
                public bool IsRunning => _timer != null;
                public event EventHandler? Tick;
                public void Start()
                {
                    Stop();
                    // Ticks fire on a thread-pool timer thread, not on the UI thread as a MAUI
                    // dispatcher timer's do.
                    _timer = new System.Threading.Timer(_ =>
                    {
                        if (!IsRepeating) Stop();
                        Tick?.Invoke(this, EventArgs.Empty);
                    }, null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
                }
                public void Stop() { _timer?.Dispose(); _timer = null; }
            }
        }

        sealed class AppInfoImplementation : IAppInfo
        {
            static readonly AssemblyName App = (Assembly.GetEntryAssembly() ?? typeof(AndroidDevice).Assembly).GetName();
            public string PackageName => App.Name!;
            public string Name => App.Name!;
            public string VersionString => App.Version?.ToString(3) ?? "1.0.0";
            public Version Version => App.Version ?? new(1, 0);
            public string BuildString => Version.Revision.ToString(CultureInfo.InvariantCulture);
            /// <summary>
            /// Does nothing here, unlike MAUI, which opens the app's page in the system settings.
            /// </summary>
            public void ShowSettingsUI() { }
            /// <summary>
            /// Fixed to Light, unlike MAUI, which reads the theme the system currently uses.
            /// </summary>
            public AppTheme RequestedTheme => AppTheme.Light;
            public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
            public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
        }

        sealed class DeviceInfoImplementation : IDeviceInfo
        {
            /// <summary>
            /// Every property is a fixed value, whatever machine runs the code.
            /// </summary>
            public string Model => "Stand-in";
            public string Manufacturer => "Stand-in";
            public string Name => "Android stand-in";
            public string VersionString => "14";
            public Version Version => new(14, 0);
            public DevicePlatform Platform => DevicePlatform.Android;
            public DeviceIdiom Idiom => DeviceIdiom.Phone;
            public DeviceType DeviceType => DeviceType.Virtual;
        }
    }
}
