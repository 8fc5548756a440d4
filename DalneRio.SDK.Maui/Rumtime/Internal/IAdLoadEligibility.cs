using System;

namespace DalneRio.Rumtime.Internal
{

    /// <summary>
    /// This interface defines methods/contract to manage ad loading eligibility based on ad loaded interval.
    /// </summary>
    public interface IAdLoadEligibility
    {
        /// <summary>
        /// Determines whether ad is ready to load or not. 
        /// </summary>
        /// <returns> Returns true if the ad is ready to load else returns false.</returns>
        bool CanLoadAd();

        /// <summary>
        /// This method updates last ad loaded time of either now or provided time value.
        /// </summary>
        /// <param name="lastLoadedAt">Last ad loaded time</param>
        void UpdateLastLoadTime(DateTime? lastLoadedAt = null);
    }
}
