/*
 * Signs the user in through Apple, Facebook or Google with the MAUI WebAuthenticator, then routes
 * the tokens it gets back to an in-app login page. Each public method builds a login URL with the
 * guest id and login location, and the shared Login method runs the browser flow.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Authentication;
using brirera.Common;
using brirera.UI;
using brirera.UI.Services.Interfaces;
using INavigationService = brirera.UI.Services.INavigationService;

namespace HomeOfFootball;

public class Authentication : IAuthentication
{
    private INavigationService _navigation;
    private ILogger<Authentication> _logger;
    private readonly string _appleReturnUrl;
    private readonly string _facebookReturnUrl;
    private readonly string _googleReturnUrl;

    public Authentication(AppConfiguration appConfiguration, INavigationService navigation,
        ILogger<Authentication> logger)
    {
        _navigation = navigation;
        _logger = logger;

        _appleReturnUrl = appConfiguration.LoginEndpoint + "/login/apple?returnUrl=homeoffootball://";
        _facebookReturnUrl = appConfiguration.LoginEndpoint + "/login/facebook?returnUrl=homeoffootball://";
        _googleReturnUrl = appConfiguration.LoginEndpoint + "/login/google?returnUrl=homeoffootball://";
    }

    public void LoginWithFacebook(string guestId, string loginLocation)
    {
        // guestId and loginLocation are put into the query string just as they are given.
        Login($"{_facebookReturnUrl}&guestId={guestId}&loginFrom={loginLocation}", "Facebook", "homeoffootball://", loginLocation);
    }

    public void LoginWithGoogle(string guestId, string loginLocation)
    {
        Login($"{_googleReturnUrl}&guestId={guestId}&loginFrom={loginLocation}", "Google", "homeoffootball://", loginLocation);
    }

    public void LoginWithApple(string guestId, string loginLocation)
    {
        Login($"{_appleReturnUrl}&guestId={guestId}&loginFrom={loginLocation}", "Apple", "homeoffootball://", loginLocation);
    }
    
    /// <summary>
    /// Being async void, the caller gets control back at the first await and cannot await the
    /// result, so every error has to be handled inside.
    /// </summary>
    private async void Login(string url, string platformName, string callback, string loginLocation)
    {
        try
        {
            var result = await WebAuthenticator.Default.AuthenticateAsync(new Uri(url), new Uri(callback));
            // A null result leaves both tokens null, and they show up as empty values in the route
            // below.
            var accessToken = result?.AccessToken;
            var refreshToken = result?.RefreshToken;
            _navigation.NavigateTo($"/auth/ext-login/{platformName}?access_token={accessToken}&refresh_token={refreshToken}");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Exception while logging in");
            // On any failure, including a sign-in the user cancels, the app goes to the root route
            // and replaces the current page.
            _navigation.NavigateToWithReplace("/");
        }
    }
}
