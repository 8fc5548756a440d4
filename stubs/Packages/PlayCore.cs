// Stand-in for the Play Core in-app update binding: the Play Store's answer on this device is what
// PlayStore holds (no update unless a host or test sets one, or a failure).
using Xamarin.Google.Android.Play.Core.Install.Model;

namespace Xamarin.Google.Android.Play.Core.Install.Model
{
    public static class UpdateAvailability
    {
        public const int Unknown = 0;
        public const int UpdateNotAvailable = 1;
        public const int UpdateAvailable = 2;
        public const int DeveloperTriggeredUpdateInProgress = 3;
    }
}

namespace Android.Gms.Tasks
{
    public class Task(Func<Java.Lang.Object> result) : Java.Lang.Object
    {
        public bool IsComplete => true;
        public Java.Lang.Object GetResult(Java.Lang.Class exceptionType) => result();
    }
}

namespace Xamarin.Google.Android.Play.Core.AppUpdate
{
    /// <summary>The store's answer: the available version code (null: no update) or a failure.</summary>
    public static class PlayStore
    {
        public static int? AvailableVersionCode { get; set; }
        public static Exception? Failure { get; set; }
    }

    public class AppUpdateInfo(int availableVersionCode, int updateAvailability) : Java.Lang.Object
    {
        public int AvailableVersionCode() => availableVersionCode;
        public int UpdateAvailability() => updateAvailability;
    }

    public interface IAppUpdateManager
    {
        global::Android.Gms.Tasks.Task GetAppUpdateInfo();
    }

    public static class AppUpdateManagerFactory
    {
        public static IAppUpdateManager Create(global::Android.Content.Context context) => new Manager();

        sealed class Manager : IAppUpdateManager
        {
            public global::Android.Gms.Tasks.Task GetAppUpdateInfo() => new(() => PlayStore.Failure is { } failure
                ? throw failure
                : new AppUpdateInfo(PlayStore.AvailableVersionCode ?? 0,
                    PlayStore.AvailableVersionCode is null ? UpdateAvailability.UpdateNotAvailable : UpdateAvailability.UpdateAvailable));
        }
    }
}
