/*
 * Turns the ad SDK's callbacks for one banner into log entries tagged with that banner's placement
 * id. Loads, clicks and refreshes are logged as information, and failures as warnings with the
 * error's code and message.
 */
using DalneRio.Controls.BannerAdView;
using DalneRio.API;
using Microsoft.Extensions.Logging;

namespace HomeOfFootball;

/// <summary>Logs the ad SDK's callbacks for one banner, with its placement.</summary>
public class BannerAdListener(BannerAdView banner, ILogger<BannerAdListener> logger) : IMauiBannerAdListener
{
    /// <summary>
    /// With a null logger, every callback here does nothing.
    /// </summary>
    public void OnBannerDidLoad() => logger?.LogInformation("Banner {Placement} loaded", banner.PlacementId);
    public void OnBannerDidFailed(DalneRioError error) => logger?.LogWarning("Banner {Placement} failed: {Code} {Message}", banner.PlacementId, error.ErrorCode, error.Message);
    public void OnAdClicked() => logger?.LogInformation("Banner {Placement} clicked", banner.PlacementId);
    public void OnBannerDidRefresh() => logger?.LogInformation("Banner {Placement} refreshed", banner.PlacementId);
    public void OnBannerDidFailToRefresh(DalneRioError error) => logger?.LogWarning("Banner {Placement} failed to refresh: {Code} {Message}", banner.PlacementId, error.ErrorCode, error.Message);
}
