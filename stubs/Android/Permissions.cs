// Stand-in for Android's runtime permission prompts (MAUI Essentials' Permissions throw on
// net10.0). Compiled into the app, where it takes the place of MAUI's type. The device keeps each
// permission's status; a request is answered as the device's user decides
// (AndroidDevice.PermissionAnswer), and, as on Android, a rationale is due after a denial unless
// the user chose not to be asked again.
namespace Microsoft.Maui.ApplicationModel
{
    public static class Permissions
    {
        public abstract class BasePermission { }
        public class StorageWrite : BasePermission { }

        static readonly Dictionary<Type, PermissionStatus> Statuses = new();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(Statuses.GetValueOrDefault(typeof(TPermission), PermissionStatus.Unknown));

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => Task.FromResult(Statuses[typeof(TPermission)] = Android.AndroidDevice.PermissionAnswer == PermissionStatus.Granted ? PermissionStatus.Granted : PermissionStatus.Denied);

        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new()
            => Statuses.GetValueOrDefault(typeof(TPermission)) == PermissionStatus.Denied && !Android.AndroidDevice.DontAskAgain;
    }
}
