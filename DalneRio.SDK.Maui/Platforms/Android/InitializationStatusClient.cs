/*
 * Wraps the adapter status map built by DalneRioClient and hands the same dictionary, possibly
 * null, to callers of GetAdapterStatusMap.
 */
using DalneRio.Rumtime.Internal;

namespace Platforms.Android
{
    public class InitializationStatusClient: IInitializationStatusClient
    {
        private Dictionary<string, DalneRio.API.AdapterStatus>? adapterStatusMap;

        public InitializationStatusClient(Dictionary<string, DalneRio.API.AdapterStatus>? adapterStatusMap)
        {
            this.adapterStatusMap = adapterStatusMap;
        }

        public Dictionary<string, DalneRio.API.AdapterStatus>? GetAdapterStatusMap() {
            return adapterStatusMap;
        }
    }
}
