/*
 * Creates the Android implementations of the runtime client interfaces. Each method first checks
 * that the current device platform is Android. Otherwise it throws InvalidOperationException
 * naming the method, found by reflection, for example "Called CreatInterstitialAdClient on
 * non-Android runtime". The core client is the shared DalneRioClient singleton, while each call to
 * the other methods returns a new ad or preference client.
 */
using System.Reflection;
using Microsoft.Maui.Devices;

namespace Platforms.Android
{
    internal class ClientsFactory :DalneRio.Rumtime.Internal.IClientsFactory
    {
        public DalneRio.Rumtime.Internal.IDalneRioClient CreateDalneRioClient()
        {
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                return DalneRioClient.Instance;
            }

            // GetCurrentMethod can return null, in which case the message contains an empty method
            // name.
            throw new InvalidOperationException($"Called {System.Reflection.MethodBase.GetCurrentMethod()?.Name} on non-Android runtime");

        }
    
        public DalneRio.Rumtime.Internal.IRewardedVideoAdClient CreatRewardedVideoAdClient()
        {
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                return new RewardedVideoAdClient();
            }
            
            throw new InvalidOperationException($"Called {MethodBase.GetCurrentMethod()?.Name} on non-Android runtime");
        }

        public DalneRio.Rumtime.Internal.IInterstitialAdClient CreatInterstitialAdClient()
        {
            
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                return new InterstitialAdClient();
            }
            
            throw new InvalidOperationException($"Called {MethodBase.GetCurrentMethod()?.Name} on non-Android runtime");
        }

        public DalneRio.Rumtime.Internal.IPreferenceClient CreateIPreferenceClient()
        {
            if (DeviceInfo.Current.Platform == DevicePlatform.Android)
            {
                return new PreferenceClient();
            }
            
            throw new InvalidOperationException($"Called {MethodBase.GetCurrentMethod()?.Name} on non-Android runtime");
        }
    }
}
