/*
 * Event arguments for banner load commands: the base type carries the requested size, and the
 * derived type adds the platform preference client. Both are fixed at construction because the
 * setters are private.
 */
using System;
using DalneRio.Rumtime.Internal;

namespace DalneRio.Controls.BannerAdView
{
    public class BannerLoadEventArgs: EventArgs
    {
        public AdSize AdSize { get; private set;  }

        public BannerLoadEventArgs(AdSize adSize) {
            AdSize = adSize;
        }
    }

    public class BannerLoadWithPreferenceEventArgs : BannerLoadEventArgs {
        public IPreferenceClient PreferenceClient { get; private set; }

        public BannerLoadWithPreferenceEventArgs(AdSize adSize, IPreferenceClient preferenceClient) :base(adSize) {
            PreferenceClient = preferenceClient;
        }
    }
}
