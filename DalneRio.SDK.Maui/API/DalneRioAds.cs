using DalneRio.Rumtime.Internal;
using DalneRio.SDK.Maui;
using Microsoft.Maui.Devices;
using Platforms.Android;
using System;

namespace DalneRio.API
{
    /// <summary>
    /// This the central class for the SDK. It provides methods for initializing the SDK
    /// </summary>
    public class DalneRioAds
    {
        /// <summary>
        /// Fixed at construction, so the factory must already resolve to a platform before first
        /// use.
        /// </summary>
        private readonly IDalneRioClient _dalneRioClient;
        private Settings _settings;

        /// <summary>
        /// Created on first access to a static member, which also creates the client through the
        /// factory.
        /// </summary>
        private static DalneRioAds Instance { get; } = new DalneRioAds();

        private static IClientsFactory _clientsFactory;

        private DalneRioAds() {
            _dalneRioClient = GetClientsFactory().CreateDalneRioClient();
        }

        /// <summary>
        /// Initializes the SDK.
        /// </summary>
        /// <param name="appId">DalneRio AppId</param>
        /// <param name="settings">Sdk level configuration, <see cref="Settings"/></param>
        /// <param name="initCompleteAction">InitializationStatus is returned once SDK initialization is complete, <see cref="InitializationStatus"/></param>
        public static void Initialize(string appId, Settings settings, Action<InitializationStatus> initCompleteAction)
        {
            // Settings are stored before initialization starts, so the latest call replaces the
            // earlier value.
            Instance._settings = settings;

            // The callback wraps the client status in the public InitializationStatus type before
            // passing it on.
            Instance._dalneRioClient.Initialize(appId, settings, client => { 
                Console.WriteLine($"DalneRioSDK.MAUI version: {Constants.VersionNumber}");
                initCompleteAction(new InitializationStatus(client));
            });
        }

        /// <summary>
        /// Builds the factory once and caches it; on any platform other than Android it stays null.
        /// </summary>
        internal static IClientsFactory GetClientsFactory()
        {
            if(_clientsFactory == null)
            {
                if(DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    _clientsFactory = new ClientsFactory();
                }
            }
            return _clientsFactory;
        }
    }
}
