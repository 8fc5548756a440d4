// Stand-ins for service packages the app registers: AppCenter (Start keeps the secret and the
// services it was given), BlazorApplicationInsights (keeps its configuration as a service) and
// Thinktecture WebShare (the web share service; sharing is the maker's web UI's job).
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string? AppSecret { get; private set; }
        public static Type[] Services { get; private set; } = [];

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services = services;
            Console.WriteLine($"[appcenter] started with {string.Join(", ", services.Select(s => s.Name))}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics { public static class Analytics { } }

namespace Microsoft.AppCenter.Crashes { public static class Crashes { } }

namespace BlazorApplicationInsights
{
    public class Config
    {
        public string? ConnectionString { get; set; }
        public int MaxAjaxCallsPerView { get; set; }
        public bool EnableDebug { get; set; }
        public bool EnableAutoRouteTracking { get; set; }
    }

    public static class ApplicationInsightsServiceCollectionExtensions
    {
        public static IServiceCollection AddApplicationInsightsWebAssembly(this IServiceCollection services, Action<Config> configure)
        {
            var config = new Config();
            configure(config);
            return services.AddSingleton(config);
        }
    }
}

namespace BlazorApplicationInsights.Interfaces { public interface IApplicationInsights { } }

namespace Thinktecture.Blazor.WebShare
{
    public interface IWebShareService { }
    public class WebShareService : IWebShareService { }
}
