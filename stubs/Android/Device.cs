// Stand-in for the Android device as MAUI sees it: the current activity, the device info
// (platform Android) and the preferences (kept in a file), installed into MAUI Essentials when the
// host starts.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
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
        }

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

        sealed class DeviceInfoImplementation : IDeviceInfo
        {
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
