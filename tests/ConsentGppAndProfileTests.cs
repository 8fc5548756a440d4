/*
 * Tests two SDK features against a test server. The first is the GPP string and section ids the
 * SDK writes to preferences after banner choices. The second is per-user consent profiles that can
 * be switched, renamed and deleted. Each test starts a new server and a fresh install.
 * ServeGppData edits the served consent data before StartSDK, so that start reads GPP settings
 * with salePI mapped to C0004. UsNatField turns the last section of the stored string into bits so
 * tests can check single fields.
 */
using System.Text.Json.Nodes;
using Microsoft.Maui.Storage;
using SolviTro;
using Stubs.Servers;
using Xunit;

namespace Tests;

public class ConsentGppAndProfileTests : IAsyncLifetime
{
    static CMPSDK Sdk => CMPSDK.sharedInstance;
    static string Profiles => TestDevice.ConsentProfiles;
    StubServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await StubServer.StartAsync();
        TestDevice.FreshInstall();
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    Task<UploadToCMPCallbackPayload> Start()
        => Sdk.StartSDK(new Dictionary<string, string> { ["domaindata_url"] = _server.Url + "/bannersdk/v2/applicationdata" }, null);

    /// <summary>Serves the app's consent data with GPP on, the sale category mapped to group C0004.</summary>
    void ServeGppData(bool enabled) => TestDevice.ServeEditedConsentData(_server, data =>
        data["culture"]!["MobileData"]!["gppData"] = new JsonObject
        {
            ["general"] = new JsonObject { ["isEnabled"] = enabled, ["isKnownChildApplicable"] = false, ["isSensitiveDPApplicable"] = false, ["isMSPAEnabled"] = false, ["useGPPUSNational"] = true },
            ["gppCategoriesMap"] = new JsonObject { ["salePI"] = "C0004" },
        });

    /// <summary>Reads a 2-bit field of the US National section (core segment), per the GPP specification.</summary>
    static int UsNatField(string gppString, int bitOffset)
    {
        // Each character stands for its 6-bit index in this alphabet. For example, 'B' is index 1
        // and becomes 000001. The bits of all characters are joined, then read at the given
        // offset.
        const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";
        // The last '~'-separated part is the US National section, even when a TCF section comes
        // before it.
        var section = gppString.Split('~')[^1];
        var bits = string.Concat(section.Select(c => Convert.ToString(alphabet.IndexOf(c), 2).PadLeft(6, '0')));
        return Convert.ToInt32(bits.Substring(bitOffset, 2), 2);
    }

    /// <summary>
    /// Bit offsets of the two 2-bit fields the tests read with UsNatField.
    /// </summary>
    const int SaleOptOutNotice = 8, SaleOptOut = 18;

    [Fact]
    public async Task Gpp_string_follows_the_sale_consent_and_is_removed_when_gpp_is_off()
    {
        ServeGppData(enabled: true);
        await Start();

        Sdk.bannerAccept();
        var accepted = Preferences.Default.Get(GPPKeys.GppString, "");
        Sdk.bannerRejectAll();
        var rejected = Preferences.Default.Get(GPPKeys.GppString, "");

        Assert.StartsWith("DBABLA~", accepted);
        Assert.Equal("7", Preferences.Default.Get(GPPKeys.GppSID, ""));
        // With C0004 accepted, the notice field reads 1 and sale opt-out reads 2. After reject
        // all, sale opt-out reads 1, so the string follows the mapped group.
        Assert.Equal(1, UsNatField(accepted, SaleOptOutNotice));
        Assert.Equal(2, UsNatField(accepted, SaleOptOut));
        Assert.Equal(1, UsNatField(rejected, SaleOptOut));

        // With GPP switched off in the served data, the next start removes the stored GPP string
        // entirely.
        ServeGppData(enabled: false);
        await Start();
        Assert.False(Preferences.Default.ContainsKey(GPPKeys.GppString));
    }

    [Fact]
    public async Task Gpp_string_carries_the_tcf_section_for_tcf_2_2_when_a_tc_string_is_stored()
    {
        // A stored TC string makes the SDK list section 2 before 7 and put the TC string unchanged
        // as the second '~'-separated part.
        Preferences.Default.Set("IABTCF_TCString", "CPtcf22");
        ServeGppData(enabled: true);
        await Start();

        Sdk.bannerAccept();

        Assert.Equal("2_7", Preferences.Default.Get(GPPKeys.GppSID, ""));
        Assert.Equal("CPtcf22", Preferences.Default.Get(GPPKeys.GppString, "").Split('~')[1]);
    }

    [Fact]
    public async Task Profiles_keep_their_own_choices_and_can_be_renamed_and_deleted()
    {
        await Start();
        string guest = Sdk.dataSubjectID;
        Sdk.bannerAccept();

        var messages = new List<string>();
        // Keeps only the profile-management messages, so Single below sees exactly the switch
        // message.
        Sdk.SolviTroEventsSubscription += (_, e) =>
        {
            if (e.eventName == SolviTroEvent.EventNamesEnum.otDsidListForProfileManagement) messages.Add((string)e.eventPropertybag["message"]!);
        };
        // A new id has no stored consent, so the banner shows again and C0002 reads -1.
        Sdk.switchUserProfile("user-1");
        Assert.Equal("Switched to profile user-1", Assert.Single(messages));
        Assert.True(Sdk.showBanner);
        Assert.Equal(-1, Sdk.getConsentStatusForCategory("C0002"));
        Sdk.bannerRejectAll();

        Sdk.switchUserProfile(guest);
        Assert.Equal(1, Sdk.getConsentStatusForCategory("C0002"));
        // Renaming the current profile keeps its choices and makes the new name the data subject
        // ID. After it, userProfiles lists user-1 then user-2.
        Sdk.renameProfile(guest, "user-2");
        Assert.Equal("user-2", Sdk.dataSubjectID);
        Assert.Equal(1, Sdk.getConsentStatusForCategory("C0002"));
        Assert.Equal(["user-1", "user-2"], Sdk.userProfiles().Select(p => (string)p["dsid"]));

        Sdk.switchUserProfile("user-1");
        // Deleting removes the profile's folder. The current profile, user-1, keeps its rejected
        // C0002 at 0.
        Sdk.deleteProfile("user-2");
        Assert.Equal(["user-1"], Sdk.userProfiles().Select(p => (string)p["dsid"]));
        Assert.False(Directory.Exists(Path.Combine(Profiles, "user-2")));
        Assert.Equal(0, Sdk.getConsentStatusForCategory("C0002"));
    }
}
