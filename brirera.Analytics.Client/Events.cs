/*
 * Maps numeric event ids to the event names sent with each item: EventCodes gives callers named
 * ids, and Events.GetEventName turns an id into its string, failing for any id without an entry.
 * The two lists hold the same 78 ids in different orders, and order does not matter because lookup
 * is by key. Adding an event means adding a constant to EventCodes and a matching entry to this
 * dictionary, or Collect will throw for it.
 */
namespace brirera.Analytics.Client;

public static class Events{
    /// <summary>
    /// A collection initializer calls Add, so a repeated key would throw while the class
    /// initializes and every later use of Events would fail; the names also need not match the
    /// EventCodes constant names, for example 9000 is LoginPageError there but maps to error_login.
    /// </summary>
    private static readonly Dictionary<int,string> EventDict = new Dictionary<int,string>{
        {100,"screen_view"},
{202,"article_click"},
{203,"poll_click"},
{204,"quiz_click"},
{205,"match_click"},
{210,"comment_click"},
{211,"like"},
{212,"unlike"},
{213,"share"},
{215,"play"},
{217,"navigate_home"},
{218,"navigate_news"},
{219,"navigate_matches"},
{222,"navigate_profile"},
{225,"media_click"},
{232,"invite_click"},
{236,"logout"},
{244,"favourite"},
{245,"unfavourite"},
{246,"team_click"},
{247,"player_click"},
{256,"social_login_click"},
{257,"login_success"},
{258,"registration_skip"},
{259,"registration_success"},
{260,"email_opt_in"},
{261,"code_resend"},
{262,"pause"},
{270,"lock_prediction"},
{273,"league_click"},
{274,"country_click"},
{279,"tab_click"},
{280,"view"},
{281,"create_account"},
{283,"username_suggestion"},
{284,"navigate_registration"},
{285,"friends_predictions"},
{286,"join_prediction"},
{287,"navigate_prediction_arena"},
{288,"leaderboard_click"},
{291,"session_start"},
{292,"session_end"},
{294,"select_date"},
{295,"prediction_league_click"},
{296,"calendar_click"},
{316,"toggle_on"},
{317,"toggle_off"},
{297,"league_filter"},
{298,"notification_opt_in"},
{307,"notification_opt_out"},
{289,"unlock_predictions_yes"},
{290,"unlock_predictions_no"},
{9000,"error_login"},
{9001,"error_collector"},
{302,"dynamic_link_click"},
{303,"dynamic_link_download"},
{304,"dynamic_link_app_open"},
{305,"dynamic_link_install_app_open"},
{306,"download"},
{310,"content_click"},
{267,"disallow"},
{268,"allow"},
{233,"settings_click"},
{312,"create_leaderboard_click"},
{313,"join_leaderboard"},
{314,"leave_leaderboard"},
{315,"option_click"},
{311,"notification_open"},
{318,"score_breakdown_click"},
{231,"profile_photo_click"},
{301,"profile_photo_success"},
{271,"save_click"},
{300,"delete_account"},
{308,"accept_friend"},
{309,"decline_friend"},
{323,"link_click"},
{321,"restart_app"},
{322,"social_click"}
};

    // Method to get the event name by ID
    public static string GetEventName(int id){
        // TryGetValue does a single lookup; for example id 211 returns like, while an id such as
        // 201, which has no entry, falls through to the throw.
        if (EventDict.TryGetValue(id, out var eventName)){
            return eventName;
        }
        else{
            // The exception carries no id; AnalyticsClient.Collect calls this synchronously, so an
            // unknown id stops that call before anything is logged or sent.
            throw new KeyNotFoundException();
        }
    }




}

/// <summary>
/// Named ids for callers to pass to Collect; each value here has a name entry in Events, and the
/// constants are not sorted by value.
/// </summary>
public static class EventCodes{
    public const int ScreenView = 100;
    public const int ArticleClick = 202;
    public const int PollClick = 203;
    public const int QuizClick = 204;
    public const int MatchClick = 205;
    public const int CommentClick = 210;
    public const int Like = 211;
    public const int Unlike = 212;
    public const int Share = 213;
    public const int Play = 215;
    public const int NavigateHome = 217;
    public const int NavigateNews = 218;
    public const int NavigateMatches = 219;
    public const int NavigateProfile = 222;
    public const int MediaClick = 225;
    public const int InviteClick = 232;
    public const int SettingsClick = 233;
    public const int Logout = 236;
    public const int Favourite = 244;
    public const int Unfavourite = 245;
    public const int TeamClick = 246;
    public const int PlayerClick = 247;
    public const int SocialLoginClick = 256;
    public const int LoginSuccess = 257;
    public const int RegistrationSkip = 258;
    public const int RegistrationSuccess = 259;
    public const int EmailOptIn = 260;
    public const int CodeResend = 261;
    public const int Pause = 262;
    public const int Disallow = 267;
    public const int Allow = 268;
    public const int LockPrediction = 270;
    public const int LeagueClick = 273;
    public const int CountryClick = 274;
    public const int TabClick = 279;
    public const int View = 280;
    public const int CreateAccount = 281;
    public const int UsernameSuggestion = 283;
    public const int NavigateRegistration = 284;
    public const int FriendsPredictions = 285;
    public const int JoinPrediction = 286;
    public const int NavigatePredictionArena = 287;
    public const int LeaderboardClick = 288;
    /// <summary>
    /// These leaderboard ids sit among the 280s in this list but are 312 to 314; only the value
    /// matters to the lookup.
    /// </summary>
    public const int CreateLeaderboardClick=312;
    public const int JoinLeaderboard=313;
    public const int LeaveLeaderboard=314;
    public const int OptionClick=315;
    public const int SessionStart = 291;
    public const int SessionEnd = 292;
    public const int SelectDate = 294;
    public const int PredictionLeagueClick = 295;
    public const int CalendarClick = 296;
    public const int LeagueFilter = 297;
    public const int NotificationOptIn = 298;
    /// <summary>
    /// NotificationOptOut is 307, not next to the opt-in value 298, so ids cannot be inferred from
    /// their neighbours.
    /// </summary>
    public const int NotificationOptOut = 307;
    public const int UnlockPredictionsYes = 289;
    public const int UnlockPredictionsNo = 290;
    public const int DynamicLinkClick = 302;
    public const int DynamicLinkDownload = 303;
    public const int DynamicLinkAppOpen = 304;
    public const int DynamicLinkInstallAppOpen = 305;
    public const int Download = 306;
    public const int LinkClick = 323;
    public const int ContentClick = 310;
    public const int ToggleOn = 316;
    public const int ToggleOff = 317;
    public const int ScoreBreakdownClick = 318;
    public const int NotificationOpen = 311;
    public const int RestartApp = 321;
    public const int SocialClick = 322;
    public const int ProfilePhotoClick = 231;
    public const int ProfilePhotoSuccess = 301;
    public const int SaveClick = 271;
    public const int DeleteAccount = 300;
    public const int AcceptFriend = 308;
    public const int DeclineFriend = 309;
    /// <summary>
    /// Error events use a separate range from 9000, clear of the 100 to 323 span used by all other
    /// ids.
    /// </summary>
    public const int LoginPageError = 9000;
    public const int CollectorError = 9001;
}
