/*
 * Builds the error reported when the eligibility check refuses a banner load, with code 1.
 */
using DalneRio.API;

namespace DalneRio.Rumtime.Internal
{
    internal class DalneRioErrorUtils
    {
        internal static DalneRioError AlreadyLoadedError()
        {
            return new DalneRioError(1,"Banner ad already loaded");
        }
    }
}
