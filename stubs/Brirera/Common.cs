// Stand-in for the maker's common library (brirera.Common): object ids, the app's configuration,
// the user profile and the time provider.
using System.Security.Cryptography;

namespace brirera.Common
{
    public static class ObjectId
    {
        static int _counter = RandomNumberGenerator.GetInt32(0x1000000);

        /// <summary>A new 24-hex-digit id: the time in seconds, 5 random bytes and a counter.</summary>
        public static string GenerateNewId()
            => DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString("x8")
               + Convert.ToHexString(RandomNumberGenerator.GetBytes(5)).ToLowerInvariant()
               + (Interlocked.Increment(ref _counter) & 0xFFFFFF).ToString("x6");
    }

    public class AppConfiguration
    {
        public string ApiEndpoint { get; set; } = "";
        public string FeedApiEndpoint { get; set; } = "";
        public string TriviaApiEndpoint { get; set; } = "";
        public string PredictionApiEndpoint { get; set; } = "";
        public string UserApiEndpoint { get; set; } = "";
        public string NotificationApiEndpoint { get; set; } = "";
        public string TournamentApiEndpoint { get; set; } = "";
        public string LoginEndpoint { get; set; } = "";
        public string MatchApiEndpoint { get; set; } = "";
        public string MatchLiveEventApiEndpoint { get; set; } = "";
        public string ClientId { get; set; } = "";
        public string MediaUrl { get; set; } = "";
    }

    public interface ITimeProvider { DateTime UtcNow { get; } }
    public class TimeProvider : ITimeProvider { public DateTime UtcNow => DateTime.UtcNow; }
}

namespace brirera.Common.IdentityModels.ApplicationModels
{
    public class UserProfile
    {
        public string? Id { get; set; }
    }
}
