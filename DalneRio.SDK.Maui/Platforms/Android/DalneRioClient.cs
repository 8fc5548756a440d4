/*
 * Connects SDK initialization to the runtime interface. One shared instance registers itself as
 * the native SDK's initialization listener when it is built. Initialize stores the app's
 * completion callback and starts the native SDK with the current activity. Whichever native
 * callback then arrives (failure, finish or per-adapter status) is turned into an
 * InitializationStatusClient holding a map of adapter name to cross-platform AdapterStatus, and
 * passed to the stored callback.
 */
using Android.Util;
using Com.Zallatia.Dalnerio.Maui;
using Microsoft.Maui.ApplicationModel;

namespace Platforms.Android
{
    public class DalneRioClient: Java.Lang.Object,DalneRio.Rumtime.Internal.IDalneRioClient, DalneRioBridgeSDK.ISDKInitializationListener {
        public static DalneRioClient Instance { get; } = new();
        private string tag = "Platforms.Android.DalneRioClient";
        private nint mng_ads_factory_class_ref;
        /// <summary>
        /// Replaced on every Initialize call; native callbacks that arrive while it is null are
        /// dropped.
        /// </summary>
        private Action<DalneRio.Rumtime.Internal.IInitializationStatusClient>? initCompleteAction;
        private DalneRioBridgeSDK _dalneRioBridgeSdk;
        private DalneRioClient()
        {
            _dalneRioBridgeSdk = new DalneRioBridgeSDK();
            _dalneRioBridgeSdk.SetSDKInitializationListener(this);
        }

        public void OnSDKFailInitialization(DalneRioError p0) {
            // The message is logged only when present, but it is passed on as the failure
            // description even when null.
            if (p0.ErrorMessage != null)
            {
                global::Android.Util.Log.Error("DalneRioClient_Android", p0.ErrorMessage);
            }
            _reportInitializationFailure(p0.ErrorMessage);
        }

        /// <summary>
        /// A failed initialization still calls the app back, with the "DalneRio" adapter NotReady.
        /// </summary>
        private void _reportInitializationFailure(string description)
        {
            var failure = new DalneRio.API.AdapterStatus(DalneRio.API.AdapterState.NotReady, description, "DalneRio");
            initCompleteAction?.Invoke(new InitializationStatusClient(new() { { failure.Name, failure } }));
        }

        /// <summary>
        /// This reports one synthetic "DalneRio" adapter as Ready, so the app's callback always
        /// receives a map with exactly one entry here.
        /// </summary>
        public void OnSDKFinishInitializing()
        {
            
            var initializationStatus = new DalneRio.API.AdapterStatus(DalneRio.API.AdapterState.Ready, "DalneRio is successfully initialized", "DalneRio");
            
            var adapterStatusMap = new System.Collections.Generic.Dictionary<string, DalneRio.API.AdapterStatus>
            {
                {initializationStatus.Name,initializationStatus}
            };

            initCompleteAction?.Invoke(new InitializationStatusClient(adapterStatusMap));
        }

        public void OnSDKInitializationStatus(InitializationStatus initializationStatus)
        {
            var adapterStatusMap = new System.Collections.Generic.Dictionary<string, DalneRio.API.AdapterStatus>();
            if (initializationStatus.AdapterStatuses != null)
            {
                foreach (var adapterStatus in initializationStatus.AdapterStatuses)
                {
                    // Keyed by provider name; Dictionary.Add throws ArgumentException if two
                    // adapters report the same provider.
                    adapterStatusMap.Add(adapterStatus.Provider, new DalneRio.API.AdapterStatus(_mapToCrossPlatformAdapterState(adapterStatus.State),  adapterStatus.DescriptionStatus,  adapterStatus.Provider));
                }
            }

            initCompleteAction?.Invoke(new InitializationStatusClient(adapterStatusMap));
        }

        public void Initialize(string appId, DalneRio.API.Settings settings, Action<DalneRio.Rumtime.Internal.IInitializationStatusClient> initCompleteAction)
        {
            this.initCompleteAction = initCompleteAction;
            try
            {
                _dalneRioBridgeSdk.SetDebugMode(settings.IsDebugModeEnabled);
                // Platform.CurrentActivity is the activity in front at the moment this runs.
                _dalneRioBridgeSdk.Initialize(Platform.CurrentActivity, appId);
            }
            catch (Exception e)
            {
                Log.Error(tag, "Initialize: " + e.Message);
                _reportInitializationFailure(e.Message);
            }
        }
        
        private DalneRio.API.AdapterState _mapToCrossPlatformAdapterState(AdapterInitializationState adapterInitializationState) {
            // Only the native Ready state maps to Ready; every other state becomes NotReady.
            if (adapterInitializationState.Equals(AdapterInitializationState.Ready))
            {
                return DalneRio.API.AdapterState.Ready;
            }

            return DalneRio.API.AdapterState.NotReady;
        }
    }
}
