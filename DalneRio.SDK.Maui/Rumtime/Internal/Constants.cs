namespace DalneRio.Rumtime.Internal
{
    internal static class Constants
    {
        /// <summary>
        /// Threshold amount of time to wait between ad load requests (in seconds).
        /// </summary>
        internal const double LoadTimeLimit = 3;

        /// <summary>
        /// Printed to the console once initialization completes.
        /// </summary>
        internal const string VersionNumber = "1.1.8";
    }
}
