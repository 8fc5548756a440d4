/*
 * Code-behind for a maintenance screen that lets the user retry app setup or open the brand's
 * social media profiles. Each button handler first reports the click through EventService, tagged
 * with the "MAINTENANCE" screen name, and then acts. EventService and Logger are public fields
 * assigned from outside, and every use goes through a null-conditional call, so the page still
 * works without tracking or logging when they are unset.
 */
using brirera.Analytics.Client;
using brirera.UI.Services.Interfaces;
using Microsoft.Extensions.Logging;

namespace HomeOfFootball.Views;

public partial class Maintenance
{
    private const string InstagramUrl = "https://www.instagram.com/examplefootball";
    private const string FacebookUrl = "https://www.facebook.com/examplefootball";
    private const string TikTokUrl = "https://www.tiktok.com/@examplefootball";
    private const string XUrl = "https://x.com/examplefootball";
    private const string YoutubeUrl = "https://www.youtube.com/@examplefootball";
    private const string SnapchatUrl = "https://www.instagram.com/examplefootball/";
    
    public IEventService EventService;
    public ILogger<MainPage> Logger;

    public Maintenance()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The button stays disabled behind the spinner for a fixed five seconds, whatever SetupApp
    /// does, so repeated taps in that window are ignored.
    /// </summary>
    private async void RestartApp(object sender, EventArgs e)
    {
        EventService?.SendEvent(EventIds.MaintenanceRestartClick, null, "MAINTENANCE");
        RestartButton.Text = "";
        Spinner.IsRunning = true;
        Spinner.IsVisible = true;
        RestartButton.IsEnabled = false;
        (Application.Current?.MainPage as MainPage)?.SetupApp();
        await Task.Delay(5000);
        Spinner.IsRunning = false;
        Spinner.IsVisible = false;
        RestartButton.Text = "RESTART APP";
        RestartButton.IsEnabled = true;
    }

    /// <summary>
    /// All social clicks share one event id, and the platform is told apart by the "type" property.
    /// </summary>
    private void SendSocialClickEvent(string socialType)
    {
        var properties = new EventItemProperties { { "type", socialType } };
        EventService?.SendEvent(EventIds.MaintenanceSocialClick, properties, "MAINTENANCE");
    }

    private async void OnInstagramClicked(object sender, EventArgs e)
    {
        SendSocialClickEvent("Instagram");
        await OpenUrl(InstagramUrl);
    }

    private async void OnFacebookClicked(object sender, EventArgs e)
    {
        SendSocialClickEvent("Facebook");
        await OpenUrl(FacebookUrl);
    }

    private async void OnTikTokClicked(object sender, EventArgs e)
    {
        SendSocialClickEvent("TikTok");
        await OpenUrl(TikTokUrl);
    }

    private async void OnXClicked(object sender, EventArgs e)
    {
        SendSocialClickEvent("Twitter");
        await OpenUrl(XUrl);
    }

    private async void OnYoutubeClicked(object sender, EventArgs e)
    {
        SendSocialClickEvent("Youtube");
        await OpenUrl(YoutubeUrl);
    }
    
    private async Task OpenUrl(string url)
    {
        try
        {
            // A string that doesn't parse as an absolute URI is skipped without any logging.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(uri);
            }
        }
        catch (Exception ex)
        {
            // Launcher failures are logged and swallowed here, so they never escape the async void
            // click handlers.
            Logger?.LogError("something went wrong while opening socials: {ErrorMessage}", ex.Message);
        }
    }
}
