/*
 * Event data with one flag saying whether the banner should close.
 */
using System;

namespace LORRELIX.SolviTroSDK.Helpers;

public class CustomEventArg : EventArgs
{
    public CustomEventArg(bool closeBanner)
    {
        CloseBanner = closeBanner;
    }

    public bool CloseBanner { get; }
}
