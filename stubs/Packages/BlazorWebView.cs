// Stand-in for the MAUI BlazorWebView package (Microsoft.AspNetCore.Components.WebView.Maui): it
// keeps its host page and root components, raises its initializing and initialized events when it
// is loaded (with an Android web view of the current activity), and raises UrlLoading for each URL
// it is asked to load, opening the URL in the browser when the strategy says so. It renders nothing.
using Microsoft.AspNetCore.Components.WebView;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.AspNetCore.Components.WebView
{
    public enum UrlLoadingStrategy { OpenExternally, OpenInWebView, CancelLoad }

    public class UrlLoadingEventArgs(Uri url, UrlLoadingStrategy strategy) : EventArgs
    {
        public Uri Url { get; } = url;
        public UrlLoadingStrategy UrlLoadingStrategy { get; set; } = strategy;
    }

    public class BlazorWebViewInitializingEventArgs : EventArgs { }

    public class BlazorWebViewInitializedEventArgs(Android.Webkit.WebView webView) : EventArgs
    {
        public Android.Webkit.WebView WebView { get; } = webView;
    }
}

namespace Microsoft.AspNetCore.Components.WebView.Maui
{
    public class RootComponent
    {
        public string? Selector { get; set; }
        public Type? ComponentType { get; set; }
    }

    public class BlazorWebView : View
    {
        public BlazorWebView() => Loaded += (_, _) => Initialize();

        public string? HostPage { get; set; }
        public List<RootComponent> RootComponents { get; } = new();
        public Android.Webkit.WebView? WebView { get; private set; }

        public event EventHandler<BlazorWebViewInitializingEventArgs>? BlazorWebViewInitializing;
        public event EventHandler<BlazorWebViewInitializedEventArgs>? BlazorWebViewInitialized;
        public event EventHandler<UrlLoadingEventArgs>? UrlLoading;

        void Initialize()
        {
            if (WebView != null) return;
            BlazorWebViewInitializing?.Invoke(this, new());
            WebView = new Android.Webkit.WebView(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity!);
            BlazorWebViewInitialized?.Invoke(this, new(WebView));
        }

        /// <summary>The page asks to load the URL: the app's own address stays in the web view, others open in the browser unless the app's handler decides otherwise.</summary>
        public async Task<UrlLoadingStrategy> LoadUrlAsync(Uri url)
        {
            var args = new UrlLoadingEventArgs(url, url.Host == "0.0.0.0" ? UrlLoadingStrategy.OpenInWebView : UrlLoadingStrategy.OpenExternally);
            UrlLoading?.Invoke(this, args);
            if (args.UrlLoadingStrategy == UrlLoadingStrategy.OpenExternally) await Launcher.OpenAsync(url);
            return args.UrlLoadingStrategy;
        }
    }

    public static class BlazorWebViewServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazorWebViewDeveloperTools(this IServiceCollection services) => services;
    }
}
