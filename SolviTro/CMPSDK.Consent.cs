/*
 * Starts the consent engine and keeps one data subject's consent choices. StartSDK fetches the
 * server's consent data, loads or creates a profile, builds the JSON that the banner, the
 * preference center and the vendor list read, and decides whether the banner shows. User toggles
 * are staged per section in m_changes and reach the profile's stored consents only through commit,
 * which the banner and preference-center actions call. refreshGroups has to run after staging or
 * loading so that the UI's toggle fields follow staged-over-stored values. Events go out through
 * SolviTroEventsSubscription, and profile folders can be switched, deleted and renamed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using static SolviTro.TELDANIXEnums;

namespace SolviTro
{
    /// <summary>
    /// Start-up, the banner decision and the consent store. Each data subject (profile) has a
    /// folder holding profile.json with its choices per group, SDK and vendor and its last
    /// interaction; changes are staged by the "OnChanges" calls and stored by saveChanges.
    /// </summary>
    public partial class CMPSDK
    {
        /// <summary>
        /// Section names that key both the staged changes and the profile's "consents" object;
        /// commit walks them in this order.
        /// </summary>
        const string Groups = "groups", LegInt = "legInt", Sdks = "sdks", Vendors = "vendors", VendorsLegInt = "vendorsLegInt", GoogleVendors = "googleVendors";
        /// <summary>
        /// Builds a new array on every read.
        /// </summary>
        static string[] Sections => new[] { Groups, LegInt, Sdks, Vendors, VendorsLegInt, GoogleVendors };

        private readonly string m_SolviTro_ProfilesDirectory;
        /// <summary>
        /// The active profile's parsed profile.json: "consents" with one object per section, plus
        /// lastInteraction, lastInteractionDate and, with GPP on, "gpp". It is null until
        /// loadProfile runs.
        /// </summary>
        private JObject m_profile;
        /// <summary>
        /// Staged choices per section, mapping an id to 1 or 0. It is emptied on load, commit,
        /// setAll, bannerClose and clearOnClose.
        /// </summary>
        private JObject m_changes = newSections();

        public List<string> sessionLogs { get; } = new List<string>();
        public event EventHandler<SolviTroEventArgs> SolviTroEventsSubscription;
        public bool showBanner { get; set; }
        /// <summary>
        /// Set by decideBanner to 101 (no stored choice) or 102 (choice stored);
        /// printBannerDisplayReason explains any other value as asked by the app.
        /// </summary>
        public int bannerDisplayReasonCode { get; set; }
        public JObject dataForBanner { get; set; }
        public JObject dataForPreferenceCenter { get; set; }
        internal JObject m_PreferenceCenterUIData;
        internal JObject m_serverData;
        /// <summary>
        /// Parameters given to StartSDK; apiVersion is read by sdkVersionDbl and languageCode by
        /// the vendor list.
        /// </summary>
        internal Dictionary<string, string> m_sdkParams = new Dictionary<string, string>();
        public string iabType { get; private set; } = "";
        public string dataSubjectID { get; private set; }
        internal bool isGPPEnabled;
        /// <summary>
        /// Folder of the active profile; saveProfile writes profile.json here.
        /// </summary>
        internal string m_ACTIVE_PROFILE_DIR;

        /// <summary>
        /// Ensures the Images and Profiles folders exist under local application data before any
        /// profile is read or written; CreateDirectory does nothing for a folder that already
        /// exists.
        /// </summary>
        private CMPSDK()
        {
            string sdkDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SOLVITRO");
            m_SolviTro_ImagesDirectory = Path.Combine(sdkDirectory, "Images");
            m_SolviTro_ProfilesDirectory = Path.Combine(sdkDirectory, "Profiles");
            Directory.CreateDirectory(m_SolviTro_ImagesDirectory);
            Directory.CreateDirectory(m_SolviTro_ProfilesDirectory);
            Preferences = Microsoft.Maui.Storage.Preferences.Default;
#pragma warning disable SYSLIB0014
            sharedWebClient = new WebClient();
#pragma warning restore SYSLIB0014
        }

        /// <summary>
        /// Downloads the consent data from the domaindata_url parameter and builds everything the UI
        /// reads; raises otConsentDataIsReady when done. A failure comes back in the payload.
        /// </summary>
        public async Task<UploadToCMPCallbackPayload> StartSDK(Dictionary<string, string> sdkParams, Action<UploadToCMPCallbackPayload> completion)
        {
            // The payload is both returned and passed to completion whether or not a step throws;
            // hasException tells which.
            var answer = new UploadToCMPCallbackPayload();
            try
            {
                // Stored first, because the builders below read languageCode and apiVersion from
                // it.
                m_sdkParams = sdkParams;
                DateTime start = DateTime.Now;
                using (var http = new HttpClient())
                {
                    // A network or JSON failure jumps to the catch and skips every later step, so
                    // otConsentDataIsReady is not raised.
                    m_serverData = JObject.Parse(await http.GetStringAsync(sdkParams["domaindata_url"]));
                }
                TELDANIX_performance_logger((int)performanceMetricEnum.otSetupDataFetchTime, start, DateTime.Now);

                start = DateTime.Now;
                // A missing culture object makes the cast or the indexer throw into the catch.
                JObject culture = (JObject)m_serverData["culture"];
                DomainData = (JObject)culture["DomainData"];
                CommonData = (JObject)culture["CommonData"];
                MobileData = (JObject)culture["MobileData"];
                iabType = DomainData["IabType"]?.ToString() ?? "";
                // The profile id comes from the identifier parameter, otherwise from the last
                // active profile in preferences. When the result is empty, a new GUID starts a
                // fresh profile.
                string dsid = sdkParams.TryGetValue("identifier", out var identifier) ? identifier : Preferences.Get("SolviTro_activeProfile", "");
                // Loaded before the builders, so refreshGroups and decideBanner below see this
                // profile's choices.
                loadProfile(dsid != "" ? dsid : Guid.NewGuid().ToString());
                // Built here because addPreferenceCenterLookToVendorList later merges into it.
                dataForVendorList = buildDataForVendorList(m_serverData);
                TELDANIX_performance_logger((int)performanceMetricEnum.iabVendorDataProcessTime, start, DateTime.Now);

                start = DateTime.Now;
                parseGPPData();
                // GPP counts as enabled only with a gppData section and a general.isEnabled of
                // true.
                isGPPEnabled = MobileData["gppData"] != null && GPPMobileDataModel.general?.isEnabled == true;
                processGPPData();
                dataForBanner = buildDataForBanner(m_serverData);
                // Both properties hold the same object, so refreshGroups' in-place edits show
                // through dataForPreferenceCenter as well.
                dataForPreferenceCenter = m_PreferenceCenterUIData = buildDataForPreferenceCenter(m_serverData);
                // Must follow the preference center build, because it clones that data.
                addPreferenceCenterLookToVendorList();
                // Fills the toggle fields first; decideBanner then reads only the profile's
                // lastInteraction.
                refreshGroups();
                decideBanner();
                TELDANIX_performance_logger((int)performanceMetricEnum.teldaNixDataProcessTime, start, DateTime.Now);
                raise(SolviTroEvent.EventNamesEnum.otConsentDataIsReady);
            }
            catch (Exception exception)
            {
                answer.hasException = true;
                answer.exception = exception;
                TELDANIX_logger("StartSDK error -> " + exception);
            }
            completion?.Invoke(answer);
            return answer;
        }

        /// <summary>
        /// The api version as a number, major + minor / 100, so that 6.5 &lt; 6.24. Without an
        /// apiVersion parameter the newest data format applies.
        /// </summary>
        internal double sdkVersionDbl()
        {
            // Without parameters or an apiVersion, the result is double.MaxValue, so every "older
            // than" comparison is false.
            if (m_sdkParams == null || !m_sdkParams.TryGetValue("apiVersion", out var version) || string.IsNullOrEmpty(version))
                return double.MaxValue;
            // For example, "6.24" gives 6 + 24/100 = 6.24 and "6.5" gives 6.05; a non-numeric part
            // makes int.Parse throw.
            string[] parts = version.Split('.');
            int minor = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            return int.Parse(parts[0]) + minor / 100.0;
        }

        /// <summary>
        /// With errorWhenNoMatch false, SelectToken returns null for a missing path instead of
        /// throwing.
        /// </summary>
        internal bool PathExists(JObject data, string path) => data.SelectToken(path, false) != null;

        /// <summary>Before 6.24 the preference center shows the server's groups with the DomainData texts.</summary>
        private JObject buildDataForPreferenceCenterPre624(JObject serverData)
        {
            JObject domainData = (JObject)serverData["culture"]["DomainData"];
            return new JObject
            {
                ["groups"] = domainData["Groups"],
                ["LegIntSettings"] = domainData["LegIntSettings"],
                ["iabType"] = iabType,
                ["IabLegalTextUrl"] = serverData["culture"]["CommonData"]["IabLegalTextUrl"]?.ToString(),
                ["preferenceCenterMainText"] = domainData["MainText"]?.ToString(),
                ["preferenceCenterMainInfotext"] = domainData["MainInfoText"]?.ToString(),
            };
        }

        /// <summary>
        /// The vendor list: the server's IAB purposes (its "vendors" section) as groups and filters,
        /// its texts, and its IAB and Google vendors (their toggles are set by refreshGroups).
        /// </summary>
        private JObject buildDataForVendorList(JObject serverData)
        {
            // A missing vendors section becomes an empty object, so the lists below come out
            // empty.
            JToken section = serverData["vendors"] ?? new JObject();
            var data = new JObject();
            // A purpose named "1" becomes a group with the ids "IABV2_1" and KeyId 1; a
            // non-numeric name makes int.Parse throw.
            var purposes = new JArray(section["purposes"]?.Children<JProperty>().Select(p => new JObject
            {
                ["OptanonGroupId"] = "IABV2_" + p.Name,
                ["CustomGroupId"] = "IABV2_" + p.Name,
                ["KeyId"] = int.Parse(p.Name),
                ["Type"] = "IAB2V2_PURPOSE",
                ["GroupNameMobile"] = p.Value,
            }) ?? Enumerable.Empty<JObject>());
            data["Groups"] = purposes;
            data["vendorListFilterOptions"] = purposes;
            data["IABGroupsPrefixData"] = new JObject { ["Purpose"] = "IABV2", ["SpecialPurpose"] = "ISPV2", ["Feature"] = "IFEV2", ["SpecialFeature"] = "ISFV2", ["Stack"] = "IABV2STACK" };
            // The language code falls back to "en".
            data["languageFromCulture"] = m_sdkParams.TryGetValue("languageCode", out var language) ? language : "en";
            data["vendorListPageHeaderTitle"] = MobileData.SelectToken("preferenceCenterData.vendorList.general.pageHeaderTitle");
            data["vendorListAllowAllConsentText"] = MobileData.SelectToken("preferenceCenterData.vendorList.general.allowAllConsentText");
            data["vendorListPolicyLinkShow"] = true;
            // Copies each DomainData text under the key the vendor list reads it by.
            foreach (var (key, text) in new[]
            {
                ("pCenterVendorListSearch", "PCenterVendorListSearch"), ("iabVendorsText", "PCIABVendorsText"), ("googleVendorsText", "PCGoogleVendorsText"),
                ("vendorListCookiePolicyText", "PCenterViewPrivacyPolicyText"), ("vendorListConsentPurposesText", "ConsentPurposesText"),
                ("vendorListLegitimateInterestText", "LegitimateInterestPurposesText"), ("PCVListDataRetentionText", "PCVListDataRetentionText"),
                ("PCVListStdRetentionText", "PCVListStdRetentionText"), ("vendorListLifespanText", "LifespanText"),
                ("vendorListLifespanDay", "LifespanTypeText"), ("vendorListLifespanDays", "LifespanDurationText"),
            })
                data[key] = DomainData[text];

            var vendors = new JArray();
            // IAB vendors come first, then Google vendors, each flagged by isGoogleVendor.
            foreach (var (list, google) in new[] { ("iab", false), ("google", true) })
            {
                foreach (JObject vendor in section[list]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                {
                    // Cloned so that the toggle fields added later do not change m_serverData.
                    var copy = (JObject)vendor.DeepClone();
                    copy["isGoogleVendor"] = google;
                    copy["shouldShowVendor"] = true;
                    // A Google vendor always has a consent toggle; an IAB vendor has one only with
                    // a non-empty purposes list.
                    copy["shouldShowConsentToggleForVendor"] = google || copy["purposes"]?.Any() == true;
                    copy["shouldShowLegitimateInterestToggleForVendor"] = copy["legIntPurposes"]?.Any() == true;
                    vendors.Add(copy);
                }
            }
            data["vendors"] = vendors;
            return data;
        }

        /// <summary>The vendor list takes the preference center's texts and colours, some under the names it reads them by.</summary>
        private void addPreferenceCenterLookToVendorList()
        {
            // Cloned so that the preference center's own data stays unchanged; its groups are
            // dropped so that the vendor list does not carry them.
            var data = (JObject)m_PreferenceCenterUIData.DeepClone();
            data.Remove("groups");
            data.Merge(dataForVendorList);
            // The vendor list reads these colours and texts under its own names, so they are
            // copied from the preference center keys.
            data["vendorListBackgroundColorCalculated"] = data["backgroundColorCalculated"];
            data["listItemTitleTextColorCalculated"] = data["purposeListItemTitleTextColorCalculated"];
            data["applyFiltersText"] = data["sdklistApplyFiltersText"];
            data["cancelFiltersText"] = data["sdklistCancelFiltersText"];
            data["vendorListConsentText"] = data["purposeListItemConsentText"];
            data["vendorListLegitInterestText"] = data["purposeListItemLegitInterestText"];
            // Replaces the vendor list object, so refreshGroups must run afterwards to set toggles
            // on this new object.
            dataForVendorList = data;
        }

        private void decideBanner()
        {
            // Any stored interaction, even a banner close, hides the banner.
            bool interacted = m_profile["lastInteraction"] != null;
            showBanner = !interacted;
            bannerDisplayReasonCode = interacted ? 102 : 101;
        }

        public void printBannerDisplayReason()
        {
            string reason = bannerDisplayReasonCode switch
            {
                101 => "the user has not made a choice yet",
                102 => "the user's choice is stored",
                _ => "asked by the app",
            };
            TELDANIX_logger($"Banner display reason {bannerDisplayReasonCode}: {(showBanner ? "shown" : "not shown")}, {reason}");
        }

        #region Consent store

        /// <summary>
        /// Each call returns a new object holding the six sections, each empty.
        /// </summary>
        private static JObject newSections() => new JObject(Sections.Select(s => new JProperty(s, new JObject())));

        private string profileFile(string directory) => Path.Combine(directory, "profile.json");

        private void loadProfile(string dsid)
        {
            m_ACTIVE_PROFILE_DIR = Path.Combine(m_SolviTro_ProfilesDirectory, dsid);
            Directory.CreateDirectory(m_ACTIVE_PROFILE_DIR);
            string file = profileFile(m_ACTIVE_PROFILE_DIR);
            // A missing file gives an empty store with no lastInteraction, so the banner will
            // show; an unreadable file makes JObject.Parse throw.
            m_profile = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject { ["consents"] = newSections() };
            // Staged choices of the previous profile are dropped.
            m_changes = newSections();
            dataSubjectID = dsid;
            // Remembers the active profile for the next StartSDK without an identifier.
            Preferences.Set("SolviTro_activeProfile", dsid);
            // The guest id is set only once, to the first profile ever loaded; isAnonymousDS
            // compares against it.
            if (!Preferences.ContainsKey("SolviTro_guestDSID")) Preferences.Set("SolviTro_guestDSID", dsid);
        }

        /// <summary>
        /// Rewrites the whole file with the current profile.
        /// </summary>
        private void saveProfile() => File.WriteAllText(profileFile(m_ACTIVE_PROFILE_DIR), m_profile.ToString());

        internal bool isAnonymousDS(string dsid) => dsid == Preferences.Get("SolviTro_guestDSID", "");

        /// <summary>
        /// Yields nothing before DomainData is loaded or when it has no Groups.
        /// </summary>
        private IEnumerable<JObject> serverGroups() => DomainData?["Groups"]?.Children<JObject>() ?? Enumerable.Empty<JObject>();

        /// <summary>
        /// Matches "always active" in any letter case.
        /// </summary>
        private static bool isAlwaysActive(JToken group) => string.Equals(group["Status"]?.ToString(), "always active", StringComparison.OrdinalIgnoreCase);

        private int storedValue(string section, string id)
        {
            // A staged value wins over the stored one; for example, a staged 0 over a stored 1
            // returns 0, and an id with neither returns -1.
            JToken value = m_changes[section][id] ?? m_profile["consents"][section][id];
            return value == null ? -1 : value.ToObject<int>();
        }

        /// <summary>1 or 0 as stored for the group (an always-active group is 1), -1 for an unknown group or no choice yet.</summary>
        public int getConsentStatusForCategory(string categoryId)
        {
            JObject group = serverGroups().FirstOrDefault(g => g["CustomGroupId"]?.ToString() == categoryId);
            // Reads only the committed store, so staged toggles do not count until commit.
            if (group == null) return (int)ConsentStatus.NotCollected;
            if (isAlwaysActive(group)) return (int)ConsentStatus.On;
            JToken value = m_profile["consents"][Groups][categoryId];
            return value == null ? (int)ConsentStatus.NotCollected : value.ToObject<int>();
        }

        /// <summary>Every SDK of the groups: its own stored choice, else its group's.</summary>
        public JObject getAllSDKConsents()
        {
            var result = new JObject();
            foreach (JObject group in serverGroups())
            {
                int groupStatus = getConsentStatusForCategory(group["CustomGroupId"].ToString());
                foreach (JToken sdk in group["FirstPartyCookies"]?.Children() ?? Enumerable.Empty<JToken>())
                {
                    JToken stored = m_profile["consents"][Sdks][sdk["SdkId"].ToString()];
                    // An SDK without its own value follows its group only when the group is 1; a
                    // group of 0 or -1 gives 0.
                    result[sdk["SdkId"].ToString()] = stored != null ? stored.ToObject<int>() : groupStatus == 1 ? 1 : 0;
                }
            }
            return result;
        }

        /// <summary>Gives each preference-center group and each vendor the fields the UI reads, from the groups' tree and the store.</summary>
        private void refreshGroups()
        {
            // Returns early until the preference center data holds a groups array.
            if (m_PreferenceCenterUIData?["groups"] is not JArray groups) return;
            foreach (JObject group in groups.Children<JObject>())
            {
                string id = group["CustomGroupId"].ToString();
                // Only direct children are found, matched by their Parent id.
                var children = groups.Children<JObject>().Where(g => g["Parent"]?.ToString() == id).ToList();
                JObject parent = groups.Children<JObject>().FirstOrDefault(g => g["CustomGroupId"].ToString() == group["Parent"]?.ToString());
                group["ParentShowSubgroup"] = parent?["ShowSubgroup"]?.ToObject<bool>() ?? false;
                group["ParentShowSubgroupToggle"] = parent?["ShowSubgroupToggle"]?.ToObject<bool>() ?? false;
                // A group without a Parent is top-level.
                group["IsParent"] = string.IsNullOrEmpty(group["Parent"]?.ToString());
                group["ChildernCount"] = children.Count;
                group["FPCCount"] = group["FirstPartyCookies"]?.Count() ?? 0;
                group["ChildernFPCCount"] = children.Sum(c => c["FirstPartyCookies"]?.Count() ?? 0);
                group["IsReadOnly"] = isAlwaysActive(group);
                int staged = storedValue(Groups, id);
                // An always-active group is on. Otherwise a staged or stored choice decides; with
                // no choice at all, a server Status of "active" turns the toggle on.
                group["uiControlState"] = isAlwaysActive(group) || (staged == -1 ? group["Status"]?.ToString() == "active" : staged == 1);
                // Legitimate interest is on unless explicitly set to 0, so -1 (no choice) shows as
                // on.
                group["uiControlState_LI"] = storedValue(LegInt, id) != 0;
                foreach (JObject sdk in group["FirstPartyCookies"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                {
                    // An SDK toggle shows only when the preference center enables
                    // sdkLevelOptOutShow and the group is not always active.
                    sdk["ShowToggle"] = m_PreferenceCenterUIData["sdkLevelOptOutShow"]?.ToObject<bool>() == true && !isAlwaysActive(group);
                    sdk["ShowAlwaysActive"] = isAlwaysActive(group);
                }
            }
            foreach (JObject vendor in dataForVendorList?["vendors"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                string id = vendor["id"].ToString();
                // Google vendors read the googleVendors section; the toggle is on only for a value
                // of 1.
                vendor["vendorConsentToggleIsOn"] = storedValue((bool)vendor["isGoogleVendor"] ? GoogleVendors : Vendors, id) == 1;
                // The legitimate-interest toggle needs a vendor that shows one, and it stays on
                // unless set to 0.
                vendor["vendorLegitimateInterestToggleIsOn"] = (bool)vendor["shouldShowLegitimateInterestToggleForVendor"] && storedValue(VendorsLegInt, id) != 0;
            }
        }

        /// <summary>
        /// Stored as 1 or 0, overwriting any earlier staged value for the same id.
        /// </summary>
        private void stage(string section, string id, bool value) => m_changes[section][id] = value ? 1 : 0;

        private void stageMany(string section, string ids, bool value)
        {
            // For example, "a,,b" stages a and b; entries are not trimmed, so " b" would stay as
            // given.
            foreach (string id in ids.Split(',', StringSplitOptions.RemoveEmptyEntries)) stage(section, id, value);
        }

        public void updateConsentValueForCategoryOnChangesList(string categoryId, bool consentValue, bool autoUpdateParentChildRelationship = true)
        {
            // Staged only, not yet saved; commit stores it later.
            stage(Groups, categoryId, consentValue);
            if (autoUpdateParentChildRelationship)
            {
                // Direct children follow the parent, except always-active ones.
                foreach (JObject child in serverGroups().Where(g => g["Parent"]?.ToString() == categoryId && !isAlwaysActive(g)))
                    stage(Groups, child["CustomGroupId"].ToString(), consentValue);
            }
            // Refreshes so that the UI toggles show the staged value, then tells subscribers
            // through the event.
            refreshGroups();
            raise(SolviTroEvent.EventNamesEnum.SECONDARY_LAYER_DID_LOAD);
        }

        public void updateConsentValueForCategoryLegitimateInterestOnChangesList(string categoryId, bool consentValue)
        {
            stage(LegInt, categoryId, consentValue);
            refreshGroups();
            raise(SolviTroEvent.EventNamesEnum.SECONDARY_LAYER_DID_LOAD);
        }

        /// <summary>
        /// Unlike the group methods, these stage without refreshing groups or raising an event.
        /// </summary>
        public void updateConsentValueForSDK(string sdkId, bool consentValue) => stage(Sdks, sdkId, consentValue);
        public void updateConsentValueForSDKs(string sdkIds, bool consentValue) => stageMany(Sdks, sdkIds, consentValue);
        public void updateConsentValueForVendor(string vendorId, bool consentValue) => stage(Vendors, vendorId, consentValue);
        public void updateConsentValueForVendorLegitimateInterest(string vendorId, bool consentValue) => stage(VendorsLegInt, vendorId, consentValue);
        public void updateConsentValueForVendors(string vendorIds, bool consentValue) => stageMany(Vendors, vendorIds, consentValue);
        public void updateConsentValueForGoogleVendor(string vendorId, bool consentValue) => stage(GoogleVendors, vendorId, consentValue);
        public void updateConsentValueForGoogleVendors(string vendorIds, bool consentValue) => stageMany(GoogleVendors, vendorIds, consentValue);

        /// <summary>Sets every group the user may change (an always-active group stays on), its SDKs and the vendors.</summary>
        private void setAll(bool consent)
        {
            // Discards earlier staged toggles, so the result is the same whatever the user changed
            // before.
            m_changes = newSections();
            foreach (JObject group in serverGroups())
            {
                // Always-active groups and their SDKs stay 1 even on reject.
                bool value = consent || isAlwaysActive(group);
                stage(Groups, group["CustomGroupId"].ToString(), value);
                // Legitimate interest is staged only for groups with HasLegIntOptOut.
                if (group["HasLegIntOptOut"]?.ToObject<bool>() == true) stage(LegInt, group["CustomGroupId"].ToString(), consent);
                foreach (JToken sdk in group["FirstPartyCookies"]?.Children() ?? Enumerable.Empty<JToken>()) stage(Sdks, sdk["SdkId"].ToString(), value);
            }
            foreach (JToken vendor in dataForVendorList?["vendors"]?.Children() ?? Enumerable.Empty<JToken>())
                stage((bool)vendor["isGoogleVendor"] ? GoogleVendors : Vendors, vendor["id"]?.ToString() ?? vendor["Id"]?.ToString(), consent);
        }

        /// <summary>Stores the staged changes as the user's choice and hands them on (GPP strings, consent logging).</summary>
        private void commit(string interaction)
        {
            // Copies staged values over stored ones; ids that were not staged keep their stored
            // value.
            foreach (string section in Sections)
                foreach (JProperty change in ((JObject)m_changes[section]).Properties())
                    m_profile["consents"][section][change.Name] = change.Value;
            m_changes = newSections();
            // decideBanner checks this value, so any commit hides the banner on the next start.
            m_profile["lastInteraction"] = interaction;
            m_profile["lastInteractionDate"] = DateTime.UtcNow.ToString("o");
            if (isGPPEnabled)
            {
                // Called only after the store is updated, then the GPP keys present in preferences
                // are snapshotted into the profile.
                processGPPData();
                m_profile["gpp"] = new JObject(GPPKeys.All.Where(k => Preferences.ContainsKey(k)).Select(k => new JProperty(k, Preferences.Get(k, ""))));
            }
            // Saved after the GPP snapshot, so the file holds both.
            saveProfile();
            Preferences.Set("SolviTro_lastInteraction", interaction);
            refreshGroups();
            showBanner = false;
            // Only groups with a PurposeId are sent: CONFIRMED when their status is 1, otherwise
            // OPT_OUT.
            var purposes = new JArray(serverGroups().Where(g => g["PurposeId"] != null).Select(g => new JObject
            {
                ["Id"] = g["PurposeId"],
                ["TransactionType"] = getConsentStatusForCategory(g["CustomGroupId"].ToString()) == 1 ? "CONFIRMED" : "OPT_OUT",
            }));
            // Runs on the thread pool and is not awaited, so commit returns before the upload
            // ends.
            Task.Run(() => uploadConsentToCMP(purposes));
        }

        public void bannerAccept() { setAll(true); commit("BANNER_ALLOW_ALL"); }
        public void bannerRejectAll() { setAll(false); commit("BANNER_REJECT_ALL"); }
        /// <summary>
        /// Commits nothing staged, yet it records an interaction, so the banner stays hidden
        /// afterwards.
        /// </summary>
        public void bannerClose() { m_changes = newSections(); commit("BANNER_CLOSE"); }
        /// <summary>
        /// The preference center actions also raise RequestPreferenceCenterClosed after committing.
        /// </summary>
        public void preferenceCenterAcceptAll() { setAll(true); commit("PREFERENCE_CENTER_ALLOW_ALL"); raise(SolviTroEvent.EventNamesEnum.RequestPreferenceCenterClosed); }
        public void preferenceCenterRejectAll() { setAll(false); commit("PREFERENCE_CENTER_REJECT_ALL"); raise(SolviTroEvent.EventNamesEnum.RequestPreferenceCenterClosed); }
        public void saveChanges() { commit("PREFERENCE_CENTER_CONFIRM"); raise(SolviTroEvent.EventNamesEnum.RequestPreferenceCenterClosed); }

        public void clearOnClose()
        {
            // Drops staged toggles and redraws the groups from the stored choices.
            m_changes = newSections();
            refreshGroups();
        }

        /// <summary>The data subject shown in the preference center: the server's texts (MobileData.preferenceCenterData.dsid) with this profile's id and consent time.</summary>
        public JObject getDsIdDetails()
        {
            // Cloned so that the server's MobileData stays unchanged; without dsid texts, show is
            // false.
            var details = (MobileData?.SelectToken("preferenceCenterData.dsid") as JObject)?.DeepClone() as JObject ?? new JObject { ["show"] = false };
            details["dsidValue"] = dataSubjectID;
            // Empty until the first commit of this profile.
            details["timestampValue"] = m_profile?["lastInteractionDate"]?.ToString() ?? "";
            return details;
        }

        #endregion

        #region Profiles

        public void switchUserProfile(string dsid)
        {
            // Loads first, so the GPP step, the groups and the banner decision all use the new
            // profile.
            loadProfile(dsid);
            if (isGPPEnabled) processGPPData();
            refreshGroups();
            decideBanner();
            raiseProfiles($"Switched to profile {dsid}");
        }

        public void deleteProfile(string dsid)
        {
            string directory = Path.Combine(m_SolviTro_ProfilesDirectory, dsid);
            // The folder is deleted with everything in it.
            if (Directory.Exists(directory)) Directory.Delete(directory, true);
            // Deleting the active profile moves to a fresh profile with a new GUID.
            if (dsid == dataSubjectID) switchUserProfile(Guid.NewGuid().ToString());
            raiseProfiles($"Deleted profile {dsid}");
        }

        public void renameProfile(string fromDsid, string toDsid)
        {
            // Directory.Move throws when the source is missing or the target already exists.
            Directory.Move(Path.Combine(m_SolviTro_ProfilesDirectory, fromDsid), Path.Combine(m_SolviTro_ProfilesDirectory, toDsid));
            // Renaming the active profile reloads it under the new id, which also drops staged
            // choices.
            if (fromDsid == dataSubjectID) loadProfile(toDsid);
            raiseProfiles($"Renamed profile {fromDsid} to {toDsid}");
        }

        /// <summary>
        /// One entry per profile folder, sorted by name, with the active one flagged.
        /// </summary>
        public List<Dictionary<string, object>> userProfiles()
            => Directory.GetDirectories(m_SolviTro_ProfilesDirectory).Select(Path.GetFileName).OrderBy(d => d)
                .Select(d => new Dictionary<string, object> { ["dsid"] = d, ["isActive"] = d == dataSubjectID }).ToList();

        private void raiseProfiles(string message)
            => raise(SolviTroEvent.EventNamesEnum.otDsidListForProfileManagement, new JObject { ["message"] = message, ["profiles"] = JArray.FromObject(userProfiles()) });

        #endregion

        /// <summary>
        /// With no subscribers, nothing happens.
        /// </summary>
        private void raise(SolviTroEvent.EventNamesEnum name, JObject bag = null)
            => SolviTroEventsSubscription?.Invoke(this, new SolviTroEventArgs(name, bag));
    }
}
