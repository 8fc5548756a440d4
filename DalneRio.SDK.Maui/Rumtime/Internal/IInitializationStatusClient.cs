using DalneRio.API;
using System.Collections.Generic;

namespace DalneRio.Rumtime.Internal
{
    /// <summary>
    /// This interface defines methods related to SDK initialization status and its adapters.
    /// </summary>
    public interface IInitializationStatusClient
    {
        /// <summary>
        /// It returns the dictionary object containing all the mediation adapters and it's status.
        /// </summary>
        /// <returns>
        /// Dictionary object containing all the mediation adpaters with its status.
        /// </returns>
        Dictionary<string, AdapterStatus> GetAdapterStatusMap();
    }
}
