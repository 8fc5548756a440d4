/*
 * Limits how often banners load by remembering when the last load was sent. CanLoadAd allows a
 * load if none has been recorded, or if strictly more than Constants.LoadTimeLimit seconds have
 * passed since then, measured with local DateTime.Now.
 */
using System;

namespace DalneRio.Rumtime.Internal
{
    internal class BannerAdLoadEligibility : IAdLoadEligibility
    {
        private DateTime? _lastLoadedAt;

        public BannerAdLoadEligibility() {
        }

        public BannerAdLoadEligibility(DateTime? lastLoadedAt) {
            _lastLoadedAt = lastLoadedAt;
        }

        public bool CanLoadAd() {
            if(!_lastLoadedAt.HasValue) {
                return true;
            }
            var currentTime = DateTime.Now;
            var timeDifference = currentTime - _lastLoadedAt;
            // With a limit of 30, for example, a call exactly 30 seconds after the last load is
            // refused, while one at 30.5 seconds is allowed.
            return timeDifference?.TotalSeconds > Constants.LoadTimeLimit;
        }

        public void UpdateLastLoadTime(DateTime? lastLoadedAt = null) {
            _lastLoadedAt = lastLoadedAt ?? DateTime.Now;
        }
    }
}
