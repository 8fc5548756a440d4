/*
 * Holds SDK-wide configuration passed to Initialize; here that is only a debug-mode flag.
 */
namespace DalneRio.API
{
    public class Settings
    {
        public bool IsDebugModeEnabled { get; set; }
        public Settings(bool isDebugModeEnabled)
        {
            IsDebugModeEnabled = isDebugModeEnabled;
        }
    }
}
