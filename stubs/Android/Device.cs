// Stand-in for the Android device as MAUI sees it: the current activity and the device info
// (platform Android), installed into MAUI Essentials when the host starts.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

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
        public static void Install()
        {
            SetCurrent(typeof(DeviceInfo), new DeviceInfoImplementation());
        }

        public static void SetActivity(Android.App.Activity? activity)
        {
            AndroidPlatform.Activity = activity;
            if (activity != null) AndroidPlatform.ActivityReady.TrySetResult(activity);
        }

        static void SetCurrent(Type essentials, object implementation)
            => essentials.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
                .Invoke(null, [implementation]);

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
