/*
 * Sends debug messages to the Android log under the caller's tag.
 */
using Android.Util;

namespace DalneRio.SDK.Maui
{
    public class Logger
    {
        public static void Debug(string tag, string message) {
            Log.Debug(tag, message);
        }
    }
}
