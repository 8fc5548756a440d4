/*
 * Wraps the status client handed back when SDK initialization completes, and exposes that client's
 * adapter map.
 */
using DalneRio.Rumtime.Internal;
using System.Collections.Generic;

namespace DalneRio.API
{
    public class InitializationStatus
    {
        private IInitializationStatusClient _initializationStatusClient;

        internal InitializationStatus(IInitializationStatusClient initializationStatusClient)
        {
            _initializationStatusClient = initializationStatusClient;
        }

        /// <summary>
        /// Delegates on every call and makes no copy of its own, so callers get whatever dictionary
        /// the client returns.
        /// </summary>
        public Dictionary<string, AdapterStatus> GetAdapterStatusMap()
        {
            return _initializationStatusClient.GetAdapterStatusMap();
        }
    }
}
