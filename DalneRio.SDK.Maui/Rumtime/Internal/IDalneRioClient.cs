using DalneRio.API;
using System;
using Android.App;
using Android.Content;

namespace DalneRio.Rumtime.Internal
{
    /// <summary>
    /// Platform entry point; the callback receives the status client once initialization finishes.
    /// </summary>
    public interface IDalneRioClient
    {
        /// <summary>
        /// Initializes the SDK.
        /// </summary>
        /// <param name="appId">DalneRio AppId</param>
        /// <param name="settings">Sdk level configuration, <see cref="Settings"/></param>
        /// <param name="initCompleteAction">
        /// InitializationStatus is returned once SDK initialization is complete, <see cref="InitializationStatus"/>
        /// </param>
        void Initialize(string appId, Settings settings, Action<IInitializationStatusClient> initCompleteAction);
    }
}
