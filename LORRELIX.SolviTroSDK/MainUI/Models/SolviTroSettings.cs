/*
 * Collects the settings used to fetch and store application data and turns them into a string
 * dictionary. DomainDataUrl has a built-in default, so it is present even when nothing else has
 * been set.
 */
using System.Collections.Generic;

namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class SolviTroSettings
    {
        public string DomainDataUrl { get; set; } = "https://mobile-data.solvitro.io/bannersdk/v2/applicationdata";

        public string StorageLocation { get; set; }

        public string DomainIdentifier { get; set; }

        public string ApiVersion { get; set; }

        public string LanguageCode { get; set; }

        public string CountryCodeOverride { get; set; }

        public string RegionCodeOverride { get; set; }

        /// <summary>
        /// Application identifier (otIdentifier in the Web SDK docs)
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Used to determine what sdk and app config to retrieve (teldaNixGroup in the Web SDK docs)
        /// </summary>
        public string SyncProfile { get; set; }

        /// <summary>
        /// Authenticated SyncProfile (optAuthSyncProfile in the Web SDK docs)
        /// </summary>
        public string SyncProfileAuth { get; set; }

        /// <summary>
        /// Adds each setting under a fixed key only when it is not null, so unset values are left
        /// out rather than sent; an empty string is still included. DomainDataUrl maps to
        /// domaindata_url, and the other keys are the camel-cased property names. For example, with
        /// only LanguageCode set, the result holds two entries: domaindata_url from the default,
        /// and languageCode. A new dictionary is built on each call, so changing the result leaves
        /// the settings untouched.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            var dictionary = new Dictionary<string, string>();

            if (DomainDataUrl != null)
                dictionary.Add("domaindata_url", DomainDataUrl);

            if (StorageLocation != null)
                dictionary.Add("storageLocation", StorageLocation);

            if (DomainIdentifier != null)
                dictionary.Add("domainIdentifier", DomainIdentifier);

            if (LanguageCode != null)
                dictionary.Add("languageCode", LanguageCode);

            if (ApiVersion != null)
                dictionary.Add("apiVersion", ApiVersion);

            if (CountryCodeOverride != null)
                dictionary.Add("countryCodeOverride", CountryCodeOverride);

            if (RegionCodeOverride != null)
                dictionary.Add("regionCodeOverride", RegionCodeOverride);

            if (Identifier != null)
                dictionary.Add("identifier", Identifier);

            if (SyncProfile != null)
                dictionary.Add("syncProfile", SyncProfile);

            if (SyncProfileAuth != null)
                dictionary.Add("syncProfileAuth", SyncProfileAuth);

            return dictionary;
        }
    }
}
