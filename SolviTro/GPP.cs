using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using static SolviTro.TELDANIXEnums;

namespace SolviTro
{
    /// <summary>
    /// The IAB Global Privacy Platform keys of the device's preferences (IABGPP_…), per the IAB's
    /// GPP in-app specification.
    /// </summary>
    public static class GPPKeys
    {
        public const string Version = "IABGPP_HDR_Version", Sections = "IABGPP_HDR_Sections", GppString = "IABGPP_HDR_GppString",
            GppSID = "IABGPP_GppSID", TcfString = "IABGPP_2_String", UsNatString = "IABGPP_7_String";
        public static readonly string[] All = { Version, Sections, GppString, GppSID, TcfString, UsNatString };
        public const int TcfEuV2 = 2, UsNat = 7;
    }

    /// <summary>Moves the IAB keys between their TCF and GPP names in the engine's preferences.</summary>
    public static class GPPMigration
    {
        static Microsoft.Maui.Storage.IPreferences Preferences => CMPSDK.sharedInstance.Preferences;
        static readonly string TcfKey = CommonTCFKeys.iabTcf2TCString.GetRawValue();

        /// <summary>Copies the stored TC string under its GPP key; without keepTCFKeys the TCF key goes.</summary>
        public static void migrateTCFKeysToGPP(bool keepTCFKeys)
        {
            string tcString = Preferences.Get(TcfKey, "");
            if (tcString == "") return;
            Preferences.Set(GPPKeys.TcfString, tcString);
            if (!keepTCFKeys) Preferences.Remove(TcfKey);
        }

        /// <summary>Restores the GPP values that the profile's file holds (its "gpp" object).</summary>
        public static void loadGPPKeysFromActiveProfile(string profilePath)
        {
            if (!File.Exists(profilePath)) return;
            if (JObject.Parse(File.ReadAllText(profilePath))["gpp"] is not JObject gpp) return;
            foreach (JProperty key in gpp.Properties()) Preferences.Set(key.Name, key.Value.ToString());
        }

        public static void migrateGPPToTCF()
        {
            string tcString = Preferences.Get(GPPKeys.TcfString, "");
            if (tcString != "") Preferences.Set(TcfKey, tcString);
        }

        /// <summary>Removes the given GPP keys, or all of them for null.</summary>
        public static void RemoveGPPKeys(string[] keys)
        {
            foreach (string key in keys ?? GPPKeys.All) Preferences.Remove(key);
        }
    }

    /// <summary>Writes bit fields and turns them into the base64url text of GPP strings.</summary>
    public sealed class GPPBitWriter
    {
        const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";
        readonly StringBuilder _bits = new StringBuilder();

        public GPPBitWriter Int(int value, int width)
        {
            _bits.Append(Convert.ToString(value, 2).PadLeft(width, '0'));
            return this;
        }

        /// <summary>Fibonacci coding: the Fibonacci terms of the value from the smallest up, then a closing 1.</summary>
        public GPPBitWriter Fibonacci(int value)
        {
            var fib = new List<int> { 1, 2 };
            while (fib[^1] + fib[^2] <= value) fib.Add(fib[^1] + fib[^2]);
            var code = new char[fib.Count];
            for (int i = fib.Count - 1; i >= 0; i--)
            {
                code[i] = fib[i] <= value ? '1' : '0';
                if (fib[i] <= value) value -= fib[i];
            }
            _bits.Append(new string(code).TrimEnd('0')).Append('1');
            return this;
        }

        public string ToBase64Url()
        {
            // Padded to whole bytes, then to whole base64 characters, with no '=' padding.
            string bits = _bits.ToString();
            bits = bits.PadRight((bits.Length + 7) / 8 * 8, '0');
            bits = bits.PadRight((bits.Length + 5) / 6 * 6, '0');
            var text = new StringBuilder();
            for (int i = 0; i < bits.Length; i += 6) text.Append(Alphabet[Convert.ToInt32(bits.Substring(i, 6), 2)]);
            return text.ToString();
        }
    }

    /// <summary>
    /// The US National section (usnat, id 7, core segment version 1), from the user's stored
    /// consents of the groups that gppCategoriesMap names and from the GPP general settings.
    /// </summary>
    public static class USStringHandler
    {
        public static void computeAndSaveUSString()
        {
            GppGeneralData general = GPPMobileDataModel.general;
            GppCategoriesMapData map = GPPMobileDataModel.gppCategoriesMap;
            if (general == null || map == null) return;
            var sdk = CMPSDK.sharedInstance;
            bool sensitive = general.isSensitiveDPApplicable, child = general.isKnownChildApplicable;
            // Notices: 0 not applicable, 1 provided. Opt-outs: 0 not applicable, 1 opted out, 2 did not opt out.
            // Consents: 0 not applicable, 1 no consent, 2 consent. MSPA flags: 0 not applicable, 1 yes, 2 no.
            int notice(string groupId, bool applicable = true) => applicable && !string.IsNullOrEmpty(groupId) ? 1 : 0;
            int optOut(string groupId, bool applicable = true) =>
                !applicable || string.IsNullOrEmpty(groupId) ? 0 : sdk.getConsentStatusForCategory(groupId) == 0 ? 1 : 2;
            int consent(string groupId, bool applicable = true) =>
                !applicable || string.IsNullOrEmpty(groupId) ? 0 : sdk.getConsentStatusForCategory(groupId) == 1 ? 2 : 1;

            var sensitiveCategories = new[] { map.race, map.religion, map.health, map.sexualOrientation, map.immigration, map.genetic,
                map.biometric, map.geolocation, map.sensitivePI, map.sensitiveSI, map.unionMembership, map.communication };
            bool anySensitive = sensitive && sensitiveCategories.Any(g => !string.IsNullOrEmpty(g));
            var writer = new GPPBitWriter().Int(1, 6)
                .Int(notice(map.sharePI), 2).Int(notice(map.salePI), 2).Int(notice(map.sharePI), 2).Int(notice(map.targetedAd), 2)
                .Int(anySensitive ? 1 : 0, 2).Int(anySensitive ? 1 : 0, 2)
                .Int(optOut(map.salePI), 2).Int(optOut(map.sharePI), 2).Int(optOut(map.targetedAd), 2);
            foreach (string groupId in sensitiveCategories) writer.Int(optOut(groupId, sensitive), 2);
            writer.Int(consent(map.knownChildProcess, child), 2).Int(consent(map.knownChildSell, child), 2)
                .Int(consent(map.personalData), 2);
            string mode = general.mspaOptionMode ?? "";
            bool optOutMode = mode.IndexOf("OptOut", StringComparison.OrdinalIgnoreCase) >= 0;
            bool providerMode = mode.IndexOf("Service", StringComparison.OrdinalIgnoreCase) >= 0;
            writer.Int(general.isMSPAEnabled ? 1 : 2, 2)
                .Int(!general.isMSPAEnabled ? 0 : optOutMode ? 1 : 2, 2)
                .Int(!general.isMSPAEnabled ? 0 : providerMode ? 1 : 2, 2);
            sdk.Preferences.Set(GPPKeys.UsNatString, writer.ToBase64Url());
        }
    }

    /// <summary>
    /// The GPP string: the header (type 3, version 1, the section ids as a Fibonacci range), then
    /// the sections: the TCF one when iabType is TCF 2.2 and a TC string is stored, and US National.
    /// </summary>
    public static class GPPStringHandler
    {
        public static void computeAndSave(string iabType)
        {
            var preferences = CMPSDK.sharedInstance.Preferences;
            var sections = new List<(int Id, string Text)>();
            string tcString = preferences.Get(GPPKeys.TcfString, "");
            if (iabType == "IAB2V2" && tcString != "") sections.Add((GPPKeys.TcfEuV2, tcString));
            string usString = preferences.Get(GPPKeys.UsNatString, "");
            if (usString != "") sections.Add((GPPKeys.UsNat, usString));

            var header = new GPPBitWriter().Int(3, 6).Int(1, 6).Int(sections.Count, 12);
            int previous = 0;
            foreach (var section in sections)
            {
                header.Int(0, 1).Fibonacci(section.Id - previous);
                previous = section.Id;
            }
            string ids = string.Join("_", sections.Select(s => s.Id));
            preferences.Set(GPPKeys.Version, "1");
            preferences.Set(GPPKeys.Sections, ids);
            preferences.Set(GPPKeys.GppSID, ids);
            preferences.Set(GPPKeys.GppString, string.Join("~", new[] { header.ToBase64Url() }.Concat(sections.Select(s => s.Text))));
        }
    }
}
