using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;
using HomeOfFootball;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Platform;
using Mopups.Services;

namespace Example;

/// <summary>
/// Plays Android's part for the app: makes MainApplication, launches MainActivity with an intent,
/// shows the window's page (its views are attached and loaded, the custom views the app registered
/// handlers for get their platform views) and passes on what the user and the system do.
/// </summary>
public sealed class Host
{
    /// <summary>The phone's screen, in device-independent units.</summary>
    public const double Width = 360, Height = 800;

    static readonly MethodInfo SendLoaded = typeof(VisualElement).GetMethod("SendLoaded", BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes)!;

    public MainApplication Application { get; }
    public MainActivity Activity { get; }
    public IServiceProvider Services => Application.Services;
    /// <summary>What the app logged, as logcat shows it (it is printed too).</summary>
    public System.Collections.Concurrent.ConcurrentQueue<string> Log { get; } = new();
    public Page Page => (Page)((Window)Activity.MauiWindow!).Page!;

    Host(Intent intent)
    {
        Application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        Application.OnCreate();
        Services.GetRequiredService<ILoggerFactory>().AddProvider(new Logcat(Log));
        Activity = new MainActivity { Intent = intent };
        Activity.PerformCreate(null);
        Screen.Root = Page;
        Page.DescendantAdded += (_, e) => Attach(e.Element);
        Attach(Page);
        ((ICrossPlatformLayout)Page).CrossPlatformMeasure(Width, Height);
        ((ICrossPlatformLayout)Page).CrossPlatformArrange(new Rect(0, 0, Width, Height));
        Page.SendAppearing();
    }

    /// <summary>Android launches the app with this intent (a plain launch when there is none).</summary>
    public static Host Start(Intent? intent = null) => new(intent ?? new Intent());

    /// <summary>An intent from its text: an optional link, then extras as key=value (key/inner=value goes into the bundle "key").</summary>
    public static Intent Intent(IEnumerable<string> parts)
    {
        var intent = new Intent();
        foreach (var part in parts)
        {
            var at = part.IndexOf('=');
            if (at < 0) { intent.DataString = part; continue; }
            var (key, value) = (part[..at], part[(at + 1)..]);
            var bundle = intent.Extras ??= new Bundle();
            if (key.IndexOf('/') is var slash and > 0)
            {
                var inner = bundle.GetBundle(key[..slash]) ?? new Bundle();
                inner.PutString(key[(slash + 1)..], value);
                bundle.PutBundle(key[..slash], inner);
            }
            else bundle.PutString(key, value);
        }
        return intent;
    }

    void Attach(Element element)
    {
        var context = new MauiContext(Services);
        var handlers = Services.GetRequiredService<IMauiHandlersFactory>();
        IReadOnlyList<IVisualTreeElement> tree;
        while (true)
        {
            // The app changes its views on its own thread; a read that meets a change is read again.
            try { tree = ((IVisualTreeElement)element).GetVisualTreeDescendants(); break; }
            catch (InvalidOperationException) { }
        }
        foreach (var view in new[] { element }.Concat(tree.OfType<Element>()).OfType<VisualElement>())
        {
            if (view.Handler == null && handlers.GetHandlerType(view.GetType()) is { } type && type.Assembly != typeof(IViewHandler).Assembly)
                view.ToHandler(context);
            SendLoaded.Invoke(view, null);
        }
    }

    public void Sleep() => Activity.PerformStop();
    public void Resume() => Activity.PerformRestart();
    public void NewIntent(Intent intent) => Activity.PerformNewIntent(intent);

    /// <summary>The app's log, as logcat shows it.</summary>
    sealed class Logcat(System.Collections.Concurrent.ConcurrentQueue<string> log) : ILoggerProvider
    {
        public ILogger CreateLogger(string categoryName) => new Category(log, categoryName);
        public void Dispose() { }

        sealed class Category(System.Collections.Concurrent.ConcurrentQueue<string> log, string name) : ILogger
        {
            public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
            public bool IsEnabled(LogLevel logLevel) => logLevel >= (name.StartsWith("System.") ? LogLevel.Warning : LogLevel.Information);
            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            {
                var line = $"{logLevel.ToString()[0]}/{name}: {formatter(state, exception)}";
                log.Enqueue(line);
                Console.WriteLine(line);
            }
        }
    }

    /// <summary>The back key: the top popup gets it first and, unless it keeps it, is closed (the popup library's default).</summary>
    public void Back()
    {
        if (MopupService.Instance.PopupStack.LastOrDefault() is not { } popup) Page.SendBackButtonPressed();
        else if (!popup.SendBackButtonPressed()) MopupService.Instance.PopAsync();
    }
}
