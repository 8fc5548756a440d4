using System.Runtime.CompilerServices;

// The app, the SDKs and the device are process-wide singletons, as on a phone: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

static class TestDevice
{
    /// <summary>A fresh device for the test run: its own data folder, then Android's device services, an activity and an app.</summary>
    [ModuleInitializer]
    internal static void Start()
    {
        var data = Path.Combine(Path.GetTempPath(), "hof-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
        Android.AndroidDevice.Install(Path.Combine(data, "device"));
        Android.AndroidDevice.SetActivity(new Android.App.Activity());
        // The running app with its window, as on a phone (the SDKs' handlers read Application.Current; popups open over the window's page).
        ((IApplication)new Microsoft.Maui.Controls.Application { MainPage = new ContentPage() }).CreateWindow(null);
    }

    /// <summary>The consent SDK's profile folder on the device.</summary>
    internal static string ConsentProfiles => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SOLVITRO", "Profiles");

    /// <summary>Has the server serve a copy of its consent data document, changed by edit.</summary>
    internal static void ServeEditedConsentData(Stubs.Servers.StubServer server, Action<System.Text.Json.Nodes.JsonNode> edit)
    {
        var data = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(server.ConsentDataFile))!;
        edit(data);
        var file = Path.Combine(Path.GetTempPath(), $"consent-data-{Guid.NewGuid():N}.json");
        File.WriteAllText(file, data.ToJsonString());
        server.ConsentDataFile = file;
    }

    /// <summary>No preferences and no stored consent: the device as after a fresh install.</summary>
    internal static void FreshInstall()
    {
        Microsoft.Maui.Storage.Preferences.Default.Clear();
        if (Directory.Exists(ConsentProfiles)) Directory.Delete(ConsentProfiles, true);
        Directory.CreateDirectory(ConsentProfiles);
    }
}
